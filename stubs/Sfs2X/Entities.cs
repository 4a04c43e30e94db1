// Stand-in for the SmartFoxServer 2X C# client library: rooms, users and the user manager (Sfs2X.Entities, Sfs2X.Entities.Managers).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Sfs2X.Entities
{
	/// <summary>
	/// The library's Room has many more members, such as GetUserByName, ContainsUser and the hidden
	/// and password flags; this interface keeps only what the game reads.
	/// </summary>
	public interface Room
	{
		int Id { get; }
		string Name { get; }
		string GroupId { get; }
		bool IsGame { get; }
		bool IsJoined { get; }
		int MaxUsers { get; }
		int MaxSpectators { get; }
		int UserCount { get; }
		int SpectatorCount { get; }
		List<User> UserList { get; }
		List<User> SpectatorList { get; }
		User GetUserById(int id);
		bool ContainsVariable(string name);
		RoomVariable GetVariable(string name);
	}

	/// <summary>
	/// The library's User also carries privilege and guest or admin flags and a variable list,
	/// which this interface leaves out.
	/// </summary>
	public interface User
	{
		int Id { get; }
		string Name { get; }
		int PlayerId { get; }
		bool IsItMe { get; }
		bool IsPlayer { get; }
		bool IsSpectator { get; }
		bool IsJoinedInRoom(Room room);
		bool ContainsVariable(string name);
		UserVariable GetVariable(string name);
	}

	public class SFSRoom : Room
	{
		internal readonly Dictionary<string, RoomVariable> vars = new Dictionary<string, RoomVariable>();
		internal readonly List<SFSUser> users = new List<SFSUser>();

		public int Id { get; internal set; }
		public string Name { get; internal set; }
		public string GroupId { get; internal set; }
		public bool IsGame { get; internal set; }
		public bool IsJoined { get; internal set; }
		public int MaxUsers { get; internal set; }
		public int MaxSpectators { get; internal set; }
		public int UserCount { get; internal set; }
		public int SpectatorCount { get; internal set; }
		public List<User> UserList => users.ToList<User>();
		public List<User> SpectatorList => users.Where(u => u.pids[Id] <= 0).ToList<User>();
		public User GetUserById(int id) => users.Find(u => u.Id == id);
		public bool ContainsVariable(string name) => vars.ContainsKey(name);
		public RoomVariable GetVariable(string name) => vars.TryGetValue(name, out RoomVariable v) ? v : null;

		internal void Apply(JsonNode r)
		{
			Id = (int)r["id"];
			Name = (string)r["name"];
			GroupId = (string)r["group"];
			IsGame = (bool)r["game"];
			MaxUsers = (int)r["max"];
			MaxSpectators = (int)r["maxSpec"];
			UserCount = (int)r["uc"];
			SpectatorCount = (int)r["sc"];
			SetVars(r["vars"]);
		}

		/// <summary>
		/// Each variable in the list is stored even when its decoded value is null, whereas the
		/// library removes a variable that arrives with a null value; SFSUser.SetVars below does
		/// the same.
		/// </summary>
		internal ArrayList SetVars(JsonNode list)
		{
			var names = new ArrayList();
			if (list != null) foreach (JsonNode v in list.AsArray())
			{
				string n = (string)v["n"];
				vars[n] = new SFSRoomVariable(n, Wire.Dec(v["v"]));
				names.Add(n);
			}
			return names;
		}

		internal void Add(SFSUser u, int pid)
		{
			u.pids[Id] = pid;
			if (!users.Contains(u)) users.Add(u);
		}
	}

	public class SFSUser : User
	{
		internal readonly Dictionary<string, UserVariable> vars = new Dictionary<string, UserVariable>();
		internal readonly Dictionary<int, int> pids = new Dictionary<int, int>(); // room id -> player id (<= 0: spectator)
		internal SmartFox sfs;

		public int Id { get; internal set; }
		public string Name { get; internal set; }
		public bool IsItMe => sfs.MySelf == this;
		public int PlayerId => sfs.LastJoinedRoom != null && pids.TryGetValue(sfs.LastJoinedRoom.Id, out int p) ? p : 0;
		public bool IsPlayer => PlayerId > 0;
		public bool IsSpectator => !IsPlayer;
		public bool IsJoinedInRoom(Room room) => pids.ContainsKey(room.Id);
		public bool ContainsVariable(string name) => vars.ContainsKey(name);
		public UserVariable GetVariable(string name) => vars.TryGetValue(name, out UserVariable v) ? v : null;

		internal ArrayList SetVars(JsonNode list)
		{
			var names = new ArrayList();
			if (list != null) foreach (JsonNode v in list.AsArray())
			{
				string n = (string)v["n"];
				vars[n] = new SFSUserVariable(n, Wire.Dec(v["v"]));
				names.Add(n);
			}
			return names;
		}
	}
}

namespace Sfs2X.Entities.Managers
{
	public interface IUserManager
	{
		User GetUserByName(string userName);
		User GetUserById(int userId);
	}

	/// <summary>
	/// The library's user manager also offers user counts and full user lists; this one only looks
	/// users up by name or id.
	/// </summary>
	public class SFSUserManager : IUserManager
	{
		internal readonly Dictionary<int, SFSUser> users = new Dictionary<int, SFSUser>();
		readonly SmartFox sfs;
		internal SFSUserManager(SmartFox sfs) { this.sfs = sfs; }

		public User GetUserByName(string userName) => users.Values.FirstOrDefault(u => u.Name == userName);
		public User GetUserById(int userId) => users.TryGetValue(userId, out SFSUser u) ? u : null;

		/// <summary>Adds or updates a user from its wire form.</summary>
		internal SFSUser Put(JsonNode j)
		{
			int id = (int)j["id"];
			if (!users.TryGetValue(id, out SFSUser u)) users[id] = u = new SFSUser { Id = id, sfs = sfs };
			u.Name = (string)j["name"];
			u.SetVars(j["vars"]);
			return u;
		}
	}
}
