// Stand-in for the game's multiplayer server: connections, request dispatch, rooms and the helpers handlers use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Server
{
	/// <summary>An extension command handler; it returns what it did, for the server's log line.</summary>
	public delegate string Command(Session user, ISFSObject prms);

	public partial class GameServer
	{
		public const int DefaultPort = 9933;
		public const string Host = "127.0.0.1";
		public const string SignupZone = "BQSignup", GameZone = "BQServer";

		/// <summary>Every request, timer and state change runs under this lock.</summary>
		public readonly object Sync = new object();
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>(); // by account name
		public readonly List<Session> Sessions = new List<Session>();
		public readonly Dictionary<int, GameRoom> Rooms = new Dictionary<int, GameRoom>();
		public readonly Dictionary<string, Command> Commands = new Dictionary<string, Command>();
		public event Action<Session, GameRoom> RoomJoined, RoomLeft;
		public int Port { get; private set; }

		TcpListener listener;
		int nextUserId, nextRoomId;
		long nextAccountId = 100000;

		public GameServer(int port = DefaultPort)
		{
			Port = port;
			AddIntroCommands();
			AddLobbyCommands();
			AddMailCommands();
			AddFriendCommands();
			AddTableCommands();
			AddTournamentCommands();
			AddTableExtraCommands();
		}

		// Each area of commands registers itself from its own file.
		partial void AddLobbyCommands();
		partial void AddMailCommands();
		partial void AddFriendCommands();
		partial void AddTableCommands();
		partial void AddTournamentCommands();
		partial void AddTableExtraCommands();

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true }.Start();
			StartHttp();
		}

		public void Stop()
		{
			listener?.Stop();
			httpListener?.Stop();
			lock (Sync) foreach (Session s in Sessions.ToArray()) s.Close();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					var s = new Session(this, listener.AcceptTcpClient());
					lock (Sync) Sessions.Add(s);
					new Thread(s.Run) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }
		}

		public void Log(string line) => Console.WriteLine("[server] " + line);
		public int NextUserId() => Interlocked.Increment(ref nextUserId);
		public long NextAccountId() => ++nextAccountId;

		/// <summary>Runs an action later, under the lock.</summary>
		public void Later(int ms, Action action) => Task.Delay(ms).ContinueWith(_ =>
		{
			lock (Sync) { try { action(); RefreshAlerts(); } catch (Exception e) { Log("error in timer: " + e); } }
		});

		/// <summary>Users logged in to the game zone.</summary>
		public IEnumerable<Session> ZoneUsers => Sessions.Where(s => s.Zone == GameZone);
		public Session FindUser(int id) => Sessions.Find(s => s.Id == id && s.Zone != null);

		internal void Handle(Session s, JsonObject m)
		{
			string t = (string)m["t"];
			switch (t)
			{
				case "login": Login(s, (string)m["zone"], (string)m["user"], Wire.Obj(m["p"])); break;
				case "logout":
					Log("logout " + s.Name);
					LeaveAll(s);
					s.Zone = null;
					s.Account = null;
					s.Send(new JsonObject { ["t"] = "logout" });
					break;
				case "ext":
					string cmd = (string)m["cmd"];
					if (s.Zone == null) Log(cmd + " before login, ignored");
					else if (!Commands.TryGetValue(cmd, out Command h)) Log(cmd + " " + s.Name + ": unknown command, ignored " + Wire.Obj(m["p"]).ToJson());
					else Log(cmd + " " + h(s, Wire.Obj(m["p"])));
					break;
				case "join":
					GameRoom r = Rooms.GetValueOrDefault((int)m["id"]);
					if (Rooms.TryGetValue((int)m["leave"], out GameRoom old) && old != r) LeaveRoom(s, old);
					string err = r == null ? "Room not found" : JoinRoom(s, r, (bool)m["spec"]);
					if (err != null) s.Send(new JsonObject { ["t"] = "joinError", ["msg"] = err });
					Log("join " + s.Name + " room=" + (int)m["id"] + ((bool)m["spec"] ? " as spectator" : "") + " -> " + (err ?? "ok"));
					break;
				case "leave":
					if (Rooms.TryGetValue((int)m["r"], out r)) LeaveRoom(s, r);
					Log("leave " + s.Name + " room=" + (int)m["r"]);
					break;
				case "pubmsg":
					if (Rooms.TryGetValue((int)m["r"], out r) && r.Users.ContainsKey(s))
						Broadcast(r.Users.Keys, new JsonObject { ["t"] = "pubmsg", ["r"] = r.Id, ["u"] = s.Id, ["msg"] = (string)m["msg"] });
					Log("public message " + s.Name + " room=" + (int)m["r"] + ": " + (string)m["msg"]);
					break;
				case "privmsg":
					Session to = FindUser((int)m["to"]);
					var pm = new JsonObject { ["t"] = "privmsg", ["user"] = UserJson(s), ["msg"] = (string)m["msg"] };
					to?.Send(pm);
					if (to != s) s.Send(pm);
					Log("private message " + s.Name + " -> " + (to?.Name ?? "?") + ": " + (string)m["msg"]);
					break;
				default: Log("unknown request " + t + ", ignored"); break;
			}
			RefreshAlerts(); // Lobby.cs
		}

		internal void Closed(Session s)
		{
			if (!Sessions.Remove(s)) return;
			LeaveAll(s);
			Log("disconnect " + (s.Name == "" ? "user " + s.Id : s.Name));
		}

		/// <summary>Sends reason ("kick", "idle") and closes the link.</summary>
		public void Kick(Session s, string reason)
		{
			LeaveAll(s);
			s.Zone = null;
			s.Account = null;
			s.Send(new JsonObject { ["t"] = "bye", ["reason"] = reason });
			s.Close();
		}

		// ---- sending ----

		public void Broadcast(IEnumerable<Session> to, JsonObject m)
		{
			foreach (Session s in to.ToArray()) s.Send(m);
		}

		public JsonObject ExtMessage(string cmd, ISFSObject prms, GameRoom room = null)
		{
			var m = new JsonObject { ["t"] = "ext", ["cmd"] = cmd, ["p"] = Wire.Obj(prms) };
			if (room != null) m["r"] = room.Id;
			return m;
		}

		/// <summary>An extension response (params may be null: an empty object is sent).</summary>
		public void SendExt(Session to, string cmd, ISFSObject prms, GameRoom room = null) => to.Send(ExtMessage(cmd, prms, room));
		public void SendExt(IEnumerable<Session> to, string cmd, ISFSObject prms, GameRoom room = null) => Broadcast(to, ExtMessage(cmd, prms, room));

		/// <summary>Replies with error_obj {err_msg} (a language key or a plain text).</summary>
		public void SendError(Session to, string cmd, string errMsg)
		{
			var e = new SFSObject();
			e.PutUtfString("err_msg", errMsg);
			var p = new SFSObject();
			p.PutSFSObject("error_obj", e);
			SendExt(to, cmd, p);
		}

		/// <summary>Stores the user's variables and sends USER_VARIABLES_UPDATE to the user and to everyone in a room with them.</summary>
		public void SetUserVars(Session s, IEnumerable<UserVariable> vars)
		{
			UserVariable[] list = vars.ToArray();
			foreach (UserVariable v in list) s.Vars[v.Name] = v;
			Broadcast(s.Rooms.SelectMany(r => r.Users.Keys).Append(s).Distinct(), new JsonObject { ["t"] = "uvars", ["u"] = s.Id, ["vars"] = Wire.Vars(list) });
		}

		/// <summary>Stores the room's variables and sends ROOM_VARIABLES_UPDATE to everyone in it.</summary>
		public void SetRoomVars(GameRoom r, IEnumerable<RoomVariable> vars)
		{
			RoomVariable[] list = vars.ToArray();
			foreach (RoomVariable v in list) r.Vars[v.Name] = v;
			Broadcast(r.Users.Keys, new JsonObject { ["t"] = "rvars", ["r"] = r.Id, ["vars"] = Wire.Vars(list) });
		}

		public JsonObject UserJson(Session s, GameRoom r = null)
		{
			var j = new JsonObject { ["id"] = s.Id, ["name"] = s.Name, ["vars"] = Wire.Vars(s.Vars.Values) };
			if (r != null) j["pid"] = r.Users[s];
			return j;
		}

		public JsonObject RoomJson(GameRoom r, bool withUsers)
		{
			var j = new JsonObject
			{
				["id"] = r.Id, ["name"] = r.Name, ["group"] = r.Group, ["game"] = r.IsGame, ["max"] = r.MaxUsers, ["maxSpec"] = r.MaxSpectators,
				["uc"] = r.IsGame ? r.PlayerCount : r.Users.Count, ["sc"] = r.SpectatorCount, ["vars"] = Wire.Vars(r.Vars.Values),
			};
			if (withUsers) j["users"] = new JsonArray(r.Users.Keys.Select(u => (JsonNode)UserJson(u, r)).ToArray());
			return j;
		}

		// ---- rooms ----

		/// <summary>Creates a room (ROOM_ADD to the zone); set its variables before anybody joins.</summary>
		public GameRoom CreateRoom(string name, IEnumerable<RoomVariable> vars, bool isGame = true, int maxUsers = 7, int maxSpectators = 5, string group = "games")
		{
			var r = new GameRoom { Id = ++nextRoomId, Name = name, IsGame = isGame, MaxUsers = maxUsers, MaxSpectators = maxSpectators, Group = group };
			foreach (RoomVariable v in vars) r.Vars[v.Name] = v;
			Rooms[r.Id] = r;
			Broadcast(ZoneUsers, new JsonObject { ["t"] = "roomAdd", ["room"] = RoomJson(r, false) });
			return r;
		}

		public void RemoveRoom(GameRoom r)
		{
			foreach (Session s in r.Users.Keys.ToArray()) LeaveRoom(s, r);
			Rooms.Remove(r.Id);
			Broadcast(ZoneUsers, new JsonObject { ["t"] = "roomRemove", ["r"] = r.Id });
		}

		/// <summary>Joins the user (ROOM_JOIN to them, USER_ENTER_ROOM to the others); returns an error text or null.</summary>
		public string JoinRoom(Session s, GameRoom r, bool spectator)
		{
			spectator &= r.IsGame;
			if (r.Users.ContainsKey(s)) return "Already joined";
			if (spectator ? r.SpectatorCount >= r.MaxSpectators : r.PlayerCount >= r.MaxUsers) return "Room is full";
			var others = r.Users.Keys.ToArray();
			r.Users[s] = spectator ? -1 : r.FreePlayerId();
			s.Rooms.Add(r);
			s.Send(new JsonObject { ["t"] = "join", ["room"] = RoomJson(r, true) });
			Broadcast(others, new JsonObject { ["t"] = "userEnter", ["r"] = r.Id, ["user"] = UserJson(s, r) });
			SendCount(r);
			RoomJoined?.Invoke(s, r);
			return null;
		}

		/// <summary>USER_EXIT_ROOM to everyone in the room, the leaver included.</summary>
		public void LeaveRoom(Session s, GameRoom r)
		{
			if (!r.Users.ContainsKey(s)) return;
			Broadcast(r.Users.Keys, new JsonObject { ["t"] = "userExit", ["r"] = r.Id, ["u"] = s.Id });
			r.Users.Remove(s);
			s.Rooms.Remove(r);
			SendCount(r);
			RoomLeft?.Invoke(s, r);
		}

		public void LeaveAll(Session s)
		{
			foreach (GameRoom r in s.Rooms.ToArray()) LeaveRoom(s, r);
		}

		/// <summary>PLAYER_TO_SPECTATOR / SPECTATOR_TO_PLAYER to everyone in the room.</summary>
		public void SetSpectator(Session s, GameRoom r, bool spectator)
		{
			int pid = spectator ? -1 : r.FreePlayerId();
			r.Users[s] = pid;
			Broadcast(r.Users.Keys, new JsonObject { ["t"] = spectator ? "toSpec" : "toPlayer", ["r"] = r.Id, ["u"] = s.Id, ["pid"] = pid });
			SendCount(r);
		}

		void SendCount(GameRoom r)
		{
			if (Rooms.ContainsKey(r.Id))
				Broadcast(ZoneUsers, new JsonObject { ["t"] = "count", ["r"] = r.Id, ["uc"] = r.IsGame ? r.PlayerCount : r.Users.Count, ["sc"] = r.SpectatorCount });
		}
	}
}
