// Stand-in for the game's multiplayer server: its in-memory records (accounts, connected users, rooms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Server
{
	/// <summary>A player's account; the starting values are a new account's.</summary>
	public partial class Account
	{
		public long Id;
		public string Name;          // the login name (SFS user name); a Facebook account's is its Facebook id
		public string Type;          // "guest" or "facebook"
		public string Nick;
		public string DeviceId;
		public string FbId;
		public int Level = 1;
		public int Exp;
		public long Chip = 100000;
		public int Diamond = 10;
		public int Ticket = 5;
		public string PhotoUrl = "";
		public bool RefuseFriendReq;
		public int LeagueId = -1;
		public bool KickedNoblindAlert, KickedIdleCheckAlert;
		public bool TutorialDone;
		public bool WelcomeBonus = true;
		public int LoginCount;
		public DateTime Created = DateTime.UtcNow, LastLogin;
		public int ExpMax => Level * 1000;
	}

	/// <summary>One connection (an SFS user once logged in); a bot has no connection.</summary>
	public partial class Session
	{
		readonly GameServer server;
		readonly TcpClient client;
		readonly StreamWriter writer;
		public readonly int Id;       // SFS user id
		public string Name = "";      // SFS user name
		public string Zone;           // null until logged in
		public Account Account;
		public ISFSObject LoginParams;
		public readonly Dictionary<string, UserVariable> Vars = new Dictionary<string, UserVariable>();
		public readonly List<GameRoom> Rooms = new List<GameRoom>();
		public bool IsBot => client == null;

		public Session(GameServer server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			Id = server.NextUserId();
			if (client != null) writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
		}

		public void Send(JsonObject m)
		{
			if (writer == null) return;
			string line = Wire.Line(m);
			lock (writer) { try { writer.WriteLine(line); } catch (Exception) { } }
		}

		public void Close()
		{
			if (client == null) return;
			try { client.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			client.Close();
		}

		internal void Run()
		{
			try
			{
				var rd = new StreamReader(client.GetStream(), Encoding.UTF8);
				string line;
				while ((line = rd.ReadLine()) != null)
					lock (server.Sync)
					{
						try { server.Handle(this, Wire.Parse(line)); }
						catch (Exception e) { server.Log("error in request " + line + ": " + e); }
					}
			}
			catch (Exception) { }
			lock (server.Sync) server.Closed(this);
		}
	}

	public partial class GameRoom
	{
		public int Id;
		public string Name;
		public string Group = "games";
		public bool IsGame = true;
		public int MaxUsers = 7, MaxSpectators = 5;
		public readonly OrderedDictionary<string, RoomVariable> Vars = new OrderedDictionary<string, RoomVariable>();
		public readonly Dictionary<Session, int> Users = new Dictionary<Session, int>(); // user -> player id (-1: spectator)
		public int PlayerCount => Users.Values.Count(p => p > 0);
		public int SpectatorCount => Users.Values.Count(p => p <= 0);
		public int FreePlayerId() { int p = 1; while (Users.ContainsValue(p)) p++; return p; }
	}
}
