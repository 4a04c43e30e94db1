// The table: getting to a table and away from it, sitting and standing, playing a hand (bets,
// the hand's order, the result), the idle warning, the card-rank chart and the deal generator; then
// the rules the hand rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Most facts reach a table by quick play from Lobby; the tests named for waiting bots play both
/// the user's turns (Bet, Turn) and the bots' turns (BotBets), and they read the server's Table and
/// Seat under the Sync lock.
/// </summary>
public class TableTests
{
	/// <summary>A guest in the lobby; the server's table pauses run ten times faster, as the Player's clock does.</summary>
	static TestGame Lobby(TestGame game)
	{
		// Fixing the bots at exactly two gives each table three seats in a hand, the user and two
		// bots; the seat numbers 3 and 4 and the factor 3 used below rely on that.
		Server.GameServer s = game.FastTables();
		s.TableBotsMin = s.TableBotsMax = 2;
		return game.GuestPastPopups();
	}

	/// <summary>
	/// Table is null whenever the active game mode is not the classic network mode.
	/// </summary>
	static BQNetMode_Classic Table { get { return BQGameMode.active as BQNetMode_Classic; } }

	static bool Seated(TestGame game)
	{
		// Seated when the owner seat is enabled and shows the account's nickname.
		return game.WaitFor(() => Table != null && Table.ownerPlayer.isActiveAndEnabled && game.Shows("OwnerSeat/nick_txt: \"" + game.Account.Nick + "\""));
	}

	/// <summary>
	/// The user's turn is on while the betting buttons are shown and the fold button can be
	/// pressed.
	/// </summary>
	static bool Betting { get { return Table.ownerPlayer.bettingBtnGroup.activeInHierarchy && Table.ownerPlayer.dieBtn.btn.interactable; } }

	/// <summary>Waits for the user's turn (its betting buttons are up).</summary>
	static TestGame Turn(TestGame game)
	{
		// Turn fails with the screen dump if the betting buttons never come up.
		if (!game.WaitFor(() => Betting)) throw new Exception("no turn:\n" + game.Screen);
		return game;
	}

	/// <summary>On the user's turn taps a betting button and waits for the buttons to go.</summary>
	static TestGame Bet(TestGame game, params string[] taps)
	{
		Turn(game).Run(taps);
		// Bet waits for the buttons to go, so the server has taken the bet before the test goes
		// on.
		if (!game.WaitFor(() => !Betting)) throw new Exception("still betting:\n" + game.Screen);
		return game;
	}

	/// <summary>Plays a bot's turn (in tests where the bots wait for the test: BotActMs is long).</summary>
	static void BotBets(TestGame game, Server.Table t, int seat, string type, long amount)
	{
		// BotBets first waits, under the lock, until the server's turn is this seat's; then it
		// calls the server's "betting" command for that seat's user with the same parameters a
		// client sends.
		if (!game.WaitFor(() => { lock (game.Server.Sync) return t.Turn == seat; })) throw new Exception("not seat " + seat + "'s turn:\n" + game.Screen);
		var p = new Sfs2X.Entities.Data.SFSObject();
		p.PutUtfString("bet_type", type);
		p.PutLong("raise_amount", amount);
		lock (game.Server.Sync) game.Server.Commands["betting"](t.Seats[seat].User, p);
	}

	/// <summary>The user seated by quick play at a table whose bots wait for the test to play their turns.</summary>
	static Server.Table SeatedWithWaitingBots(TestGame game)
	{
		// A bot delay of 100,000 ms keeps the bots from acting on their own, so only BotBets plays
		// their turns.
		Lobby(game).Server.BotActMs = 100000;
		game.Run("tap UIMainLobbyView.OnPlayNowBtn");
		Assert.True(Seated(game), game.Screen);
		return ServerTable(game);
	}

	/// <summary>
	/// First throws if the user holds no seat at this table.
	/// </summary>
	static Server.Seat Me(TestGame game, Server.Table t) { lock (game.Server.Sync) return t.Taken.First(x => x.Account == game.Account); }

	/// <summary>The table the user is at, on the server.</summary>
	static Server.Table ServerTable(TestGame game)
	{
		// The user's table is the first open table with any human, which is the user's table
		// because the user is the only human in these tests.
		lock (game.Server.Sync) return game.Server.Rooms.Values.Select(r => r.Table).FirstOrDefault(t => t != null && !t.Closed && t.Humans.Any());
	}

