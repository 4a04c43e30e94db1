// Stand-in for the game's multiplayer server: one hand of the classic game at a table (blinds, deal, betting, confirm_hand, open_hands, payouts).
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Server
{
	/// <summary>The plain rules: tiles, betting order, pots, pair values.</summary>
	public partial class Table
	{
		/// <summary>The 28 double-six tiles as [downpip, uppip] with downpip <= uppip.</summary>
		public static IEnumerable<int[]> AllTiles()
		{
			for (int a = 0; a <= 6; a++) for (int b = a; b <= 6; b++) yield return new[] { a, b };
		}

		public static SFSArray TileArr(int[] tile)
		{
			var a = new SFSArray();
			a.AddInt(tile[0]);
			a.AddInt(tile[1]);
			return a;
		}

		/// <summary>Clockwise distance from the seat after the boss (0) to the boss (MaxPlayer - 1).</summary>
		public int AfterBoss(int seat) => (seat - Boss - 1 + 2 * MaxPlayer) % MaxPlayer;

		public bool CanRaise(Seat seat) => seat.Chip > CurrentBet - seat.Pot && Live.Any(x => x != seat && !x.AllIn);

		public bool RoundOver()
		{
			List<Seat> live = Live.ToList();
			if (live.Count <= 1) return true;
			List<Seat> act = live.Where(x => !x.AllIn).ToList();
			if (act.Count == 0 || act.Count == 1 && act[0].Pot >= CurrentBet) return true;
			return act.All(x => x.Acted && x.Pot == CurrentBet);
		}

		/// <summary>The first seat from 'from' on (clockwise) that still has to bet.</summary>
		public Seat NextActor(int from)
		{
			for (int k = 0; k < MaxPlayer; k++)
			{
				int i = (from + k) % MaxPlayer;
				Seat x = Hand.Find(h => h.Index == i && !h.Folded && !h.AllIn);
				if (x != null && (!x.Acted || x.Pot < CurrentBet)) return x;
			}
			return null;
		}

		/// <summary>Main pot and side pots: one per contribution level of the players still in; folded chips are dead chips.</summary>
		public List<(long Limit, List<Seat> Players, long Dead)> Pots(Func<Seat, long> put)
		{
			var pots = new List<(long Limit, List<Seat> Players, long Dead)>();
			List<Seat> live = Live.ToList();
			long prev = 0;
			foreach (long level in live.Select(put).Where(v => v > 0).Distinct().OrderBy(v => v))
			{
				long lo = prev;
				pots.Add((level - lo, live.Where(x => put(x) >= level).OrderBy(x => x.Index).ToList(), Hand.Where(x => x.Folded).Sum(x => Math.Clamp(put(x) - lo, 0, level - lo))));
				prev = level;
			}
			long extra = Hand.Where(x => x.Folded).Sum(x => Math.Max(0, put(x) - prev));
			if (extra > 0)
			{
				if (pots.Count > 0) pots[^1] = (pots[^1].Limit, pots[^1].Players, pots[^1].Dead + extra);
				else pots.Add((0, new List<Seat>(), extra));
			}
			return pots;
		}

		/// <summary>betting_pots from the gathered chips: {"0": {pot_limit, pot_players (seats), dead_chip}, ...}.</summary>
		public RoomVariable PotsVar()
		{
			var o = new SFSObject();
			int i = 0;
			foreach (var pot in Pots(x => x.Gathered))
			{
				var p = new SFSObject();
				p.PutLong("pot_limit", pot.Limit);
				p.PutIntArray("pot_players", pot.Players.Select(x => x.Index).ToArray());
				p.PutLong("dead_chip", pot.Dead);
				o.PutSFSObject((i++).ToString(), p);
			}
			return new SFSRoomVariable("betting_pots", o);
		}

		/// <summary>Splits an amount evenly; the odd chips go to the first winners clockwise after the boss seat.</summary>
		public void Share(long amount, List<Seat> winners, Dictionary<Seat, long> shares)
		{
			List<Seat> w = winners.OrderBy(x => AfterBoss(x.Index)).ToList();
			for (int i = 0; i < w.Count; i++) shares[w[i]] = shares.GetValueOrDefault(w[i]) + amount / w.Count + (i < amount % w.Count ? 1 : 0);
		}
	}

	public partial class Seat
	{
		int Pips(int slot) => Tiles[Order[slot]][0] + Tiles[Order[slot]][1];
		/// <summary>The front pair (the first two tiles of the confirmed order): pip sum mod 10.</summary>
		public int Front => (Pips(0) + Pips(1)) % 10;
		public int Back => (Pips(2) + Pips(3)) % 10;
	}

	public partial class GameServer
	{
		int TableTurnMs(Table t) => t.Speed == "normal" ? TurnNormalMs : t.Speed == "fast" ? TurnFastMs : TurnOtherMs;

		/// <summary>Runs the action later if the table is still at the same step (no phase or turn change in between).</summary>
		void TableLater(Table t, int ms, Action a)
		{
			int step = t.Step;
			Later(ms, () => { if (!t.Closed && t.Step == step) a(); });
		}

		void TableVars(Table t, IEnumerable<RoomVariable> vars) => SetRoomVars(t.Room, vars);
		void ToTable(Table t, string cmd, ISFSObject o) => SendExt(t.Room.Users.Keys, cmd, o, t.Room);

		void TableTryStartSoon(Table t)
		{
			if (t.Running || t.StartPending || t.Closed) return;
			t.StartPending = true;
			Later(StandByMs, () => { t.StartPending = false; TableTryStart(t); });
		}

		/// <summary>A hand starts when a human is in the room and at least two seats can post the blind.</summary>
		void TableTryStart(Table t)
		{
			if (t.Closed || t.Running || !t.Humans.Any()) return;
			List<Seat> ready = t.Taken.Where(x => x.Chip >= t.Blind).ToList();
			if (ready.Count >= 2) StartHand(t, ready);
		}

		// ---- the phases ----

		/// <summary>BLIND: the dealer moves on, every ready seat is dealt in (is_playing) and posts the blind; the four tiles of each are drawn now.</summary>
		void StartHand(Table t, List<Seat> ready)
		{
			t.Running = true;
			t.Step++;
			t.FirstRound = true;
			t.Boss = ready.Select(x => x.Index).OrderBy(t.AfterBoss).First();
			t.Hand.Clear();
			t.Hand.AddRange(ready.OrderBy(x => x.Index));
			int[][] deck = Table.AllTiles().ToArray();
			Random.Shared.Shuffle(deck);
			List<Seat> order = t.Hand.OrderBy(x => t.AfterBoss(x.Index)).ToList();
			for (int k = 0, n = 0; k < 4; k++) foreach (Seat x in order) x.Tiles[k] = deck[n++];
			foreach (Seat x in t.Hand)
			{
				x.Playing = true;
				x.Folded = x.Acted = x.Confirmed = x.Raised = false;
				x.Order = new[] { 0, 1, 2, 3 };
				x.Cards = 0;
				x.Chip -= t.Blind;
				x.Pot = x.Gathered = t.Blind;
				x.AllIn = x.Chip == 0;
			}
			t.CurrentBet = t.Blind;
			t.Turn = -1;
			t.Status = "BLIND";
			TableVars(t, t.HandSeatVars().Concat(new[] { t.BossVar(), t.PotsVar(), Table.LongVar("current_bet_amount", t.CurrentBet), t.TurnVar(), t.StatusVar() }));
			Log("table " + t.Room.Id + ": hand starts, boss seat " + t.Boss + ", seats " + string.Join(",", t.Hand.Select(x => x.Index)));
			TableLater(t, BlindMs, () => DealHands(t));
		}

		/// <summary>DEAL_HANDS, then my_hand {"0","1","2"} to each dealt-in user.</summary>
		void DealHands(Table t)
		{
			if (t.Live.Count() < 2) { TableEndRound(t); return; }
			t.Step++;
			t.Status = "DEAL_HANDS";
			foreach (Seat x in t.Live) x.Cards = 3;
			TableVars(t, t.HandSeatVars().Append(t.StatusVar()));
			foreach (Seat x in t.Live.Where(x => !x.Bot))
			{
				var o = new SFSObject();
				for (int k = 0; k < 3; k++) o.PutSFSArray(k.ToString(), Table.TileArr(x.Tiles[k]));
				SendExt(x.User, "my_hand", o, t.Room);
			}
			TableLater(t, DealMs + DealPerPlayerMs * t.Live.Count(), () => BettingRound(t));
		}

		/// <summary>DEAL_LAST, then last_hand {"3"} to each user still in the hand.</summary>
		void DealLast(Table t)
		{
			t.Step++;
			t.FirstRound = false;
			t.Status = "DEAL_LAST";
			foreach (Seat x in t.Live) x.Cards = 4;
			TableVars(t, t.HandSeatVars().Append(t.StatusVar()));
			foreach (Seat x in t.Live.Where(x => !x.Bot))
			{
				var o = new SFSObject();
				o.PutSFSArray("3", Table.TileArr(x.Tiles[3]));
				SendExt(x.User, "last_hand", o, t.Room);
			}
			TableLater(t, LastDealMs + 100 * t.Live.Count(), () => BettingRound(t));
		}

		/// <summary>FIRST_BET / LAST_BET: turns from the boss seat on, until every player still betting has matched the bet.</summary>
		void BettingRound(Table t)
		{
			if (t.Live.Count() < 2) { TableEndRound(t); return; }
			t.Step++;
			t.Status = t.FirstRound ? "FIRST_BET" : "LAST_BET";
			t.RoundStartBet = t.CurrentBet;
			foreach (Seat x in t.Hand) x.Acted = false;
			Seat first = t.RoundOver() ? null : t.NextActor(t.Boss);
			var vars = new List<RoomVariable> { Table.LongVar("current_bet_amount", t.CurrentBet), t.StatusVar() };
			if (first != null) { StartTurn(t, first, vars); return; }
			t.Turn = -1;
			TableVars(t, vars.Prepend(t.TurnVar()));
			TableLater(t, RoundEndMs, () => TableEndRound(t));   // nobody can bet (all-in)
		}

		/// <summary>current_turn_seat, then notice_betting_turn to the room; a bot answers after BotActMs, a human folds after the turn time.</summary>
		void StartTurn(Table t, Seat seat, List<RoomVariable> vars)
		{
			t.Step++;
			t.Turn = seat.Index;
			TableVars(t, (vars ?? new List<RoomVariable>()).Prepend(t.TurnVar()));
			long call = t.CurrentBet - seat.Pot;
			bool canRaise = t.CanRaise(seat);
			var options = new SFSArray();
			if (seat.Chip <= call) options.AddUtfString("ALLIN");
			else if (call == 0) { options.AddUtfString("CHECK"); if (canRaise) options.AddUtfString("BET"); }
			else { options.AddUtfString("CALL"); if (canRaise) options.AddUtfString("RAISE"); }
			options.AddUtfString("FOLD");
			var o = new SFSObject();
			o.PutSFSArray("options", options);
			o.PutInt("betting_seat", seat.Index);
			o.PutLong("raise_max", canRaise ? seat.Chip - call : 0L);
			ToTable(t, "notice_betting_turn", o);
			if (seat.Bot) TableLater(t, BotActMs, () => TableAct(t, seat, call > 0 ? "CALL" : "CHECK", 0, false));
			else TableLater(t, TableTurnMs(t) + TurnGraceMs, () =>
			{
				seat.Timeouts++;
				if (seat.Timeouts >= IdleWarnTurns) seat.Afk = true;
				Log("table " + t.Room.Id + ": " + seat.User.Name + " in seat " + seat.Index + " " + TableAct(t, seat, "FOLD", 0, true));
			});
		}

		/// <summary>betting {bet_type, raise_amount} from the user whose turn it is.</summary>
		string Betting(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			string type = p.GetUtfString("bet_type");
			long amount = p.GetLong("raise_amount");
			if (seat == null || t.Status != "FIRST_BET" && t.Status != "LAST_BET" || t.Turn != seat.Index || !t.Hand.Contains(seat) || seat.Folded)
				return s.Name + " " + type + " " + amount + ": not this user's turn, ignored";
			return s.Name + " seat " + seat.Index + ": " + TableAct(t, seat, type, amount, false);
		}

		/// <summary>A bet (or a time-out fold): notice_betting_action, then SEAT_n and current_bet_amount, then the next turn or the end of the round.</summary>
		string TableAct(Table t, Seat seat, string type, long amount, bool timeout)
		{
			long call = t.CurrentBet - seat.Pot, put = 0, raiseBy = 0;
			string shown;
			if (type == "FOLD") { seat.Folded = true; shown = "FOLD"; }
			else
			{
				put = (type == "BET" || type == "RAISE" || type == "ALLIN") && t.CanRaise(seat) ? call + (amount > 0 ? amount : t.Blind) : call;
				put = Math.Max(0, Math.Min(put, seat.Chip));
				seat.Chip -= put;
				seat.Pot += put;
				seat.AllIn = seat.Chip == 0;
				if (seat.Pot > t.CurrentBet)
				{
					shown = t.CurrentBet == t.RoundStartBet ? "BET" : "RAISE";
					seat.Raised = true;
					raiseBy = seat.Pot - t.CurrentBet;
					t.CurrentBet = seat.Pot;
					foreach (Seat x in t.Hand) if (x != seat) x.Acted = false;
				}
				else shown = put == 0 ? "CHECK" : "CALL";
			}
			seat.Acted = true;
			if (!timeout) seat.Timeouts = 0;
			t.Step++;
			var o = new SFSObject();
			o.PutUtfString("bet_type", shown);
			o.PutInt("better", seat.User.Id);
			o.PutInt("seat_num", seat.Index);
			o.PutLong("raise_amount", raiseBy);
			o.PutBool("is_allin", seat.AllIn && put > 0);
			ToTable(t, "notice_betting_action", o);
			TableVars(t, new[] { seat.Var(), Table.LongVar("current_bet_amount", t.CurrentBet) });
			TableAdvance(t);
			return (timeout ? "timed out, " : "") + type + " " + amount + " -> " + shown + (seat.AllIn && put > 0 ? " all-in" : "") + ", put " + put + ", pot " + seat.Pot + ", stack " + seat.Chip;
		}

		/// <summary>The next turn, or the end of the betting round.</summary>
		void TableAdvance(Table t)
		{
			if (t.RoundOver())
			{
				t.Turn = -1;
				t.Step++;
				TableLater(t, RoundEndMs, () => TableEndRound(t));
				return;
			}
			StartTurn(t, t.NextActor(t.Turn + 1), null);
		}

		/// <summary>END_BETTING: the round's bets are gathered (last_bet_amount = pot, betting_pots), then the next phase.</summary>
		void TableEndRound(Table t)
		{
			t.Step++;
			t.Turn = -1;
			t.Status = "END_BETTING";
			foreach (Seat x in t.Hand) { x.Gathered = x.Pot; x.Acted = false; }
			TableVars(t, t.HandSeatVars().Concat(new[] { t.PotsVar(), t.TurnVar(), t.StatusVar() }));
			TableLater(t, GatherMs, () =>
			{
				if (t.Live.Count() < 2) OpenHands(t);
				else if (t.FirstRound) DealLast(t);
				else TableConfirm(t);
			});
		}

		/// <summary>CONFIRM_HAND: players send confirm_hand; bots confirm at once; at the end of the time the others keep the dealt order.</summary>
		void TableConfirm(Table t)
		{
			t.Step++;
			t.Status = "CONFIRM_HAND";
			foreach (Seat x in t.Hand) x.Confirmed = false;
			TableVars(t, new[] { t.StatusVar() });
			if (t.Live.Any(x => x.Bot)) TableLater(t, BotActMs, () =>
			{
				foreach (Seat x in t.Live.Where(x => x.Bot)) x.Confirmed = true;
				TableVars(t, t.Live.Where(x => x.Bot).Select(x => x.Var()));
				if (t.Live.All(x => x.Confirmed)) OpenHands(t);
			});
			TableLater(t, TableTurnMs(t) + ConfirmGraceMs, () => OpenHands(t));
		}

		/// <summary>confirm_hand {hand_order: INT_ARRAY, a permutation of the deal slots 0..3; the first two are the front pair}: SEAT_n.done_confirm.</summary>
		string ConfirmHand(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			int[] order = p.GetIntArray("hand_order");
			if (seat == null || t.Status != "CONFIRM_HAND" || !t.Hand.Contains(seat) || seat.Folded || seat.Confirmed) return s.Name + ": no hand to confirm, ignored";
			bool valid = order != null && order.Length == 4 && order.OrderBy(i => i).SequenceEqual(new[] { 0, 1, 2, 3 });
			if (valid) seat.Order = order;
			seat.Confirmed = true;
			TableVars(t, new[] { seat.Var() });
			string done = s.Name + " seat " + seat.Index + " order " + (valid ? string.Join(",", order) : "(invalid, dealt order kept)") + " -> " + seat.Front + "/" + seat.Back;
			if (t.Live.All(x => x.Confirmed)) OpenHands(t);
			return done;
		}

		/// <summary>OPEN_HANDS, open_hands to the room, then the winnings on SEAT_n.chip; STAND_BY after the reveal.</summary>
		void OpenHands(Table t)
		{
			t.Step++;
			t.Turn = -1;
			t.Status = "OPEN_HANDS";
			List<Seat> live = t.Live.ToList();
			bool show = live.Count >= 2;
			var won = new Dictionary<Seat, long>();
			var fronts = new SortedSet<int>();
			var backs = new SortedSet<int>();
			var potResult = new SFSArray();
			foreach (var pot in t.Pots(x => x.Pot))
			{
				long total = pot.Limit * pot.Players.Count + pot.Dead;
				if (pot.Players.Count == 0 || total == 0) continue;
				List<Seat> f = pot.Players, b = pot.Players;
				if (show && pot.Players.Count > 1)
				{
					int bf = pot.Players.Max(x => x.Front), bb = pot.Players.Max(x => x.Back);
					f = pot.Players.Where(x => x.Front == bf).ToList();
					b = pot.Players.Where(x => x.Back == bb).ToList();
				}
				var shares = new Dictionary<Seat, long>();
				t.Share(total / 2, f, shares);
				t.Share(total - total / 2, b, shares);
				var w = new SFSObject();
				foreach (var kv in shares.OrderBy(kv => kv.Key.Index))
				{
					w.PutLong(kv.Key.Index.ToString(), kv.Value);
					won[kv.Key] = won.GetValueOrDefault(kv.Key) + kv.Value;
				}
				var po = new SFSObject();
				po.PutLong("prize_amount", total);
				po.PutSFSObject("pot_winner", w);
				potResult.AddSFSObject(po);
				fronts.UnionWith(f.Select(x => x.Index));
				backs.UnionWith(b.Select(x => x.Index));
			}
			var hands = new SFSObject();
			if (show) foreach (Seat x in live)
			{
				var h = new SFSObject();
				for (int k = 0; k < 4; k++) h.PutSFSArray(k.ToString(), Table.TileArr(x.Tiles[x.Order[k]]));
				h.PutIntArray("hand_score", new[] { x.Front, x.Back });
				hands.PutSFSObject(x.Index.ToString(), h);
			}
			var o = new SFSObject();
			o.PutSFSObject("user_hands", hands);
			o.PutSFSArray("pot_result", potResult);
			o.PutIntArray("hand_winners", fronts.Union(backs).OrderBy(i => i).ToArray());
			o.PutIntArray("front_hand_winners", fronts.ToArray());
			o.PutIntArray("back_hand_winners", backs.ToArray());
			TableVars(t, new[] { t.TurnVar(), t.StatusVar() });
			ToTable(t, "open_hands", o);
			foreach (var kv in won) kv.Key.Chip += kv.Value;
			TableVars(t, t.HandSeatVars());
			HandPlayed(t, won, show);
			Log("table " + t.Room.Id + ": open_hands " + o.ToJson());
			TableLater(t, OpenHandsMs + OpenPerHandMs * (show ? live.Count : 0) + OpenPerPotMs * potResult.Size(), () => TableStandBy(t));
		}

		/// <summary>STAND_BY: the seats are cleared for the next hand; stacks under the blind are refilled from the bank or sent away, as are idle players.</summary>
		void TableStandBy(Table t)
		{
			t.Step++;
			t.Running = false;
			t.Status = "STAND_BY";
			t.Turn = -1;
			t.CurrentBet = 0;
			t.Hand.Clear();
			foreach (Seat x in t.Taken)
			{
				x.Pot = x.Gathered = 0;
				x.Playing = x.Folded = x.AllIn = x.Acted = x.Confirmed = false;
				x.Cards = 0;
			}
			if (t.Mode == "tournament") { TournamentStandBy(t); return; }   // bankruptcies, refills and rounds instead (Tournament.cs)
			foreach (Seat x in t.Taken.ToArray())
			{
				if (t.Closed) return;
				if (x.Bot)
				{
					if (x.Chip >= t.Blind) continue;
					if (x.Account.Chip < t.BuyIn) x.Account.Chip += 100 * t.BuyIn;
					x.Account.Chip -= t.BuyIn - x.Chip;
					x.Chip = t.BuyIn;
				}
				else if (x.Timeouts >= IdleKickTurns)
				{
					x.Account.KickedIdleCheckAlert = true;
					Log("table " + t.Room.Id + ": " + x.User.Name + " idle, back to the lobby");
					LeaveRoom(x.User, t.Room);
				}
				else if (x.Chip < t.Blind)
				{
					long refill = Math.Min(t.BuyIn - x.Chip, x.Account.Chip);
					if (x.Chip + refill >= t.Blind)
					{
						x.Account.Chip -= refill;
						x.Chip += refill;
						var o = new SFSObject();
						o.PutLong("buy_in", refill);
						o.PutLong("bank_chip", x.Account.Chip);
						SendExt(x.User, "notice_refill_buyin", o, t.Room);
						PushUserVars(x.User);
					}
					else
					{
						x.Account.KickedNoblindAlert = true;
						Log("table " + t.Room.Id + ": " + x.User.Name + " cannot post the blind, back to the lobby");
						LeaveRoom(x.User, t.Room);
					}
				}
			}
			if (t.Closed) return;
			t.FixBoss();
			TableVars(t, t.Taken.Select(x => x.Var()).Concat(new[] { t.BossVar(), t.PotsVar(), Table.LongVar("current_bet_amount", 0), t.TurnVar(), t.StatusVar() }));
			TableTryStartSoon(t);
		}

		/// <summary>A seat of the hand has gone (left or stood up) and so folded: the round or the confirmation may be over now.</summary>
		void SeatLeftHand(Table t, Seat seat)
		{
			if (t.Status == "FIRST_BET" || t.Status == "LAST_BET")
			{
				if (t.Turn == seat.Index) { t.Step++; TableAdvance(t); }
				else if (t.RoundOver()) TableAdvance(t);
			}
			else if (t.Status == "CONFIRM_HAND" && (t.Live.Count() < 2 || t.Live.All(x => x.Confirmed))) OpenHands(t);
		}

		/// <summary>After each hand, for every account dealt in: the play record (Mail.cs); for the humans also the missions (Mail.cs),
		/// the tablemates (Friends.cs) and experience (Mail.cs's AddExp; a level reached is shown at the table with notice_inroom_lv_up {id, level}).</summary>
		void HandPlayed(Table t, Dictionary<Seat, long> won, bool shown)
		{
			List<Account> all = t.Hand.Select(x => x.Account).ToList();
			foreach (Seat x in t.Hand)
			{
				long prize = won.GetValueOrDefault(x), net = prize - x.Pot;
				RecordHand(x.Account, prize > 0, prize, t.BuyIn, shown && !x.Folded && x.Front == 9 && x.Back == 9 ? 9 : 0, x.Raised, x.Folded ? x.Cards : 0);
				if (x.Bot) continue;
				CountMission(x.Account, "play_hand", 1);
				if (net > 0) CountMission(x.Account, "win_chip", net);
				RecordTablemates(x.Account, all.Where(a => a != x.Account));
				int levels = AddExp(x.Account, ExpPerHand + (net > 0 ? ExpPerWin : 0));
				if (x.Gone) continue;
				if (levels > 0)
				{
					var o = new SFSObject();
					o.PutInt("id", x.User.Id);
					o.PutInt("level", x.Account.Level);
					ToTable(t, "notice_inroom_lv_up", o);
				}
				PushUserVars(x.User);
			}
		}
	}
}
