// Stand-in for the SmartFoxServer 2X C# client library: the client (TCP to the stand-in server, one JSON message a line; events queued by a reader thread, dispatched by ProcessEvents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly Queue<Action> queue = new Queue<Action>();
		readonly object sendLock = new object();
		readonly Dictionary<int, SFSRoom> rooms = new Dictionary<int, SFSRoom>();
		readonly SFSUserManager users;
		TcpClient client;
		StreamWriter writer;
		volatile bool connected;
		volatile string reason;

		public SmartFox() { users = new SFSUserManager(this); }

		public bool ThreadSafeMode { get; set; } = true;
		public bool IsConnected => connected;
		public ConfigData Config { get; private set; }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; private set; }
		public IUserManager UserManager => users;
		public List<Room> RoomList => rooms.Values.ToList<Room>();
		public List<Room> JoinedRooms => rooms.Values.Where(r => r.IsJoined).ToList<Room>();
		public Room GetRoomById(int id) => rooms.TryGetValue(id, out SFSRoom r) ? r : null;

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
			list.Add(listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			if (listeners.TryGetValue(eventType, out var list)) list.Remove(listener);
		}

		public void RemoveAllEventListeners() => listeners.Clear();

		public void Connect(ConfigData cfg)
		{
			Config = cfg;
			reason = null;
			new Thread(() => Run(cfg.Host, cfg.Port)) { IsBackground = true }.Start();
		}

		/// <summary>Closes the link; CONNECTION_LOST follows with reason "manual".</summary>
		public void Disconnect()
		{
			lock (sendLock) { reason ??= ClientDisconnectionReason.MANUAL; Close(); }
		}

		/// <summary>Drops the link as a network failure would (reason "unknown").</summary>
		public void KillConnection()
		{
			lock (sendLock) Close();
		}

		void Close()
		{
			try { client?.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			client?.Close();
		}

		public void Send(IRequest request)
		{
			string line = Wire.Line(request.ToMessage(this));
			lock (sendLock)
			{
				if (!connected) return;
				try { writer.WriteLine(line); } catch (Exception) { }
			}
		}

		/// <summary>Dispatches the queued events to the listeners, on the caller's thread.</summary>
		public void ProcessEvents()
		{
			while (true)
			{
				Action a;
				lock (queue) { if (queue.Count == 0) return; a = queue.Dequeue(); }
				a();
			}
		}

		void Post(Action a)
		{
			if (!ThreadSafeMode) { a(); return; }
			lock (queue) queue.Enqueue(a);
		}

		void Run(string host, int port)
		{
			var c = new TcpClient();
			try { c.Connect(host, port); }
			catch (Exception e)
			{
				c.Dispose();
				Post(() => Fire(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message));
				return;
			}
			lock (sendLock)
			{
				client = c;
				writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
				connected = reason == null;
			}
			if (connected)
			{
				Post(() => Fire(SFSEvent.CONNECTION, "success", true));
				try
				{
					var rd = new StreamReader(c.GetStream(), Encoding.UTF8);
					string line;
					while ((line = rd.ReadLine()) != null)
					{
						JsonObject m = Wire.Parse(line);
						if ((string)m["t"] == "bye") reason = (string)m["reason"];
						else Post(() => Handle(m));
					}
				}
				catch (Exception) { }
			}
			lock (sendLock) { connected = false; c.Close(); }
			string why = reason ?? ClientDisconnectionReason.UNKNOWN;
			Post(() => Fire(SFSEvent.CONNECTION_LOST, "reason", why));
		}

		void Fire(string type, params object[] kv)
		{
			var args = new Hashtable();
			for (int i = 0; i < kv.Length; i += 2) args[kv[i]] = kv[i + 1];
			var evt = new SFSEvent(type, args);
			if (listeners.TryGetValue(type, out var list))
				foreach (EventListenerDelegate l in list.ToArray()) l(evt);
		}

		SFSRoom PutRoom(JsonNode j)
		{
			int id = (int)j["id"];
			if (!rooms.TryGetValue(id, out SFSRoom r)) rooms[id] = r = new SFSRoom();
			r.Apply(j);
			return r;
		}

		SFSUser Member(SFSRoom room, JsonNode j)
		{
			SFSUser u = users.Put(j);
			room.Add(u, (int?)j["pid"] ?? 0);
			return u;
		}

		void Drop(SFSRoom room, SFSUser u)
		{
			room.users.Remove(u);
			u.pids.Remove(room.Id);
			if (u.pids.Count == 0 && u != MySelf) users.users.Remove(u.Id);
		}

		/// <summary>Applies one server message to the local state, then fires its event.</summary>
		void Handle(JsonObject m)
		{
			SFSRoom room = m["r"] != null ? (SFSRoom)GetRoomById((int)m["r"]) : null;
			SFSUser user = m["u"] != null ? (SFSUser)users.GetUserById((int)m["u"]) : null;
			switch ((string)m["t"])
			{
				case "login":
					rooms.Clear();
					users.users.Clear();
					LastJoinedRoom = null;
					MySelf = users.Put(m["user"]);
					foreach (JsonNode r in m["rooms"].AsArray()) PutRoom(r);
					Fire(SFSEvent.LOGIN, "user", MySelf, "zone", (string)m["zone"], "data", Wire.Obj(m["p"]));
					break;
				case "loginError":
					// errorCode is always 0 in this stub, whereas the real client passes the error
					// code the server sent.
					Fire(SFSEvent.LOGIN_ERROR, "errorMessage", (string)m["msg"], "errorCode", (short)0);
					break;
				case "logout":
					rooms.Clear();
					users.users.Clear();
					MySelf = null;
					LastJoinedRoom = null;
					Fire(SFSEvent.LOGOUT);
					break;
				case "ext":
					Fire(SFSEvent.EXTENSION_RESPONSE, "cmd", (string)m["cmd"], "params", Wire.Obj(m["p"]), "room", room);
					break;
				case "roomAdd":
					Fire(SFSEvent.ROOM_ADD, "room", PutRoom(m["room"]));
					break;
				case "roomRemove":
					rooms.Remove(room.Id);
					Fire(SFSEvent.ROOM_REMOVE, "room", room);
					break;
				case "join":
					room = PutRoom(m["room"]);
					foreach (SFSUser old in room.users.ToArray()) Drop(room, old);
					foreach (JsonNode j in m["room"]["users"].AsArray()) Member(room, j);
					room.IsJoined = true;
					LastJoinedRoom = room;
					Fire(SFSEvent.ROOM_JOIN, "room", room);
					break;
				case "joinError":
					// Here too errorCode is always 0, unlike the real client, which passes the
					// server's code.
					Fire(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", (string)m["msg"], "errorCode", (short)0);
					break;
				case "userEnter":
					Fire(SFSEvent.USER_ENTER_ROOM, "user", Member(room, m["user"]), "room", room);
					break;
				case "userExit":
					if (user == MySelf)
					{
						foreach (SFSUser other in room.users.ToArray()) if (other != user) Drop(room, other);
						room.IsJoined = false;
						if (LastJoinedRoom == room) LastJoinedRoom = JoinedRooms.LastOrDefault();
					}
					Drop(room, user);
					Fire(SFSEvent.USER_EXIT_ROOM, "user", user, "room", room);
					break;
				case "count":
					room.UserCount = (int)m["uc"];
					room.SpectatorCount = (int)m["sc"];
					Fire(SFSEvent.USER_COUNT_CHANGE, "room", room, "uCount", room.UserCount, "sCount", room.SpectatorCount);
					break;
				case "uvars":
					if (user != null) Fire(SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", user.SetVars(m["vars"]));
					break;
				case "rvars":
					if (room != null) Fire(SFSEvent.ROOM_VARIABLES_UPDATE, "room", room, "changedVars", room.SetVars(m["vars"]));
					break;
				case "pubmsg":
					Fire(SFSEvent.PUBLIC_MESSAGE, "room", room, "sender", user, "message", (string)m["msg"]);
					break;
				case "privmsg":
					Fire(SFSEvent.PRIVATE_MESSAGE, "sender", users.GetUserById((int)m["user"]["id"]) ?? users.Put(m["user"]), "message", (string)m["msg"]);
					break;
				case "toSpec":
				case "toPlayer":
					int pid = (int)m["pid"];
					user.pids[room.Id] = pid;
					Fire((string)m["t"] == "toSpec" ? SFSEvent.PLAYER_TO_SPECTATOR : SFSEvent.SPECTATOR_TO_PLAYER, "room", room, "user", user, "playerId", pid);
					break;
			}
		}
	}
}