	static Server.Table MakeTable(TestGame game, int type, string speed, int max)
	{
		// The room type is looked up by its Id, and the new table is named "Table " followed by
		// that type.
		lock (game.Server.Sync) return game.Server.MakeTable(game.Server.TableRoomTypes.Find(r => r.Id == type), speed, max, "Table " + type);
	}

	static bool ShowsSeat(TestGame game, Server.Seat seat)
	{
		// Nickname and chip text are matched anywhere on screen, so ShowsSeat does not tell which
		// seat widget shows them; chips are formatted with ConvertGoldstring.
		return game.Shows("/nick_txt: \"" + seat.Account.Nick + "\"") && game.Shows("/chip_txt: \"" + BQUtil.ConvertGoldstring(seat.Chip) + "\"");
	}

	[Fact]
	public void QuickPlaySeatsTheUserAtATableThatFitsItsChips()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			Assert.Equal((101010, "fast", 5), (t.RoomType, t.Speed, t.MaxPlayer));   // the saved $5K tier
			// The $5K buy-in moves from the account to the table stack: 110,000 becomes 105,000.
			lock (game.Server.Sync) Assert.Equal(110000 - 5000, game.Account.Chip);
			foreach (Server.Seat bot in t.Taken.Where(x => x.Bot)) Assert.True(game.WaitFor(() => ShowsSeat(game, bot)), game.Screen);
		}
	}

	[Fact]
	public void PlayNowPreferencesAreKeptAndUsedByQuickPlay()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnPlayNowOptionBtn", "wait 1", "tap PlayNowOptionPop/Speed/tglNormal", "tap PlayNowOptionPop/Players/tgl7Players",
				"tap UIBuyinListItem[1].OnBtn", "tap UIPlayNowOptionPop.OnEnterBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			Assert.Equal((101020, "normal", 7), (t.RoomType, t.Speed, t.MaxPlayer));
			// The choices are saved in PlayerPrefs room_type and room_speed_1 and in
			// BQOption.nRoomMaxPlayer.
			Assert.Equal((101020, "normal", 7), (PlayerPrefs.GetInt("room_type"), PlayerPrefs.GetString("room_speed_1"), BQOption.nRoomMaxPlayer));
		}
	}

	[Fact]
	public void RoomListSortsTheServersRoomsAndJoinsOneAsPlayer()
	{
		using (var game = new TestGame())
		{
			Lobby(game);
			Server.Table mine = MakeTable(game, 102010, "normal", 7);
			MakeTable(game, 102020, "fast", 5);
			MakeTable(game, 102020, "normal", 7);
			MakeTable(game, 101010, "fast", 5);   // a rookie table: not in the expert list
			// A sort tapped while the refreshed rows are still being made lists each room once.
			game.Run("wait 1", "tap UIMainLobbyView.OnRoomListBtn", "wait 1", "tap UIRoomListPop.OnRefreshBtn", "tap UIRoomListPop.OnSortBlindBtn", "wait 1");
			Assert.Contains("RoomListPop/txtBlindSortBtn: \"Blind▼\"", game.Screen);
			// The pattern spans lines with (.|\n)*, so it checks that the $500K row comes before
			// the $100K row, from high blind to low.
			Assert.Matches("txtBlindBuyIn: \"\\$500K\"(.|\n)*txtBlindBuyIn: \"\\$100K\"", game.Screen);
			// Exactly three rows: every expert table is listed once, with no row doubled by the
			// sort tapped during the refresh.
			Assert.Equal(3, game.Screen.Split('\n').Count(l => l.Contains("txtBlindBuyIn")));
			Assert.DoesNotContain("txtBlindBuyIn: \"$5K\"", game.Screen);
			// With the rows sorted from high blind to low, row [2] holds the one table of type
			// 102010; Assert.Same checks that it is the table made first.
			game.Run("tap UIRoomListItem[2].OnBtn");
			Assert.True(Seated(game), game.Screen);
			Assert.Same(mine, ServerTable(game));
			foreach (Server.Seat bot in mine.Taken.Where(x => x.Bot)) Assert.True(game.WaitFor(() => ShowsSeat(game, bot)), game.Screen);
		}
	}

	[Fact]
	public void RoomListWatchesARoomTheChipsDontFitAndRefusesItsSeats()
	{
		using (var game = new TestGame())
		{
			Lobby(game);
			Server.Session me;
			// The chips are set and pushed to the client as user variables, so the client sees the
			// larger balance before it picks a room.
			lock (game.Server.Sync) { game.Account.Chip = 210000; game.Server.PushUserVars(me = game.Server.Sessions.First(x => x.Account == game.Account)); }
			Server.Table small = MakeTable(game, 101010, "fast", 5);
			game.Run("wait 1", "tap UIMainLobbyView.OnRoomListBtn", "wait 1", "tap RoomListPop/Classes/tglRookie");
			Assert.True(game.WaitFor(() => game.Shows("RoomListItem(Clone)")), game.Screen);
			game.Run("tap UIRoomListItem.OnBtn");
			// The rookie room does not fit 210,000 chips; confirming the message joins it as a
			// spectator.
			Assert.Contains(Text("RoomListItem.Popup.TooMuchChips"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => Table != null && small.Taken.Where(x => x.Bot).All(bot => ShowsSeat(game, bot))), game.Screen);
			Assert.False(Table.ownerPlayer.gameObject.activeSelf);
			Assert.True(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator);

			game.Run("tap BQNetPlayer_Classic[0].OnSitdown");
			// Sitting down is refused with InvalidRequest; the client stays a spectator and the
			// server gives the session no seat.
			Assert.True(game.WaitFor(() => game.Shows(Text("Error.InvalidRequest"))), game.Screen);
			Assert.True(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator);
			lock (game.Server.Sync) Assert.Null(small.SeatOf(me));
		}
	}

	[Fact]
	public void MakingATableSeatsItsMaker()
	{
		using (var game = new TestGame())
		{
			// Normal speed, 7 players and buy-in item [0] must come back as the new table's
			// settings.
			Lobby(game).Run("tap UIMainLobbyView.OnRoomListBtn", "wait 1", "tap UIRoomListPop.OnMakeRoomBtn", "wait 1",
				"tap RoomMakePop/Speed/tglNormal", "tap RoomMakePop/Players/tgl7Players", "tap UIBuyinListItem[0].OnBtn", "tap UIRoomMakePop.OnMakeRoomBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			Assert.Equal((101010, "normal", 7), (t.RoomType, t.Speed, t.MaxPlayer));
			Assert.EndsWith("'s game", t.Room.Name);
		}
	}

	[Fact]
	public void StandingUpAndSittingDown()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			game.Run("tap UIMenuBoard.OnStandupBtn");
			Assert.True(game.WaitFor(() => !Table.ownerPlayer.gameObject.activeSelf && !game.Shows("nick_txt: \"" + game.Account.Nick + "\"")), game.Screen);
			lock (game.Server.Sync) Assert.Equal(110000, game.Account.Chip);   // the stack went back to the account
			// Once the user is standing, the stand-up button can no longer be pressed.
			Assert.True(game.WaitFor(() => !UnityEngine.Object.FindObjectOfType<UIMenuBoard>().btnStandUp.interactable));
			game.Run("tap BQNetPlayer_Classic[0].OnSitdown");
			Assert.True(Seated(game), game.Screen);
			// Seat widget [0] seats the user at the same server table again.
			lock (game.Server.Sync) Assert.NotNull(t.Taken.FirstOrDefault(x => x.Account == game.Account));
		}
	}

	[Fact]
	public void LeavingTheTableReturnsToTheLobbyWithTheChipsTheTableLeft()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			Bet(game, "tap BQNetMode_Classic.OnCheckOrCall");
			// Two check-or-calls play the user's part of the betting until the server reaches
			// OPEN_HANDS.
			Bet(game, "tap BQNetMode_Classic.OnCheckOrCall");
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return t.Status == "OPEN_HANDS"; }), game.Screen);
			// 110,000 less the 5,000 buy-in stays in the account, and the stack left at the table
			// is added back on leaving.
			long chips = 110000 - 5000 + Me(game, t).Chip;   // the stack after the hand's result
			// The back key at the table asks whether to leave before anything happens.
			game.Run("back");
			Assert.Contains(Text("ExitLobby.Body"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);
			lock (game.Server.Sync) Assert.Equal(chips, game.Account.Chip);
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + chips.ToString("#,##0") + "\"")), game.Screen);
		}
	}

	[Fact]
	public void JoiningARoomTheServerNoLongerHasGoesBackToTheLobbyWithItsMessage()
	{
		using (var game = new TestGame())
		{
			Lobby(game);
			Server.Table t = MakeTable(game, 102010, "normal", 7);
			game.Run("wait 1", "tap UIMainLobbyView.OnRoomListBtn", "wait 1");
			// The room list was loaded while the room still existed; removing it before the tap
			// makes the join point to a room the server no longer has.
			lock (game.Server.Sync) game.Server.RemoveRoom(t.Room);
			game.Run("tap UIRoomListItem.OnBtn");
			Assert.True(game.WaitFor(() => game.Shows(Text("EnterRoom.Fail"))), game.Screen);
			Assert.True(UIMainLobbyView.active.isActiveAndEnabled);
		}
	}

	[Fact]
	public void PlayingAHandBetsWithTheButtonsTheServerOffersAndReservesAnAction()
	{
		using (var game = new TestGame())
		{
			Server.Table t = SeatedWithWaitingBots(game);
			Server.Seat me = Me(game, t);
			BotBets(game, t, 4, "CHECK", 0);
			// Callers are offered CHECK, BET and FOLD, so the call tap is refused (the output
			// records it as not interactable) and the raise button opens the slider.
			Turn(game).Run("tap bettingBtnGroup/callBtn/btn", "tap bettingBtnGroup/raiseBtn/btn");   // options CHECK, BET, FOLD
			Assert.Contains("bettingBtnGroup/callBtn/btn is not interactable", game.Output.ToString());
			Assert.Contains("bettingBtnGroup/raiseBtn/label: \"" + Text("Game.Bet") + "\"", game.Screen);
			Assert.Contains("bettingBtnGroup/checkBtn/label: \"" + Text("Game.Check") + "\"", game.Screen);
			Assert.Contains("OwnerSeat/raiseSlider/stepTxt1: \"$300\"", game.Screen);
			Bet(game, "tap BQRaiseSlider.OnStepBtn 1");   // the pot
			// After the $300 pot step the user's pot on the server reads 400.
			lock (game.Server.Sync) Assert.Equal(400, me.Pot);
			BotBets(game, t, 3, "CALL", 0);
			BotBets(game, t, 4, "CALL", 0);
			// After both bots call, three pots of 400 make the $1,200 total, and every seat's
			// chips must be on screen.
			Assert.True(game.WaitFor(() => game.Shows("totalPotMgr/totalPottxt: \"$ 1,200\"") && t.Taken.All(x => ShowsSeat(game, x))), game.Screen);
			BotBets(game, t, 4, "CHECK", 0);
			// The reserve bar comes up while it is a bot's turn and the betting buttons are down.
			Assert.True(game.WaitFor(() => Table.ownerPlayer.reserveBettingMgr.isActiveAndEnabled && Table.ownerPlayer.reserveBettingMgr.reservDieBtn.toggle.interactable), game.Screen);
			Assert.DoesNotContain("bettingBtnGroup/raiseBtn", game.Screen);   // out of turn
			game.Run("tap reserveBettingMgr/reservDieBtn/toggle");
			// The reserved fold is carried out when the user's turn comes, so the server counts no
			// timeout.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return me.Folded; }), game.Screen);
			lock (game.Server.Sync) Assert.Equal(0, me.Timeouts);   // sent when the turn came, not timed out
		}
	}

	[Fact]
	public void ArrangingAndConfirmingTheHandSendsItsOrderAndTheResultPaysTheWinners()
	{
		using (var game = new TestGame())
		{
			// Open hands last 1,500 ms so the winner effects are still visible before the next
			// hand.
			Lobby(game).Server.OpenHandsMs = 1500;   // time to see the winners before the next hand
			game.Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Table t = ServerTable(game);
			Server.Seat me = Me(game, t);
			Bet(game, "tap BQNetMode_Classic.OnCheckOrCall");
			Bet(game, "tap BQNetMode_Classic.OnCheckOrCall");
			Assert.True(game.WaitFor(() => Table.ownerPlayer.HaveConfirmArrange()), game.Screen);
			// The cards are opened first, then the arrangement is sent; the server marks the seat
			// confirmed.
			game.Run("tap BQNetOwnerPlayer_Classic.OnClickOpenCard", "tap BQNetOwnerPlayer_Classic.OnClickSendBoneArrange");
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return me.Confirmed; }), game.Screen);
			var shown = Table.ownerPlayer.ownBones.Select(b => b.downpip + "|" + b.uppip).ToList();
			// The client's order of tiles, as down|up pips, must equal the server's tiles in the
			// order it received.
			lock (game.Server.Sync) Assert.Equal(shown, me.Order.Select(k => me.Tiles[k][0] + "|" + me.Tiles[k][1]).ToList());
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return t.Status == "OPEN_HANDS"; }), game.Screen);
			Server.Seat[] hand, winners;   // seat n shows on the widget Seat(n+1): a five-seat table leaves out Seat1 and Seat6
			lock (game.Server.Sync)
			{
				hand = t.Hand.ToArray();
				// With three seats the winners are the seats above 4,900; the chips above 3 ×
				// 4,900 across all seats must add up to the 300 pot.
				winners = hand.Where(x => x.Chip > 4900).ToArray();
				Assert.Equal(300, hand.Sum(x => x.Chip) - 3 * 4900);   // the pot, paid out
			}
			// Seat index 2, for example, is looked for on the widget "Seat3".
			Assert.True(game.WaitFor(() => winners.All(x => game.Shows((x == me ? "OwnerSeat" : "Seat" + (x.Index + 1)) + "/winnerEffect: [fx_winner]"))), game.Screen);
			Assert.True(game.WaitFor(() => hand.All(x => ShowsSeat(game, x))), game.Screen);
		}
	}

	[Fact]
	public void TheIdleWarningShowsAfterTimedOutTurnsAndClosingItGoesOn()
	{
		using (var game = new TestGame())
		{
			// Turns time out after 200 ms, and ten idle turns allowed for a kick leave time for
			// the warning.
			Lobby(game).Server.TurnFastMs = 200;
			game.Server.IdleKickTurns = 10;
			game.Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			Server.Seat me = Me(game, ServerTable(game));
			Assert.True(game.WaitFor(() => game.Shows("NonInputWarningPop/txtWarning: \"" + Text("NonInputPopup.Body")), 60), game.Screen);
			// The warning comes after two timed-out turns, with the seat marked away.
			lock (game.Server.Sync) Assert.Equal((2, true), (me.Timeouts, me.Afk));
			game.Run("tap UINonInputWarningPop.OnCloseBtn");
			Assert.True(game.WaitFor(() => !UINonInputWarningPop.active.gameObject.activeSelf), game.Screen);
			// Closing the warning resets the timeouts to 0 and clears the away mark on the server.
			lock (game.Server.Sync) Assert.Equal((0, false), (me.Timeouts, me.Afk));
		}
	}

	[Fact]
	public void TheCardRankChartOpensAndCloses()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game), game.Screen);
			game.Run("tap UIMenuBoard.OnCardrankBtn", "wait 0.5");
			Assert.Contains("CardRankPop/scrollRect/ranksixdevil: [ranksixdevil]", game.Screen);
			game.Run("tap UICardRankPop.OnCloseBtn", "wait 0.5");
			Assert.DoesNotContain("CardRankPop", game.Screen);
		}
	}

	[Fact]
	public void TheDealGeneratorWritesTheDealsOfItsSeeds()
	{
		// The generator needs no server; it is started by tapping BQTan.MakeTan.
		using (var game = new TestGame(false))
		{
			string csv = Path.GetFullPath(Application.dataPath + "/../TanCsv.csv");
			// The old file is deleted first so the rows read below come from this run.
			File.Delete(csv);
			game.Start("tap BQTan.MakeTan");
			string[] rows = File.ReadAllLines(csv);
			Assert.Equal("small_id,player1,player2,player3,player4,player5,player6,player7", rows[0]);
			Assert.Equal(11, rows.Length);   // five seeds of two deals
			Assert.StartsWith("1,d06152433,", rows[1]);   // six devil: the four tiles of six pips
			foreach (string row in rows.Skip(1))
			{
				string[] cells = row.Split(',');
				Assert.Equal(5, cells.Length);
				// Each player cell is a letter followed by four two-digit tiles ("d06152433" holds
				// 06, 15, 24 and 33), so 16 distinct tiles across the four cells means no tile
				// appears twice in a deal.
				Assert.Equal(16, cells.Skip(1).SelectMany(c => Enumerable.Range(0, 4).Select(k => c.Substring(1 + 2 * k, 2))).Distinct().Count());   // no tile twice
			}
		}
	}

	[Fact]
	public void RaisingMoreThanTheChipsIsSentAsACallOfAllTheChips()
	{
		using (var game = new TestGame())
		{
			Server.Table t = SeatedWithWaitingBots(game);
			// The bot gets 50,000 chips so its 10,000 bet is more than the user's 5,000 stack.
			lock (game.Server.Sync) t.Seats[4].Chip = 50000;
			BotBets(game, t, 4, "BET", 10000);
			Turn(game);
			Assert.Contains("bettingBtnGroup/raiseBtn/label: \"" + Text("Game.Allin") + "\"", game.Screen);   // options ALLIN, FOLD
			Bet(game, "tap BQNetMode_Classic.OnRaise");
			Server.Seat me = Me(game, t);
			// The raise is sent as an all-in call: the stack goes to 0 and all 5,000 go to the
			// pot.
			lock (game.Server.Sync) Assert.Equal((0L, true, 5000L), (me.Chip, me.AllIn, me.Pot));
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/statusballoon/statustxt: \"" + Text("Game.Allin") + "\"")), game.Screen);
		}
	}

	[Fact]
	public void ASidePotCountsWithTheMainPotInTheRaisesPotStep()
	{
		using (var game = new TestGame())
		{
			Server.Table t = SeatedWithWaitingBots(game);
			BotBets(game, t, 4, "CHECK", 0);
			// After the bot's check its chips are cut to 100, so it cannot cover the raise that
			// follows.
			lock (game.Server.Sync) t.Seats[4].Chip = 100;
			Turn(game).Run("tap bettingBtnGroup/raiseBtn/btn");
			Bet(game, "tap BQRaiseSlider.OnStepBtn 1");   // the pot: 300 on the blind
			BotBets(game, t, 3, "CALL", 0);
			BotBets(game, t, 4, "CALL", 0);   // all-in at 200: a main pot of 600 and a side pot of 400
			Turn(game).Run("tap bettingBtnGroup/raiseBtn/btn");
			// The pot step now counts the main pot and the side pot together: 600 + 400 = 1,000.
			Assert.True(game.Shows("OwnerSeat/raiseSlider/stepTxt1: \"" + BQUtil.ConvertGoldstring(1000, true) + "\""), game.Screen);
		}
	}

	[Fact]
	public void PotsWithNoPlayersAndUnwonPotsAreNotShown()
	{
		using (var game = new TestGame())
		{
			Server.Table t = SeatedWithWaitingBots(game);
			int me = Me(game, t).Index;
			BQPotStacker[] pots = Table.totalPotMgr.pots;
			// The pots are set on the client directly; the second one has no players and must stay
			// hidden.
			Table.totalPotMgr.SetTotalPot(new List<sBettingPot> { new sBettingPot { eachBettedAmount = 200, players = new[] { me, 3, 4 } }, new sBettingPot { players = new int[0] } });
			game.Run("wait 1");
			Assert.False(pots[1].gameObject.activeSelf, game.Screen);

			var unwon = new sPotResult { pot_winner = new Dictionary<int, long>(), prize_total = 0 };
			var won = new sPotResult { pot_winner = new Dictionary<int, long> { { me, 600 } }, prize_total = 600 };
			// The unwon pot, with no winners and a prize of 0, is hidden, while the won pot stays
			// until its chips fly to the winner.
			Table.totalPotMgr.StartCoroutine(Table.totalPotMgr.SetResultPot(new List<sPotResult> { unwon, won }));
			game.Run("wait 1");
			Assert.True(pots[0].gameObject.activeSelf && !pots[1].gameObject.activeSelf, game.Screen);
			game.Run("wait 3");
			Assert.False(pots[0].gameObject.activeSelf, game.Screen);   // its chips flew to the winner
		}
	}

	[Fact]
	public void TheOwnersButtonsSendTheCallAmountAndTheSliderRaise()
	{
		using (var game = new TestGame())
		{
			Server.Table t = SeatedWithWaitingBots(game);
			Server.Seat me = Me(game, t);
			// A $400 bet turns the user's options into CALL, RAISE and FOLD.
			BotBets(game, t, 4, "BET", 400);
			Turn(game);
			Assert.Contains("bettingBtnGroup/checkBtn/label: \"" + Text("Game.Call") + "\"", game.Screen);   // options CALL, RAISE, FOLD
			Assert.Contains("bettingBtnGroup/checkBtn/goldtxt: \"$400\"", game.Screen);
			Assert.Contains("bettingBtnGroup/raiseBtn/label: \"" + Text("Game.Raise") + "\"", game.Screen);
			Bet(game, "tap BQNetMode_Classic.OnCheckOrCall");
			lock (game.Server.Sync) Assert.Equal(500, me.Pot);   // the call
			BotBets(game, t, 3, "CALL", 0);
			BotBets(game, t, 4, "BET", 200);
			Turn(game).Run("tap BQNetMode_Classic.OnRaise");
			Assert.Contains("OwnerSeat/raiseSlider/raiseTxt: \"$200\"", game.Screen);   // the least raise: the call
			// Setting the slider value changes the raise text without a tap, from $200 to $300.
			Table.ownerPlayer.raiseSlider.slider.value = 1;
			Assert.Contains("OwnerSeat/raiseSlider/raiseTxt: \"$300\"", game.Screen);
			Bet(game, "tap BQNetMode_Classic.OnRaise");
			lock (game.Server.Sync) Assert.Equal(500 + 200 + 300, me.Pot);   // the call and the raise on top
		}
	}

	[Fact]
	public void HaveSpecialNamesEachSpecialHand()
	{
		var deck = new GameObject("deck").AddComponent<BQBoneDeck>();
		// The helper builds a hand from eight pips, taking each consecutive pair as one bone, four
		// bones in all.
		Func<int[], BQBoneDeck.Bone[]> hand = pips => Enumerable.Range(0, 4).Select(k => deck.GetBone(pips[2 * k], pips[2 * k + 1])).ToArray();
		Assert.Equal(eChance.SIXDEVIL, BQBoneDeck.HaveSpecial(hand(new[] { 0, 6, 1, 5, 2, 4, 3, 3 })));
		Assert.Equal(eChance.TWINS, BQBoneDeck.HaveSpecial(hand(new[] { 1, 1, 2, 2, 5, 5, 6, 6 })));
		Assert.Equal(eChance.LOW_CARDS, BQBoneDeck.HaveSpecial(hand(new[] { 0, 0, 0, 1, 0, 2, 1, 3 })));
		Assert.Equal(eChance.HIGH_CARDS, BQBoneDeck.HaveSpecial(hand(new[] { 6, 6, 5, 6, 5, 5, 3, 6 })));
		Assert.Equal(eChance.DOUBLE, BQBoneDeck.HaveSpecial(hand(new[] { 4, 5, 0, 0, 2, 5, 1, 1 })));   // front 9, back 9
		Assert.Equal(eChance.NONE, BQBoneDeck.HaveSpecial(hand(new[] { 4, 5, 0, 0, 2, 5, 1, 2 })));   // front 9, back 0
		// Only three of the six-devil tiles make no special.
		Assert.Equal(eChance.NONE, BQBoneDeck.HaveSpecial(hand(new[] { 0, 6, 1, 5, 2, 4, 3, 3 }).Take(3).ToArray()));
		// Player.Reset clears the game state this test made without a TestGame.
		Player.Reset();
	}

	[Fact]
	public void TheBestPairGoesInFront()
	{
		int[][] tiles = { new[] { 0, 6 }, new[] { 1, 4 }, new[] { 5, 6 }, new[] { 4, 4 } };
		var deck = new GameObject("deck").AddComponent<BQBoneDeck>();
		var tan = ScriptableObject.CreateInstance<BQTan>();
		// Each tile's pips are passed reversed to GetBone, and the arranged bones are compared as
		// down|up pairs.
		var arranged = tan.ArrangeToLeftTopOrder(tiles.Select(x => deck.GetBone(x[1], x[0])).ToList());
		Assert.Equal(new[] { "5|6", "4|4", "0|6", "1|4" }, arranged.Select(b => b.downpip + "|" + b.uppip));
		Player.Reset();
	}
}
