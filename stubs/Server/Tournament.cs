// Stand-in for the game's multiplayer server: tournaments (leagues, their queues and seasons, and the tournament tables).
// Settled here:
// - Leagues: the constants below (ids 1-3, the client's LeagueName_n and tnmt_*n). A season is a calendar week (Monday 00:00 to
//   Sunday 23:59, local time; season_id = the ISO week); its score is the chips an account won in the league's tournaments that week.
//   Every account that played in the week is ranked (score, then who got it first). The top three wear a crown (crown_id gold, silver,
//   bronze) in the next week. When the week turns, the week's ranks become the last season and its prizes (SeasonPrizes, by rank)
//   arrive as gifts in the mailbox. A new server starts with a few of its bots (Friends.cs's BotAccount) ranked in both weeks.
// - Queue: join_tournament_queue puts the user in its league's queue (user var league_id; -1 when out; nothing is paid yet);
//   a bot joins the queue every TnmtQueueBotMs while a human waits there; tournament_queue_size goes to the humans in it at
//   every change. A full queue (the league's players) makes the match: each human pays the buy-in (chips) and the tickets, and is
//   joined server-side to a new room (mode "tournament", room_type 0 so no room list shows it, every seat taken, SEAT_n with
//   crown_id, league_rank, league_score).
//   A user already in a finished tournament room is joined to the new one first and then leaves the old one.
// - Play: ready_to_tnmt from every human (or TnmtReadyWaitMs) starts MATCH_COUNTDOWN, then round 1; each round is a hand of the
//   normal table (TableHand.cs) with the stack of the buy-in. The blind doubles every TnmtBlindRounds rounds (blind_amount first,
//   then blind_update). After a hand, a seat whose stack is under the next round's blind is bankrupt (is_bankrupted); a bankrupt
//   human with refills left (TnmtMaxRefills) while the buy-in covers that blind is offered a refill: REFILL_COUNTDOWN and
//   notice_refillable {diamond_use} for TnmtRefillMs; refill_tournament_buyin pays TnmtRefillDiamonds for another buy-in on the
//   stack and adds the buy-in to winner_prize (reply {refill_count}, SEAT_n, winner_prize, then refilled_seat {seat_num}).
//   A seat that leaves keeps nothing: its stack is the tournament's.
// - End: fewer than two seats not bankrupt. Ranks: the last standing first, then by the round the seat went bankrupt (later is
//   better), then by the stack left; equal ones share a rank. The first rank shares winner_prize, the second the buy-in; the prize
//   goes to the account and to its season score; SEAT_n (league_rank, league_score), then tournament_result
//   {"rank": {seat_list, prize_amount, bonus_amount 0, round}}. The players stay in the room until they queue again or leave.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Server
{
	public class TournamentLeague
	{
		public int Id, Ticket, Players;
		public long BuyIn, Blind, MatchPrize;
		public long[] SeasonPrizes;   // by rank: 1, 2, 3, then each of 4-10
		public int SeasonId;
		public DateTime SeasonStart;
		public readonly List<(Account Account, long Score)> Season = new List<(Account, long)>(), LastSeason = new List<(Account, long)>();
		public readonly List<Session> Queue = new List<Session>();
		public bool Filling;   // the queue's bot timer runs

		public int RankOf(Account a) => Season.FindIndex(x => x.Account == a) + 1;
		public long ScoreOf(Account a) => Season.Find(x => x.Account == a).Score;
		public static int Pct(int rank, int of) => rank <= 0 || of == 0 ? 0 : (rank * 100 + of - 1) / of;
		public static string Crown(int rank) => rank == 1 ? "gold" : rank == 2 ? "silver" : rank == 3 ? "bronze" : "";

		/// <summary>Adds to an account's score (it is ranked from then on) and keeps the ranking in order.</summary>
		public void Score(Account a, long add)
		{
			int i = Season.FindIndex(x => x.Account == a);
			if (i < 0) Season.Add((a, add));
			else Season[i] = (a, Season[i].Score + add);
			var sorted = Season.Select((x, n) => (x, n)).OrderByDescending(y => y.x.Score).ThenBy(y => y.n).Select(y => y.x).ToList();
			Season.Clear();
			Season.AddRange(sorted);
		}
	}

	public partial class Table
	{
		public int LeagueId, Round;
		public long WinnerPrize;
		public bool Started, Finished;   // a tournament's countdown has begun; its result is out
	}

	public partial class Seat
	{
		public bool Bankrupt, Ready, RefillOffered;
		public int BankruptRound, Refills, LeagueRank;
		public long LeagueScore;
		public string Crown = "";
	}

	public partial class GameServer
	{
		// Tournament settings (milliseconds; tests may shorten them).
		public int TnmtQueueBotMs = 1500, TnmtReadyWaitMs = 10000, TnmtCountdownMs = 3000, TnmtRefillMs = 6500;
		public int TnmtBlindRounds = 2, TnmtMaxRefills = 1, TnmtRefillDiamonds = 3;

		public readonly TournamentLeague[] Leagues =
		{
			new TournamentLeague { Id = 1, BuyIn = 5000, Ticket = 1, Players = 5, Blind = 500, MatchPrize = 20000, SeasonPrizes = new long[] { 200000, 100000, 50000, 10000 } },
			new TournamentLeague { Id = 2, BuyIn = 50000, Ticket = 2, Players = 5, Blind = 5000, MatchPrize = 200000, SeasonPrizes = new long[] { 2000000, 1000000, 500000, 100000 } },
			new TournamentLeague { Id = 3, BuyIn = 500000, Ticket = 3, Players = 7, Blind = 50000, MatchPrize = 3000000, SeasonPrizes = new long[] { 30000000, 15000000, 7500000, 1500000 } },
		};

		partial void AddTournamentCommands()
		{
			DateTime start = WeekStart(DateTime.Now);
			foreach (TournamentLeague l in Leagues)
			{
				l.SeasonId = ISOWeek.GetWeekOfYear(start);
				l.SeasonStart = start;
				for (int i = 0; i < 6; i++) l.LastSeason.Add((BotAccount(i), l.MatchPrize * (6 - i)));
				for (int i = 0; i < 3; i++) l.Score(BotAccount(i + 3), l.MatchPrize * (3 - i) / 2);
			}
			Commands["league_infos"] = LeagueInfos;
			Commands["join_tournament_queue"] = JoinTournamentQueue;
			Commands["leave_tournament_queue"] = LeaveTournamentQueue;
			Commands["season_rank_list"] = (s, p) => SeasonRanks(s, p, "season_rank_list");
			Commands["last_season_rank"] = (s, p) => SeasonRanks(s, p, "last_season_rank");
			Commands["season_prize_board"] = SeasonPrizeBoard;
			Commands["ready_to_tnmt"] = ReadyToTournament;
			Commands["refill_tournament_buyin"] = RefillTournamentBuyIn;
		}

		static DateTime WeekStart(DateTime now) => now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));

		/// <summary>The league (its season turned over to this week first), or null.</summary>
		public TournamentLeague League(int id)
		{
			TournamentLeague l = Leagues.FirstOrDefault(x => x.Id == id);
			DateTime start = WeekStart(DateTime.Now);
			if (l == null || l.SeasonStart == start) return l;
			l.LastSeason.Clear();
			l.LastSeason.AddRange(l.Season);
			l.Season.Clear();
			l.SeasonStart = start;
			l.SeasonId = ISOWeek.GetWeekOfYear(start);
			for (int i = 0; i < l.LastSeason.Count && i < 10; i++)
				if (!l.LastSeason[i].Account.IsBot) AddGift(l.LastSeason[i].Account, null, "chip", l.SeasonPrizes[Math.Min(i, 3)], "Mail.Title.Tournament", (i + 1).ToString());
			return l;
		}

		// ---- the lobby's commands ----

		/// <summary>league_infos -> league_infos {league_infos: {"id": TnmtLeagueInfo}}.</summary>
		string LeagueInfos(Session s, ISFSObject p)
		{
			var all = new SFSObject();
			foreach (TournamentLeague x in Leagues)
			{
				TournamentLeague l = League(x.Id);
				int rank = l.RankOf(s.Account);
				var o = new SFSObject();
				o.PutInt("league_id", l.Id);
				o.PutLong("buyin", l.BuyIn);
				o.PutInt("ticket", l.Ticket);
				o.PutInt("players", l.Players);
				o.PutLong("match_prize", l.MatchPrize);
				o.PutLong("season_prize", l.SeasonPrizes[0]);
				o.PutInt("my_rank", rank);
				o.PutLong("my_score", l.ScoreOf(s.Account));
				o.PutInt("enroll_players", l.Season.Count);
				o.PutInt("season_id", l.SeasonId);
				o.PutUtfString("season_start_date", l.SeasonStart.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
				o.PutUtfString("season_end_date", l.SeasonStart.AddDays(7).AddMinutes(-1).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
				o.PutInt("rank_pct", TournamentLeague.Pct(rank, l.Season.Count));
				o.PutUtfString("event_img_path", "");
				all.PutSFSObject(l.Id.ToString(), o);
			}
			var r = new SFSObject();
			r.PutSFSObject("league_infos", all);
			SendExt(s, "league_infos", r);
			return s.Name + " -> " + string.Join(", ", Leagues.Select(l => "league " + l.Id + " rank " + l.RankOf(s.Account)));
		}

		/// <summary>season_rank_list / last_season_rank {league_id} -> {season_rank_list: [TnmtSeasonRankInfo]} (the last season also my_rank, my_score, rank_pct).</summary>
		string SeasonRanks(Session s, ISFSObject p, string cmd)
		{
			TournamentLeague l = League(p.GetInt("league_id"));
			if (l == null) { SendError(s, cmd, "Error.InvalidRequest"); return s.Name + " league " + p.GetInt("league_id") + ": no such league"; }
			List<(Account Account, long Score)> list = cmd == "last_season_rank" ? l.LastSeason : l.Season;
			var arr = new SFSArray();
			for (int i = 0; i < list.Count && i < 50; i++)
			{
				var o = new SFSObject();
				o.PutLong("friend_id", list[i].Account.Id);
				o.PutInt("rank", i + 1);
				o.PutLong("score", list[i].Score);
				o.PutUtfString("nick", list[i].Account.Nick);
				o.PutUtfString("prize_crown", TournamentLeague.Crown(i + 1));
				arr.AddSFSObject(o);
			}
			var r = new SFSObject();
			r.PutSFSArray("season_rank_list", arr);
			int mine = list.FindIndex(x => x.Account == s.Account) + 1;
			if (cmd == "last_season_rank")
			{
				r.PutInt("my_rank", mine);
				r.PutLong("my_score", mine > 0 ? list[mine - 1].Score : 0L);
				r.PutInt("rank_pct", TournamentLeague.Pct(mine, list.Count));
			}
			SendExt(s, cmd, r);
			return s.Name + " league " + l.Id + ": " + arr.Size() + " ranks, mine " + mine;
		}

		/// <summary>season_prize_board {league_id} -> season_prize_board: [TnmtRewardsInfo] for ranks 1st, 2nd, 3rd and 4-10th.</summary>
		string SeasonPrizeBoard(Session s, ISFSObject p)
		{
			TournamentLeague l = League(p.GetInt("league_id"));
			if (l == null) { SendError(s, "season_prize_board", "Error.InvalidRequest"); return s.Name + " league " + p.GetInt("league_id") + ": no such league"; }
			var arr = new SFSArray();
			for (int i = 0; i < l.SeasonPrizes.Length; i++)
			{
				var o = new SFSObject();
				o.PutUtfString("rank_string", new[] { "1st", "2nd", "3rd", "4-10th" }[i]);   // the client splits off the last two letters
				o.PutLong("prize", l.SeasonPrizes[i]);
				o.PutUtfString("prize_crown", TournamentLeague.Crown(i + 1));
				o.PutUtfString("event_prize", "");
				arr.AddSFSObject(o);
			}
			var r = new SFSObject();
			r.PutSFSArray("season_prize_board", arr);
			SendExt(s, "season_prize_board", r);
			return s.Name + " league " + l.Id + ": " + arr.Size() + " prize rows";
		}

		/// <summary>join_tournament_queue {league_id} -> join_tournament_queue {}, user var league_id, tournament_queue_size.</summary>
		string JoinTournamentQueue(Session s, ISFSObject p)
		{
			Account a = s.Account;
			TournamentLeague l = League(p.GetInt("league_id"));
			Table t = TableOf(s);
			string err = l == null ? "Error.InvalidRequest" : a.LeagueId != -1 ? "Error.AlreadyInQueue" : t != null && !t.Finished ? "Error.InvalidRequest"
				: a.Chip < l.BuyIn ? "Error.NotEnoughChip" : a.Ticket < l.Ticket ? "Error.NotEnoughTicket" : null;
			if (err != null)
			{
				SendError(s, "join_tournament_queue", err);
				return s.Name + " league " + p.GetInt("league_id") + ": " + err;
			}
			a.LeagueId = l.Id;
			l.Queue.Add(s);
			PushUserVars(s);
			SendExt(s, "join_tournament_queue", new SFSObject());
			QueueChanged(l);
			return s.Name + " queues for league " + l.Id + " (" + l.Queue.Count + "/" + l.Players + ")";
		}

		/// <summary>leave_tournament_queue {leave_code, param} -> the same back (the client resumes what it was doing), user var league_id -1.</summary>
		string LeaveTournamentQueue(Session s, ISFSObject p)
		{
			TournamentLeague l = Leagues.FirstOrDefault(x => x.Queue.Contains(s));
			s.Account.LeagueId = -1;
			PushUserVars(s);
			var r = new SFSObject();
			r.PutUtfString("leave_code", p.GetUtfString("leave_code") ?? "");
			r.PutUtfString("param", p.GetUtfString("param") ?? "");
			SendExt(s, "leave_tournament_queue", r);
			if (l == null) return s.Name + ": not queued";
			l.Queue.Remove(s);
			QueueChanged(l);
			return s.Name + " leaves the queue of league " + l.Id + " (" + p.GetUtfString("leave_code") + " " + p.GetUtfString("param") + ")";
		}

		// ---- the queue ----

		/// <summary>Drops users gone from the queue (their accounts are out of it) and its bots when no human waits; tells the humans its size;
		/// keeps the bot timer going.</summary>
		void QueueChanged(TournamentLeague l)
		{
			foreach (Session gone in l.Queue.Where(x => !Waiting(x)).ToArray())
			{
				l.Queue.Remove(gone);
				if (gone.Account != null && !l.Queue.Any(x => x.Account == gone.Account)) gone.Account.LeagueId = -1;
			}
			if (!l.Queue.Any(x => !x.IsBot))
			{
				foreach (Session b in l.Queue) Sessions.Remove(b);
				l.Queue.Clear();
				return;
			}
			var o = new SFSObject();
			o.PutInt("queue_size", l.Queue.Count);
			SendExt(l.Queue.Where(x => !x.IsBot), "tournament_queue_size", o);
			if (l.Filling) return;
			l.Filling = true;
			Later(TnmtQueueBotMs, () => QueueTick(l));
		}

		/// <summary>Still connected and logged in (a bot always is).</summary>
		bool Waiting(Session s) => s.IsBot || Sessions.Contains(s) && s.Zone == GameZone;

		/// <summary>A bot joins the queue; a full queue makes the match.</summary>
		void QueueTick(TournamentLeague l)
		{
			l.Filling = false;
			if (!l.Queue.Any(x => !x.IsBot && Waiting(x))) { QueueChanged(l); return; }
			if (l.Queue.Count < l.Players) l.Queue.Add(TableBotSession());
			if (l.Queue.Count >= l.Players) StartTournament(l);
			QueueChanged(l);
		}

		/// <summary>The match: the first players of the queue pay and are seated in a new tournament room, then joined to it.</summary>
		void StartTournament(TournamentLeague l)
		{
			List<Session> players = l.Queue.Take(l.Players).ToList();
			l.Queue.RemoveRange(0, players.Count);
			var t = new Table(l.Players == 7 ? 7 : 5) { Mode = "tournament", Speed = "fast", LeagueId = l.Id, BuyIn = l.BuyIn, Blind = l.Blind, WinnerPrize = l.MatchPrize };
			for (int i = 0; i < players.Count && i < t.MaxPlayer; i++)
			{
				Account a = players[i].Account;
				int last = l.LastSeason.FindIndex(x => x.Account == a) + 1;
				t.Seats[i] = new Seat { Index = i, User = players[i], Chip = l.BuyIn, Crown = TournamentLeague.Crown(last), LeagueRank = l.RankOf(a), LeagueScore = l.ScoreOf(a) };
				if (players[i].IsBot) continue;
				a.LeagueId = -1;
				a.Chip -= l.BuyIn;
				a.Ticket -= l.Ticket;
				PushUserVars(players[i]);
			}
			GameRoom r = CreateRoom("Tournament " + l.Id, t.AllVars(), true, t.MaxPlayer, 5, "games");
			t.Room = r;
			r.Table = t;
			foreach (Seat x in t.Taken)
			{
				GameRoom old = x.User.Rooms.FirstOrDefault();
				JoinRoom(x.User, r, false);
				if (old != null) LeaveRoom(x.User, old);
			}
			TableHeartbeat(t);
			Later(TnmtReadyWaitMs, () => TournamentCountdown(t));
			Log("tournament " + r.Id + " of league " + l.Id + ": " + string.Join(", ", t.Taken.Select(x => x.Index + " " + x.User.Name)));
		}

		// ---- the tournament table ----

		/// <summary>ready_to_tnmt {}: the user's table scene is up; the countdown starts when every human is.</summary>
		string ReadyToTournament(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			if (seat == null || t.Mode != "tournament") return s.Name + ": not at a tournament table, ignored";
			seat.Ready = true;
			if (t.Taken.All(x => x.Bot || x.Ready)) TournamentCountdown(t);
			return s.Name + " ready in tournament " + t.Room.Id;
		}

		/// <summary>MATCH_COUNTDOWN, then the first round.</summary>
		void TournamentCountdown(Table t)
		{
			if (t.Started || t.Closed) return;
			t.Started = true;
			t.Round = 1;
			t.Status = "MATCH_COUNTDOWN";
			TableVars(t, new[] { new SFSRoomVariable("round", t.Round), t.StatusVar() });
			Later(TnmtCountdownMs, () => TableTryStart(t));
		}

		long TournamentBlind(Table t, int round) => League(t.LeagueId).Blind << Math.Min(20, (round - 1) / Math.Max(1, TnmtBlindRounds));

		/// <summary>After a hand (TableHand.cs's TableStandBy, once the seats are cleared): bankruptcies, the refill offer, then the next round or the end.</summary>
		void TournamentStandBy(Table t)
		{
			long blind = TournamentBlind(t, t.Round + 1);
			List<Seat> fallen = t.Taken.Where(x => !x.Bankrupt && x.Chip < blind).ToList();
			foreach (Seat x in fallen)
			{
				x.Bankrupt = true;
				x.BankruptRound = t.Round;
			}
			List<Seat> offered = fallen.Where(x => !x.Bot && x.Refills < TnmtMaxRefills && t.BuyIn + x.Chip >= blind).ToList();
			if (offered.Count == 0)
			{
				TableVars(t, fallen.Select(x => x.Var()));
				TournamentNext(t);
				return;
			}
			t.Status = "REFILL_COUNTDOWN";
			TableVars(t, fallen.Select(x => x.Var()).Append(t.StatusVar()));
			var o = new SFSObject();
			o.PutInt("diamond_use", TnmtRefillDiamonds);
			foreach (Seat x in offered)
			{
				x.RefillOffered = true;
				SendExt(x.User, "notice_refillable", o, t.Room);
			}
			TableLater(t, TnmtRefillMs, () => TournamentNext(t));
		}

		/// <summary>refill_tournament_buyin {} -> refill_tournament_buyin {refill_count}; the stack gets another buy-in and winner_prize grows by it; refilled_seat {seat_num}.</summary>
		string RefillTournamentBuyIn(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			if (seat == null || !seat.RefillOffered || t.Status != "REFILL_COUNTDOWN") return s.Name + ": no refill offered, ignored";
			if (s.Account.Diamond < TnmtRefillDiamonds)
			{
				SendError(s, "refill_tournament_buyin", "TournamentGame.Bankrupt.NoDia");
				return s.Name + ": " + s.Account.Diamond + " diamonds, not enough";
			}
			s.Account.Diamond -= TnmtRefillDiamonds;
			PushUserVars(s);
			seat.RefillOffered = seat.Bankrupt = false;
			seat.Refills++;
			seat.Chip += t.BuyIn;
			t.WinnerPrize += t.BuyIn;
			var r = new SFSObject();
			r.PutInt("refill_count", seat.Refills);
			SendExt(s, "refill_tournament_buyin", r);
			TableVars(t, new[] { seat.Var(), Table.LongVar("winner_prize", t.WinnerPrize) });
			var o = new SFSObject();
			o.PutInt("seat_num", seat.Index);
			ToTable(t, "refilled_seat", o);
			return s.Name + " refills seat " + seat.Index + " in tournament " + t.Room.Id + ": stack " + seat.Chip + ", prize " + t.WinnerPrize;
		}

		/// <summary>The next round (the blind raised every TnmtBlindRounds rounds), or the end when fewer than two seats are left.</summary>
		void TournamentNext(Table t)
		{
			foreach (Seat x in t.Taken) x.RefillOffered = false;
			if (t.Taken.Count(x => !x.Bankrupt) < 2) { TournamentEnd(t); return; }
			t.Round++;
			long blind = TournamentBlind(t, t.Round);
			if (blind != t.Blind)
			{
				t.Blind = blind;
				TableVars(t, new[] { Table.LongVar("blind_amount", blind) });
				var o = new SFSObject();
				o.PutLong("blind_amount", blind);
				ToTable(t, "blind_update", o);
			}
			t.Status = "STAND_BY";
			t.FixBoss();
			TableVars(t, t.Taken.Select(x => x.Var()).Concat(new[] { t.BossVar(), t.PotsVar(), Table.LongVar("current_bet_amount", 0), new SFSRoomVariable("round", t.Round), t.TurnVar(), t.StatusVar() }));
			TableTryStartSoon(t);
		}

		/// <summary>The ranks, the prizes (to the accounts and their season scores), SEAT_n, then tournament_result.</summary>
		void TournamentEnd(Table t)
		{
			TournamentLeague l = League(t.LeagueId);
			t.Finished = true;
			t.Status = "STAND_BY";
			var result = new SFSObject();
			int rank = 1;
			foreach (var group in t.Taken.GroupBy(x => (Round: x.Bankrupt ? x.BankruptRound : int.MaxValue, x.Chip)).OrderByDescending(g => g.Key.Round).ThenByDescending(g => g.Key.Chip))
			{
				long prize = (rank == 1 ? t.WinnerPrize : rank == 2 ? t.BuyIn : 0) / group.Count();
				foreach (Seat x in group)
				{
					x.Account.Chip += prize;
					l.Score(x.Account, prize);
					if (rank == 1) RecordTournamentWin(x.Account);
					if (!x.Bot) PushUserVars(x.User);
				}
				var o = new SFSObject();
				o.PutUtfStringArray("seat_list", group.Select(x => x.Index.ToString()).ToArray());
				o.PutLong("prize_amount", prize);
				o.PutLong("bonus_amount", 0L);
				o.PutInt("round", group.Key.Round == int.MaxValue ? t.Round : group.Key.Round);
				result.PutSFSObject(rank.ToString(), o);
				rank += group.Count();
			}
			foreach (Seat x in t.Taken)
			{
				x.LeagueRank = l.RankOf(x.Account);
				x.LeagueScore = l.ScoreOf(x.Account);
			}
			TableVars(t, t.Taken.Select(x => x.Var()).Append(t.StatusVar()));
			ToTable(t, "tournament_result", result);
			Log("tournament " + t.Room.Id + " ends after round " + t.Round + ": " + result.ToJson());
		}
	}
}
