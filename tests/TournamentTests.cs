// Tournaments: queueing for a league and leaving the queue, the ranks and rewards, playing the
// tournament table (blinds, rounds, refills), its result, and the checks before entering.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class TournamentTests
{
	/// <summary>A guest in the lobby, past the purchase gate; the server's table and tournament pauses run ten times faster, as the Player's clock does.</summary>
	static TestGame Lobby(TestGame game)
	{
		Server.GameServer s = game.FastTables();
		s.TnmtQueueBotMs = 300; s.TnmtReadyWaitMs = 1000; s.TnmtCountdownMs = 300; s.TnmtRefillMs = 1000;
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		PlayerPrefs.SetInt("daily_bonus_index", 1);   // a new guest's first day: after the welcome bonus, no more popups over the tournament's
		PlayerPrefs.SetInt("event_news_dont_show_today", 1);
		PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());
		s.JudgementDay = true;
		game.GuestInLobby();
		if (!game.WaitFor(() => UIWelcomeBonusPop.active.isActiveAndEnabled && BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx == 1)) throw new Exception("no welcome bonus:\n" + game.Screen);
		game.Run("tap UIWelcomeBonusPop.OnOkBtn", "tap UIMainLobbyView.OnTournamentBtn");
		if (!TournamentPop(game)) throw new Exception("no tournament popup:\n" + game.Screen);
		return game;
	}

	/// <summary>The tournament popup has the leagues and its first page.</summary>
	static bool TournamentPop(TestGame game)
	{
		return game.WaitFor(() => BQSingleton<BQDataManager>.Instance.TnmtLeagueList.Count == 3 && game.Shows("League1/txtBuyin: \"$5K\"") && game.Shows("TournamentPop/txtMyRank: \"-\""));
	}

	/// <summary>The tournament table the user was joined to, on the server, once it is made.</summary>
	static Server.Table Tournament(TestGame game, Server.Table not = null)
	{
		Server.Table t = null;
		game.WaitFor(() => { lock (game.Server.Sync) t = game.Server.Rooms.Values.Select(r => r.Table).FirstOrDefault(x => x != null && x != not && x.Mode == "tournament" && x.Humans.Any()); return t != null; }, 100);
		return t;
	}

	static Server.Seat Mine(TestGame game, Server.Table t) { lock (game.Server.Sync) return t.Taken.First(x => !x.Bot); }

	/// <summary>Sets the stacks before the first hand (the server waits for the table scene's ready_to_tnmt).</summary>
	static void Stacks(TestGame game, Server.Table t, long mine, long bots)
	{
		lock (game.Server.Sync) foreach (Server.Seat x in t.Taken) x.Chip = x.Bot ? bots : mine;
	}

	static bool AtTable(TestGame game)
	{
		return game.WaitFor(() => BQGameMode.active is BQTmntMode_Classic && game.Shows("OwnerSeat/nick_txt: \"" + game.Account.Nick + "\""));
	}

	static string Matching(int n, int of) { return "TnmtMatchingPop/txtMatching: \"" + string.Format(Text("TournamentMatch.Matching"), n, of) + "\""; }

	[Fact]
	public void QueueingShowsTheBannerAndTheMatchMovesTheUserToTheTable()
	{
		using (var game = new TestGame())
		{
			// The first entry is cancelled from the matching popup; the second entry below is let
			// through to a table.
			Lobby(game).Run("tap UITnmtLeaguePan.OnEnterBtn");
			// The user is alone in the queue: Matching(1, 5) formats the localized text with 1 and
			// 5.
			Assert.True(game.WaitFor(() => game.Shows(Matching(1, 5))), game.Screen);
			game.Run("tap UITnmtMatchingPop.OnCancelBtn");
			Assert.True(game.WaitFor(() => !game.Shows("TnmtMatchingPop")), game.Screen);
			// A LeagueId of -1 after the cancel shows that the server took the account out of the
			// queue.
			lock (game.Server.Sync) Assert.Equal(-1, game.Account.LeagueId);

			game.Run("tap UITnmtLeaguePan.OnEnterBtn");
			// Tournament polls the server until a tournament table with a human on it exists, and
			// it returns null if none appears in time.
			Server.Table t = Tournament(game);
			Assert.True(AtTable(game), game.Screen);
			// The buy-in is charged once the user is seated: 110000 - 5000 = 105000 chips and 5 -
			// 1 = 4 tickets, and LeagueId is back to -1.
			lock (game.Server.Sync) Assert.Equal((110000 - 5000, 5 - 1, -1), (game.Account.Chip, game.Account.Ticket, game.Account.LeagueId));
			// Each bot seat on the server must show up by nickname on the client.
			foreach (Server.Seat bot in t.Taken.Where(x => x.Bot)) Assert.True(game.WaitFor(() => game.Shows("/nick_txt: \"" + bot.Account.Nick + "\"")), game.Screen);
			Assert.Contains("Table/tableLogo: [tnmt_logo_table1]", game.Screen);
			// BankruptUserRefillsItsSeatAndThePrizeGrows expects one refill to add $5K to this
			// prize, giving $25K.
			Assert.True(game.WaitFor(() => game.Shows("prizePanel/prizeTxt: \"$20K\"")), game.Screen);
		}
	}

	[Fact]
	public void RankRewardsLastWeekAndRulesTabs()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UITournamentPop.OnRankRewardBtn", "wait 1");
			Server.TournamentLeague l = game.Server.Leagues[0];
			// The rank tab opens first and lists the nickname of the first entry in the server's
			// current season for league 0.
			Assert.True(game.WaitFor(() => game.Shows("TnmtRankPan/goContents/TnmtRankListItem(Clone)/txtNickname: \"" + l.Season[0].Account.Nick + "\"")), game.Screen);
			Assert.Contains("TnmtRankRewardPop/txtLeagueName: \"" + Text("LeagueName_1") + "\"", game.Screen);
			// The user has no season score yet, so the own rank reads "-" with 0%.
			Assert.Contains("TnmtRankPan/txtMyRank: \"- (Top 0%)\"", game.Screen);

			game.Run("tap TnmtRankRewardPop/Tabs/tglRewards", "wait 1");
			Assert.Contains("TnmtRewardsListItem(Clone)/txtChipPrize: \"$200,000\"", game.Screen);
			Assert.Contains("TnmtRewardsListItem(Clone)/imgCrown: [tnmt_crown_gold]", game.Screen);
			// Switching to the rewards tab hides the rank panel.
			Assert.DoesNotContain("TnmtRankPan/", game.Screen);

			game.Run("tap TnmtRankRewardPop/Tabs/tglLastweek", "wait 1");
			// The last-week tab lists entries from the server's LastSeason, here the one at index
			// 5.
			Assert.Contains("TnmtLastweekListItem(Clone)/txtNickname: \"" + l.LastSeason[5].Account.Nick + "\"", game.Screen);

			game.Run("tap TnmtRankRewardPop/Tabs/tglRule");
			// The rule tab is checked on the panels' game objects: the rule panel is shown and the
			// last-week panel is hidden.
			Assert.True(UITnmtRankRewardPop.active.uiTnmtRulePan.gameObject.activeSelf);
			Assert.False(UITnmtRankRewardPop.active.uiTnmtLastweekPan.gameObject.activeSelf);
		}
	}

	[Fact]
	public void HandsRaiseTheBlindWithAPopupAndShowTheRound()
	{
		using (var game = new TestGame())
		{
			// With TnmtBlindRounds at 1, the test expects the blind-change popup between round 1
			// and round 2.
			game.Server.TnmtBlindRounds = 1;
			Lobby(game).Run("tap UITnmtLeaguePan.OnEnterBtn");
			Assert.True(AtTable(game), game.Screen);
			// The first round has begun and the user's hole cards are drawn on the owner seat.
			Assert.True(game.WaitFor(() => game.Shows("Table/rountCountTxt: \"1\"") && game.Shows("OwnerSeat/openArranges0/grahpicbones0/boneBg")), game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("TnmtBlindPop/txtMessage: \"" + string.Format(Text("TournamentGame.BlindChange"), "$1K") + "\""), 200), game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("Table/rountCountTxt: \"2\"")), game.Screen);
			// After the popup, the client's room info holds the raised blind of 1000, which the
			// popup showed as "$1K".
			Assert.Equal(1000, BQSingleton<BQDataManager>.Instance.curGameRoomInfo.blind_amount);
		}
	}

	[Fact]
	public void BankruptUserRefillsItsSeatAndThePrizeGrows()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UITnmtLeaguePan.OnEnterBtn");
			Server.Table t = Tournament(game);
			Stacks(game, t, 600, 5000);   // the user times out and folds with 100 left, under the blind
			// The bankruptcy popup asks 3 diamonds for a refill and names the league's $5K buy-in.
			Assert.True(game.WaitFor(() => game.Shows("TnmtBankruptcyPop/txtDiamond: \"3\""), 200), game.Screen);
			Assert.Contains("TnmtBankruptcyPop/txtBuyin: \"$5K\"", game.Screen);
			game.Run("tap UITnmtBankruptcyPop.OnRefillBtn");
			Assert.True(game.WaitFor(() => !game.Shows("TnmtBankruptcyPop") && game.Shows("prizePanel/prizeTxt: \"$25K\""), 100), game.Screen);   // counted up once the next round starts
			Server.Seat mine = Mine(game, t);
			// The guest had 10 diamonds and the refill took 3, leaving 7. One refill is counted,
			// the seat is no longer bankrupt, and the prize is 20000 + 5000 = 25000.
			lock (game.Server.Sync) Assert.Equal((10 - 3, 1, false, 25000L), (game.Account.Diamond, mine.Refills, mine.Bankrupt, t.WinnerPrize));
			Transform flier = ((BQTmntMode_Classic)BQGameMode.active).prizeIconflier.transform;   // the prize icon flew to the panel and is put away
			// The flying prize icon is cloned under prizeIconflier and deactivated after it lands,
			// so the wait needs both.
			Assert.True(game.WaitFor(() => flier.Find("PrizeIcon(Clone)") != null && !flier.Find("PrizeIcon(Clone)").gameObject.activeSelf), game.Screen);
		}
	}

	[Fact]
	public void ResultShowsThenTheUserQueuesAgainAndGoesBackToTheLobbyWithThePrize()
	{
		using (var game = new TestGame())
		{
			game.Server.TnmtBlindRounds = 1;
			// With one blind round, no refills and 500-chip stacks everywhere, the tournament ends
			// within a few hands.
			game.Server.TnmtMaxRefills = 0;
			Lobby(game).Run("tap UITnmtLeaguePan.OnEnterBtn");
			Server.Table first = Tournament(game);
			Stacks(game, first, 500, 500);   // everybody all-in from the first blind: a short tournament
			// Only the user's own row in the result list carries this colour tag, so finding it
			// finds the highlighted own row.
			string mine = "<color=#FFC800FF>";   // the own row's colour
			Assert.True(game.WaitFor(() => game.Shows("TournamentResultPop/") && game.Shows(mine), 300), game.Screen);
			Assert.Contains("txtNickname: \"" + game.Account.Nick + "\"", game.Screen);

			game.Run("tap UITournamentResultPop.OnContinueBtn");
			// The finished table is passed as `not` so the helper returns the newly made table,
			// not the first one.
			Server.Table second = Tournament(game, first);
			Stacks(game, second, 500, 500);
			Assert.True(game.WaitFor(() => game.Shows("TournamentResultPop/") && game.Shows(mine), 300), game.Screen);
			// By the end of the second tournament, the first table is closed on the server.
			lock (game.Server.Sync) Assert.True(first.Closed);

			game.Run("tap UITournamentResultPop.OnToLobbyBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && game.Shows("TournamentPop/txtMyScore")), game.Screen);
			long chips, score;
			lock (game.Server.Sync)
			{
				chips = game.Account.Chip;
				score = game.Server.Leagues[0].ScoreOf(game.Account);
			}
			// Two $5K buy-ins were paid and the prizes won add up to the league score. For
			// example, a score of 30000 gives 110000 - 10000 + 30000 = 130000.
			Assert.Equal(110000 - 2 * 5000 + score, chips);   // the prizes are the season's score
			// The lobby shows the chips in "#,##0" form, e.g. 130000 as "130,000".
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + chips.ToString("#,##0") + "\"")), game.Screen);
			Assert.Contains("TournamentPop/txtMyScore: \"" + BQUtil.ConvertGoldstring(score) + "\"", game.Screen);
		}
	}

	[Fact]
	public void TooFewChipsLeadToTheShopAndEnteringWhileQueuedLeavesTheQueueFirst()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UITnmtLeaguePan[2].OnEnterBtn");   // $500K for the third league
			// The user holds about $110K, far under the $500K buy-in, so the short-of-chips
			// message appears.
			Assert.Contains(Text("TournamentMatchPop.Short.Body"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn", "wait 1");
			// Confirming opens the shop on its chip tab, and the user stays out of every queue.
			Assert.Contains("ShopPop/Tabs/tglChip: (on)", game.Screen);
			lock (game.Server.Sync) Assert.Equal(-1, game.Account.LeagueId);

			game.Run("tap UIShopPop.OnCloseBtn", "tap UIMainLobbyView.OnTournamentBtn");
			Assert.True(TournamentPop(game), game.Screen);
			game.Run("tap UITnmtLeaguePan[0].OnEnterBtn");
			Assert.True(game.WaitFor(() => game.Shows(Matching(1, 5))), game.Screen);
			// Tapping a second league while queued in the first brings up the limit message
			// instead of joining at once.
			game.Run("tap UITnmtLeaguePan[1].OnEnterBtn");
			Assert.Contains(Text("TournamentMatchPop.Limit.Body"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			// Confirming moves the user to the league at index 1, whose LeagueId is 2.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return game.Account.LeagueId == 2; }), game.Screen);
			// The account must also be gone from league 0's queue, so it is never queued twice.
			lock (game.Server.Sync) Assert.DoesNotContain(game.Server.Leagues[0].Queue, s => s.Account == game.Account);
		}
	}

	[Fact]
	public void RefillNeedsDiamondsAndALeaverTakesNoChips()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UITnmtLeaguePan.OnEnterBtn");
			Server.Table t = Tournament(game);
			// Two diamonds is one short of the refill price of 3.
			lock (game.Server.Sync) game.Account.Diamond = 2;
			Stacks(game, t, 600, 5000);
			Assert.True(game.WaitFor(() => game.Shows("TnmtBankruptcyPop/txtDiamond: \"3\""), 200), game.Screen);
			game.Run("tap UITnmtBankruptcyPop.OnRefillBtn", "wait 0.5");
			// The refill is refused with the not-enough-diamonds message, and no diamonds are
			// taken.
			Assert.Contains(Text("TournamentGame.Bankrupt.NoDia"), game.Screen);
			game.Run("tap UIOneBtnMessagePop.OnOkBtn", "tap UITnmtBankruptcyPop.OnLeaveBtn");
			Assert.False(game.Shows("TnmtBankruptcyPop"));
			Server.Seat mine = Mine(game, t);
			// Waiting for BLIND lets the next hand start without the user, who declined the
			// refill.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return t.Status == "BLIND"; }, 100), game.Screen);
			// The seat stays bankrupt with the 100 chips left after the fold, and the diamonds are
			// still 2.
			lock (game.Server.Sync) Assert.Equal((true, 100L, 2), (mine.Bankrupt, mine.Chip, game.Account.Diamond));

			game.Run("tap UIMenuBoard.OnLobbyBtn");
			// Leaving an ongoing tournament asks for confirmation first.
			Assert.Contains(Text("TournamentGame.Getout.Body"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);
			// Only the buy-in is lost: the seat's 100 chips are not paid back to the account. With
			// its only human gone, the table is closed.
			lock (game.Server.Sync) Assert.Equal((110000L - 5000, true), (game.Account.Chip, t.Closed));
		}
	}
}
