// Stand-in for the game's multiplayer server: the tables (quick_join, create_room, joining, sitting, leaving, bots, room variables, heartbeat).
// Settled here (the hand is in TableHand.cs):
// - Rooms: group "games", IsGame, MaxUsers = max_player (5|7), 5 spectators; every variable is set and the bots (connectionless
//   users on Friends.cs's BotAccount) are seated before anybody joins. A player takes the first free seat with a stack of
//   min(buy_in, chips) from the account (user var chip = the bank); standing up or leaving returns the stack. No human left: room goes.
//   (A tournament's table, Tournament.cs, seats its players itself and gives no stack back.)
// - Room vars: room_type, max_player, boss_seat, current_turn_seat (-1 = none), round, league_id INT; mode, speed, game_status STRING;
//   buy_in, blind_amount, current_bet_amount, winner_prize {value LONG}; betting_pots {"i": {pot_limit LONG, pot_players INT[] seats,
//   dead_chip LONG}} (gathered chips only); seat_map {"seat": user id}; user_seats {"user id": seat}; spec_seats [user ids];
//   SEAT_n (Seat.Var): pot = put in this hand, last_bet_amount = the part already gathered, is_playing = dealt in and not folded,
//   chip = stack, bank_chip = account, autofold_count = time-outs in a row. seat_map goes first in the update of a new SEAT_n.
// - Tiles: the 28 tiles (0|0), (0|1) .. (6|6) as [downpip, uppip] INTs, downpip the lower (BQBoneDeck.GetBone(pair[1], pair[0])).
// - Bets (betting {bet_type, raise_amount}): CHECK (CALL if there is something to call), CALL = min(call, stack), BET / RAISE = call +
//   raise_amount (the blind if <= 0, at most the stack), FOLD. notice_betting_turn {options of CHECK BET CALL RAISE ALLIN FOLD,
//   betting_seat, raise_max = stack - call}; notice_betting_action {bet_type, better, seat_num, raise_amount = rise of the bet level, is_allin}.
// - A hand: STAND_BY, BLIND (blinds posted and gathered), DEAL_HANDS + my_hand {"0".."2"}, FIRST_BET (turns from the boss seat:
//   current_turn_seat, notice_betting_turn; per action notice_betting_action, SEAT_n, current_bet_amount), END_BETTING (betting_pots),
//   DEAL_LAST + last_hand {"3"}, LAST_BET, END_BETTING, CONFIRM_HAND (done_confirm), OPEN_HANDS + open_hands, SEAT_n chips, STAND_BY.
//   All but one fold: END_BETTING, OPEN_HANDS with no hands. Each pot: half to the best front pair(s), half to the best back pair(s).
// - Timing (GameServer fields, ms): a turn lasts TurnNormalMs / TurnFastMs / TurnOtherMs (by speed) + TurnGraceMs, then FOLD;
//   CONFIRM_HAND the turn time + ConfirmGraceMs; pauses StandByMs, BlindMs, DealMs + DealPerPlayerMs each, LastDealMs, GatherMs,
//   RoundEndMs, OpenHandsMs + OpenPerHandMs + OpenPerPotMs; bots after BotActMs; inroom_heartbeat every HeartbeatMs.
//   IdleWarnTurns time-outs in a row: is_afk; IdleKickTurns: back to the lobby (kicked_idle_check_alert). A stack under the blind is
//   refilled from the bank (notice_refill_buyin) or its player goes back to the lobby (kicked_noblind_alert).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Server
{
	public partial class GameRoom
	{
		public Table Table;   // the table played in this room (null for other rooms)
	}

	public partial class Session
	{
		public bool TableBot;   // a connectionless user made by a table for one of Friends.cs's bot accounts
	}

	/// <summary>A table: the room's seats, the state of its hand and the room variables built from them.</summary>
	public partial class Table
	{
		public GameRoom Room;
		public int RoomType, MaxPlayer;
		public string Speed, Mode = "original";
		public long BuyIn, Blind;
		public readonly Seat[] Seats;
		public string Status = "STAND_BY";
		public int Boss, Turn = -1;
		public long CurrentBet, RoundStartBet;
		public int Step;                  // bumped at every phase or turn change: a timer of an older step does nothing
		public bool Running, StartPending, Closed, FirstRound;
		public readonly List<Seat> Hand = new List<Seat>();   // the seats dealt into this hand, kept when their user leaves

		public Table(int maxPlayer) { MaxPlayer = maxPlayer; Seats = new Seat[maxPlayer]; }
		public IEnumerable<Seat> Taken => Seats.Where(x => x != null);
		public IEnumerable<Seat> Live => Hand.Where(x => !x.Folded);
		public IEnumerable<Session> Humans => Room.Users.Keys.Where(u => !u.IsBot);
		public Seat SeatOf(Session s) => Seats.FirstOrDefault(x => x != null && x.User == s);

		/// <summary>Keeps boss_seat on an occupied seat (the client needs that when replaying the table).</summary>
		public void FixBoss()
		{
			if (Seats[Boss] != null) return;
			for (int k = 1; k <= MaxPlayer; k++)
				if (Seats[(Boss + k) % MaxPlayer] != null) { Boss = (Boss + k) % MaxPlayer; return; }
		}

		public static RoomVariable LongVar(string name, long v)
		{
			var o = new SFSObject();
			o.PutLong("value", v);
			return new SFSRoomVariable(name, o);
		}

		public RoomVariable StatusVar() => new SFSRoomVariable("game_status", Status);
		public RoomVariable TurnVar() => new SFSRoomVariable("current_turn_seat", Turn);
		public RoomVariable BossVar() => new SFSRoomVariable("boss_seat", Boss);
		public IEnumerable<RoomVariable> HandSeatVars() => Hand.Where(x => !x.Gone).Select(x => x.Var());

		/// <summary>seat_map, user_seats, spec_seats and boss_seat (seat_map first, so it goes before any SEAT_n sent with it).</summary>
		public List<RoomVariable> SeatMapVars()
		{
			var map = new SFSObject();
			var users = new SFSObject();
			foreach (Seat x in Taken)
			{
				map.PutInt(x.Index.ToString(), x.User.Id);
				users.PutInt(x.User.Id.ToString(), x.Index);
			}
			var spec = new SFSArray();
			if (Room != null) foreach (var kv in Room.Users) if (kv.Value <= 0) spec.AddInt(kv.Key.Id);
			return new List<RoomVariable> { new SFSRoomVariable("seat_map", map), new SFSRoomVariable("user_seats", users), new SFSRoomVariable("spec_seats", spec), BossVar() };
		}

		/// <summary>Every room variable of a new table (before anybody joins).</summary>
		public List<RoomVariable> AllVars()
		{
			var vars = new List<RoomVariable>
			{
				new SFSRoomVariable("room_type", RoomType), new SFSRoomVariable("mode", Mode), new SFSRoomVariable("speed", Speed),
				new SFSRoomVariable("max_player", MaxPlayer), LongVar("buy_in", BuyIn), LongVar("blind_amount", Blind),
				LongVar("current_bet_amount", CurrentBet), LongVar("winner_prize", WinnerPrize), new SFSRoomVariable("round", Round), new SFSRoomVariable("league_id", LeagueId),
				StatusVar(), TurnVar(), PotsVar(),
			};
			vars.AddRange(SeatMapVars());
			vars.AddRange(Taken.Select(x => x.Var()));
			return vars;
		}
	}

	public partial class Seat
	{
		public int Index;
		public Session User;
		public long Chip, Pot, Gathered;   // stack; put in this hand; the part of Pot already gathered into the pots
		public bool Playing, Folded, AllIn, Acted, Confirmed, Afk, Gone, Raised;
		public int Cards, Timeouts;
		public readonly int[][] Tiles = new int[4][];
		public int[] Order = { 0, 1, 2, 3 };
		public Account Account => User.Account;
		public bool Bot => User.IsBot;

		/// <summary>SEAT_n.</summary>
		public RoomVariable Var()
		{
			var o = new SFSObject();
			o.PutInt("id", User.Id);
			o.PutLong("pot", Pot);
			o.PutBool("is_playing", Playing && !Folded);
			o.PutBool("done_betting", Acted);
			o.PutLong("last_bet_amount", Gathered);
			o.PutBool("done_confirm", Confirmed);
			o.PutLong("chip", Chip);
			o.PutLong("bank_chip", Account.Chip);
			o.PutInt("card_count", Cards);
			o.PutInt("autofold_count", Timeouts);
			o.PutBool("is_afk", Afk);
			o.PutBool("is_bankrupted", Bankrupt);
			o.PutUtfString("crown_id", Crown);
			o.PutUtfString("nick", Account.Nick);
			o.PutInt("league_rank", LeagueRank);
			o.PutLong("league_score", LeagueScore);
			return new SFSRoomVariable("SEAT_" + Index, o);
		}
	}

	public partial class GameServer
	{
		// Table settings (milliseconds; tests may shorten them).
		public int TurnNormalMs = 11000, TurnFastMs = 6000, TurnOtherMs = 8000, TurnGraceMs = 1000, ConfirmGraceMs = 1500;
		public int StandByMs = 3000, BlindMs = 1500, DealMs = 1500, DealPerPlayerMs = 300, LastDealMs = 1500, GatherMs = 1200, RoundEndMs = 700;
		public int OpenHandsMs = 2000, OpenPerHandMs = 1200, OpenPerPotMs = 3000, BotActMs = 800, HeartbeatMs = 3000, EmptyTableMs = 60000;
		public int IdleWarnTurns = 2, IdleKickTurns = 3, TableBotsMin = 2, TableBotsMax = 3, ExpPerHand = 10, ExpPerWin = 20;

		/// <summary>Rows of the client's Resources/Xl_RoomType.json: roomtype_id, blind, buyin, min_chip, max_chip (0 = no limit).</summary>
		public readonly List<(int Id, long Blind, long BuyIn, long MinChip, long MaxChip)> TableRoomTypes = new List<(int, long, long, long, long)>();

		partial void AddTableCommands()
		{
			LoadTableRoomTypes();
			Commands["quick_join"] = QuickJoin;
			Commands["create_room"] = CreateTableRoom;
			Commands["change_sit_status"] = ChangeSitStatus;
			Commands["betting"] = Betting;
			Commands["confirm_hand"] = ConfirmHand;
			Commands["reset_idle"] = ResetIdle;
			Commands["inroom_heartbeat"] = (s, p) => s.Name + ": ping";   // the client's ping: no answer
			RoomJoined += TableJoined;
			RoomLeft += TableLeft;
			RoomInvitation += (from, to, room) => { if (to.IsBot) Later(BotActMs, () => TableInvited(to, room)); };
		}

		/// <summary>Reads the room types from the repository's Resources folder, found above the program, the working directory or this source file.</summary>
		void LoadTableRoomTypes([CallerFilePath] string source = "")
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory, Path.GetDirectoryName(source) })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string f = Path.Combine(d.FullName, "Resources", "Xl_RoomType.json");
					if (!File.Exists(f)) continue;
					foreach (JsonNode r in JsonNode.Parse(File.ReadAllText(f))["data"].AsArray())
						TableRoomTypes.Add(((int)r["roomtype_id"], (long)r["blind"], (long)r["buyin"], (long)r["min_chip"], (long)r["max_chip"]));
					return;
				}
			Log("Resources/Xl_RoomType.json not found: no table can be made");
		}

		/// <summary>The table the user is in (as a player or a spectator), or null.</summary>
		public Table TableOf(Session s) => s.Rooms.Select(r => r.Table).FirstOrDefault(t => t != null && !t.Closed);

		/// <summary>The room type asked for if the account's chips fit it (min_chip <= chip <= max_chip, and at least the blind); else an error key.</summary>
		string TableTypeFor(Account a, int type, out (int Id, long Blind, long BuyIn, long MinChip, long MaxChip) rt)
		{
			rt = TableRoomTypes.Find(x => x.Id == type);
			if (rt.Id == 0) return "Error.InvalidRequest";
			if (a.Chip < rt.MinChip || a.Chip < rt.Blind) return "Error.NotEnoughChip";
			return rt.MaxChip != 0 && a.Chip > rt.MaxChip ? "Error.InvalidRequest" : null;
		}

		// ---- commands ----

		/// <summary>quick_join {room_type, room_speed, max_player} -> quick_join {room_id}: a table of that kind with a free seat, or a new one.</summary>
		string QuickJoin(Session s, ISFSObject p)
		{
			int type = p.GetInt("room_type"), max = p.GetInt("max_player") == 7 ? 7 : 5;
			string speed = p.GetUtfString("room_speed") == "normal" ? "normal" : "fast";
			string err = TableTypeFor(s.Account, type, out var rt);
			if (err != null)
			{
				SendError(s, "quick_join", err);
				return s.Name + " type=" + type + " chip=" + s.Account.Chip + ": " + err;
			}
			Table t = Rooms.Values.Select(r => r.Table)
				.Where(x => x != null && !x.Closed && x.Mode == "original" && x.RoomType == type && x.Speed == speed && x.MaxPlayer == max && x.Taken.Count() < max)
				.OrderByDescending(x => x.Humans.Count()).ThenBy(x => x.Room.Id).FirstOrDefault();
			bool made = t == null;
			if (made) t = MakeTable(rt, speed, max, "Table " + type);
			var o = new SFSObject();
			o.PutInt("room_id", t.Room.Id);
			SendExt(s, "quick_join", o);
			return s.Name + " type=" + type + " " + speed + " max=" + max + " -> room " + t.Room.Id + (made ? " (new, " + t.Taken.Count() + " bots)" : "");
		}

		/// <summary>create_room {room_type, room_speed, max_player}: a new table with bots; the maker joins it as a player (ROOM_JOIN).</summary>
		string CreateTableRoom(Session s, ISFSObject p)
		{
			int type = p.GetInt("room_type"), max = p.GetInt("max_player") == 7 ? 7 : 5;
			string speed = p.GetUtfString("room_speed") == "normal" ? "normal" : "fast";   // "any" (from the quick_join fallback) makes a fast table
			string err = TableTypeFor(s.Account, type, out var rt);
			if (err != null)
			{
				// No reply handler: the client waits in the Game scene for ROOM_JOIN; a join error takes it back to the lobby.
				s.Send(new JsonObject { ["t"] = "joinError", ["msg"] = err });
				return s.Name + " type=" + type + " chip=" + s.Account.Chip + ": " + err + ", join error";
			}
			LeaveAll(s);
			Table t = MakeTable(rt, speed, max, s.Name + "'s game");
			string jerr = JoinRoom(s, t.Room, false);
			return s.Name + " type=" + type + " " + speed + " max=" + max + " -> room " + t.Room.Id + " with " + (t.Taken.Count() - 1) + " bots" + (jerr != null ? ", " + jerr : "");
		}

		/// <summary>change_sit_status {sit_command "sit_up"} or {sit_command "sit_down", seat_num}: PLAYER_TO_SPECTATOR / SPECTATOR_TO_PLAYER, then the seat variables.</summary>
		string ChangeSitStatus(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			if (t == null) return s.Name + ": not at a table";
			Seat seat = t.SeatOf(s);
			if (p.GetUtfString("sit_command") == "sit_up")
			{
				if (seat == null) return s.Name + ": sit_up but not seated";
				SetSpectator(s, t.Room, true);
				TableUnsit(t, seat);
				PushUserVars(s);
				return s.Name + " stands up from seat " + seat.Index + " in room " + t.Room.Id;
			}
			if (seat != null) return s.Name + ": already in seat " + seat.Index;
			int want = p.GetInt("seat_num");
			int idx = want >= 0 && want < t.MaxPlayer && t.Seats[want] == null ? want : Array.IndexOf(t.Seats, null);
			if (idx < 0) { SendError(s, "change_sit_status", "Error.RoomFull"); return s.Name + ": no free seat"; }
			string err = t.Mode == "tournament" ? (Math.Min(t.BuyIn, s.Account.Chip) < t.Blind ? "Error.NotEnoughChip" : null) : TableTypeFor(s.Account, t.RoomType, out _);
			if (err != null) { SendError(s, "change_sit_status", err); return s.Name + " chip=" + s.Account.Chip + ": " + err; }
			SetSpectator(s, t.Room, false);
			TableSit(t, s, idx);
			return s.Name + " sits down in seat " + idx + " (asked " + want + ") in room " + t.Room.Id;
		}

		/// <summary>reset_idle {} -> reset_idle {}: clears the seat's idle warning (is_afk) and its time-out count.</summary>
		string ResetIdle(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			if (seat != null)
			{
				seat.Afk = false;
				seat.Timeouts = 0;
				SetRoomVars(t.Room, new[] { seat.Var() });
			}
			SendExt(s, "reset_idle", new SFSObject());
			return s.Name + (seat != null ? ": idle cleared in seat " + seat.Index : ": not seated");
		}

		// ---- tables, seats and bots ----

		/// <summary>Makes the room (ROOM_ADD) with all its variables and bots already seated; the low seats stay free for humans.</summary>
		public Table MakeTable((int Id, long Blind, long BuyIn, long MinChip, long MaxChip) rt, string speed, int max, string name, int bots = -1)
		{
			var t = new Table(max) { RoomType = rt.Id, Speed = speed, BuyIn = rt.BuyIn, Blind = rt.Blind };
			int n = Math.Min(max - 2, bots >= 0 ? bots : Random.Shared.Next(TableBotsMin, TableBotsMax + 1));
			for (int i = 0, idx = max - 1; i < n; i++, idx -= max == 7 ? 2 : 1)
			{
				Session b = TableBotSession();
				if (b.Account.Chip < t.BuyIn) b.Account.Chip += 100 * t.BuyIn;
				b.Account.Chip -= t.BuyIn;
				t.Seats[idx] = new Seat { Index = idx, User = b, Chip = t.BuyIn };
			}
			t.Boss = t.Taken.Select(x => x.Index).DefaultIfEmpty(0).First();
			GameRoom r = CreateRoom(name, t.AllVars(), true, max, 5, "games");
			t.Room = r;
			r.Table = t;
			foreach (Seat x in t.Taken) JoinRoom(x.User, r, false);
			TableHeartbeat(t);
			Later(EmptyTableMs, () => { if (!t.Closed && !t.Humans.Any()) CloseTable(t); });
			return t;
		}

		/// <summary>A connectionless user for the first bot account (Friends.cs's BotAccount) not in use, with a real user's variables.</summary>
		Session TableBotSession()
		{
			Account a = null;
			for (int i = 0; a == null; i++)
			{
				Account c = BotAccount(i);
				if (!Sessions.Any(x => x.Account == c)) a = c;
			}
			var b = new Session(this, null) { Zone = GameZone, Name = a.Name, Account = a, TableBot = true };
			foreach (UserVariable v in UserVars(a)) b.Vars[v.Name] = v;
			Sessions.Add(b);
			return b;
		}

		/// <summary>A connectionless user (one of the server's own accounts) invited to a table takes a free seat and plays as the bots do.</summary>
		void TableInvited(Session s, GameRoom r)
		{
			Table t = r.Table;
			if (t == null || t.Closed || s.Rooms.Count > 0 || !Sessions.Contains(s) || Array.IndexOf(t.Seats, null) < 0) return;
			Log("table " + r.Id + ": " + s.Name + " accepts the invitation -> " + (JoinRoom(s, r, false) ?? "joined"));
		}

		/// <summary>Seats a user (the stack comes from the account) and tells the room; may start a hand.</summary>
		void TableSit(Table t, Session s, int idx)
		{
			long stack = Math.Min(t.BuyIn, s.Account.Chip);
			s.Account.Chip -= stack;
			var seat = new Seat { Index = idx, User = s, Chip = stack };
			t.Seats[idx] = seat;
			PushUserVars(s);
			t.FixBoss();
			SetRoomVars(t.Room, t.SeatMapVars().Append(seat.Var()));
			TableTryStartSoon(t);
		}

		/// <summary>Frees a seat: its stack goes back to the account; a seat in the hand folds (its chips stay in the pot).</summary>
		void TableUnsit(Table t, Seat seat)
		{
			if (t.Mode != "tournament") seat.Account.Chip += seat.Chip;
			seat.Chip = 0;
			seat.Gone = true;
			t.Seats[seat.Index] = null;
			bool inHand = t.Hand.Contains(seat) && !seat.Folded;
			seat.Folded = true;
			t.FixBoss();
			SetRoomVars(t.Room, t.SeatMapVars());
			if (inHand) SeatLeftHand(t, seat);
		}

		/// <summary>After JoinRoom: a player gets the first free seat (or watches if there is none or the chips are short).</summary>
		void TableJoined(Session s, GameRoom r)
		{
			Table t = r.Table;
			if (t == null || t.Closed || t.SeatOf(s) != null) return;
			if (r.Users[s] > 0)
			{
				int idx = Array.IndexOf(t.Seats, null);
				if (idx >= 0 && Math.Min(t.BuyIn, s.Account.Chip) >= t.Blind) { TableSit(t, s, idx); return; }
				SetSpectator(s, r, true);
			}
			SetRoomVars(r, t.SeatMapVars());
			TableTryStartSoon(t);
		}

		/// <summary>After LeaveRoom (leave request, disconnection, kick): the seat is freed; the room goes when no human is left.</summary>
		void TableLeft(Session s, GameRoom r)
		{
			Table t = r.Table;
			if (t == null || t.Closed) return;
			Seat seat = t.SeatOf(s);
			if (seat != null)
			{
				TableUnsit(t, seat);
				if (s.Account != null) PushUserVars(s);
			}
			else SetRoomVars(r, t.SeatMapVars());
			if (!t.Humans.Any()) CloseTable(t);
		}

		/// <summary>Removes the room (ROOM_REMOVE) and its bots (other connectionless users just leave it); a hand in progress is void.</summary>
		void CloseTable(Table t)
		{
			if (t.Closed) return;
			t.Closed = true;
			t.Step++;
			foreach (Seat x in t.Taken)
			{
				x.Account.Chip += x.Chip;
				x.Chip = 0;
			}
			foreach (Seat x in t.Hand.Where(h => t.Mode != "tournament" && t.Status != "OPEN_HANDS"))   // a hand cut short before its result is void: what each seat put in goes back to its account (a tournament's chips are not the accounts')
			{
				x.Account.Chip += x.Pot;
				x.Pot = 0;
				if (!x.User.IsBot && x.User.Zone == GameZone) PushUserVars(x.User);
			}
			Session[] bots = t.Room.Users.Keys.Where(u => u.TableBot).ToArray();
			if (Rooms.ContainsKey(t.Room.Id)) RemoveRoom(t.Room);
			foreach (Session b in bots) Sessions.Remove(b);
			Log("table " + t.Room.Id + " closed");
		}

		/// <summary>inroom_heartbeat {} to the room's users every HeartbeatMs.</summary>
		void TableHeartbeat(Table t)
		{
			if (t.Closed) return;
			SendExt(t.Humans, "inroom_heartbeat", new SFSObject(), t.Room);
			Later(HeartbeatMs, () => TableHeartbeat(t));
		}
	}
}
