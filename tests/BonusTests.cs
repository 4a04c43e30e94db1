// Bonuses and minigames in the lobby: the time bonus, the bonus wheel, the daily-bonus calendar,
// event news and the slot machine.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestGame;

public class BonusTests
{
	/// <summary>
	/// The TutorialSkipped preference is written before FacebookInLobby starts the game, so it is
	/// already in the stored preferences when the game first reads them.
	/// </summary>
	static void FacebookUserInLobby(TestGame game)
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		game.FacebookInLobby();
	}

	/// <summary>A new Facebook user in the lobby, once the welcome bonus popup that opens the entry chain shows
	/// and the lobby's event_info (today's daily-bonus index) is in.</summary>
	static void UserAtWelcome(TestGame game)
	{
		FacebookUserInLobby(game);
		Assert.True(game.WaitFor(() => UIWelcomeBonusPop.active.isActiveAndEnabled), game.Screen);
		Assert.True(game.WaitFor(() => BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx == 1), "no event_info");
	}

	/// <summary>
	/// Opens the wheel popup from the lobby's event box, then waits until its today-spins text
	/// reads spinsShown. For example, "10/10" is a fresh day and "0/10" is a day with every spin
	/// used.
	/// </summary>
	static void OpenWheel(TestGame game, string spinsShown)
	{
		game.Run("tap UIMainLobbyView.OnEventBtn", "tap UIEventBox.OnWheelOfBonusBtn");
		Assert.True(game.WaitFor(() => game.Shows("MinigameWheelPop/todayspintxt: \"" + spinsShown + "\"")), game.Screen);
	}

	[Fact]
	public void TimeBonusShowsTheRewardAddsTheChipsAndRestartsTheTimer()
	{
		using (var game = new TestGame())
		{
			// A one-second term lets the timer run out inside the test, so the second claim below
			// can pay again.
			game.Server.TimeBonusTermSec = 1;
			FacebookUserInLobby(game);
			// Both values are read before the first claim and serve as the baseline for every chip
			// sum that follows.
			long chips = game.Account.Chip, reward = game.Server.TimeBonusChips;
			game.Run("tap UITimeBonusButton.OnTimesUpBtn");
			Assert.True(game.WaitFor(() => game.Shows("TimeBonusButtonInLeftMenu/txtRewardAmount: \"" + BQUtil.ConvertGoldstring(reward, true) + "\"")), game.Screen);
			Assert.Equal(chips + reward, game.Account.Chip);
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + (chips + reward).ToString("#,##0") + "\"")), game.Screen);
			// The restarted timer shows less than ten seconds left, which fits the one-second
			// term.
			Assert.Contains("TimeBonusButtonInLeftMenu/txtTime: \"00:00:0", game.Screen);

			// The timer runs out and the claim button is back; it pays again once the server's
			// clock, which runs in real time while the test's game runs faster, agrees.
			Assert.True(game.WaitFor(() => !game.Shows("TimeBonusButtonInLeftMenu/txtTime")), game.Screen);
			System.Threading.Thread.Sleep(1000);
			game.Run("tap UITimeBonusButton.OnTimesUpBtn");
			// Two rewards sit on top of the starting chips. For example, 10,000 chips and a 1,000
			// reward give "12,000", with thousands separators.
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + (chips + 2 * reward).ToString("#,##0") + "\"")), game.Screen);
		}
	}

	[Fact]
	public void WheelStopsOnTheServersSlotPaysItsWinAndRisesALevel()
	{
		using (var game = new TestGame())
		{
			FacebookUserInLobby(game);
			Server.Account a = game.Account;
			// Level 2 with WheelLevelSpins 9 makes this spin the one that lifts the wheel to level
			// 3, as checked at the end. The lock keeps the server's own threads off a half-written
			// account.
			lock (game.Server.Sync) { a.WheelLevel = 2; a.WheelLevelSpins = 9; }
			long chips = a.Chip;
			int tickets = a.Ticket;
			OpenWheel(game, "10/10");
			// Level 2 has a $5,000 base pot and a spin costs 2 tickets, as the credit check after
			// the start confirms.
			Assert.Contains("MinigameWheelPop/basepottxt: \"$5,000\"", game.Screen);
			Assert.Contains("MinigameWheelPop/bettxt: \"2\"", game.Screen);

			game.Run("tap UIMinigameWheelPop.OnStartWheel");
			Assert.True(game.WaitFor(() => game.Shows("MinigameWheelPop/todayspintxt: \"9/10\"")), game.Screen);
			Assert.Contains("MinigameWheelPop/credittxt: \"" + (tickets - 2) + "\"", game.Screen);
			// The wheel turns for one second of game time before the stop tap.
			game.Run("wait 1", "tap UIMinigameWheelPop.OnStopWheel");

			// The slot under the pointer lights up and pays the level's base pot times its multiplier.
			Match lit = null;
			// The bound of 30 gives the wheel time to slow down and stop. The lit piece's number
			// is captured from the screen dump.
			Assert.True(game.WaitFor(() => (lit = Regex.Match(game.Screen, @"wheelpieces(\d+)/effectimg")).Success, 30), game.Screen);
			int slot = int.Parse(lit.Groups[1].Value);
			// The angle under the pointer is the wheel's z rotation counted the other way and kept
			// within 0 to 360. For example, z = 100 gives (360 - 100 + 360) % 360 = 260.
			float under = (360f - UIMinigameWheelPop.active.wheel.eulerAngles.z + 360f) % 360f;
			// There are 18 slots, each 20 degrees wide, with a 5-degree offset. So 260 gives (265
			// / 20) = 13, and 357 gives 18, which wraps to slot 0.
			Assert.Equal(slot, (int)((under + 5f) / 20f) % 18);
			// The win table is indexed from 1, hence slot + 1. Its X multiplies the level-2 base
			// pot of 5,000.
			long win = 5000L * BQSingleton<BQDataManager>.Instance.xlWheelWin.GetData(slot + 1).X;
			Assert.Contains("MinigameWheelPop/prizeeffect/prizetxt: \"$" + win.ToString("#,##0") + "\"", game.Screen);
			Assert.Equal(chips + win, game.Account.Chip);
			// The tickets stay two down from the spin, because the win is paid only in chips.
			Assert.Equal(tickets - 2, game.Account.Ticket);

			Assert.True(game.WaitFor(() => game.Shows("MinigameWheelPop/lvup_effect/lvup_effect_lvimg: [wheel_lv3]")), game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("MinigameWheelPop/wheellvtxt: \"3\"")), game.Screen);
			Assert.Contains("MinigameWheelPop/mychiptxt: \"$" + (chips + win).ToString("#,##0") + "\"", game.Screen);
			// After the level-up, the level-3 base pot reads $20,000.
			Assert.Contains("MinigameWheelPop/basepottxt: \"$20,000\"", game.Screen);
			Assert.Contains("ChipInfo/txtAmount: \"" + (chips + win).ToString("#,##0") + "\"", game.Screen);
			Assert.Equal(3, game.Account.WheelLevel);
		}
	}

	[Fact]
	public void DailyBonusCalendarShowsTheWeekWithTodayMarked()
	{
		using (var game = new TestGame())
		{
			UserAtWelcome(game);
			game.Run("tap UIMainLobbyView.OnEventBtn", "tap UIEventBox.OnDailyBonusBtn", "wait 1");
			Xl_Daily_Bonus days = BQSingleton<BQDataManager>.Instance.xlDailyBonus;
			// Day 1 pays chips, day 3 tickets and day 7 diamonds. Each amount is read from the
			// game's own daily-bonus table; chips use the gold-string format and the others use
			// the plain count.
			Assert.Contains("DailyBonusPop/Day1/txtReward: \"Chips\\n<b>" + BQUtil.ConvertGoldstring(days.GetData(1).count, true) + "</b>\"", game.Screen);
			Assert.Contains("DailyBonusPop/Day3/txtReward: \"Tickets\\n<b>" + days.GetData(3).count + "</b>\"", game.Screen);
			Assert.Contains("DailyBonusPop/Day7/txtReward: \"Diamonds\\n<b>" + days.GetData(7).count + "</b>\"", game.Screen);
			Assert.Contains("DailyBonusPop/txtDayMsg: \"" + string.Format(Text("DailyBonusPop.DayMsg"), 1, 6) + "\"", game.Screen);
			// Only today's cell, Day1, carries the fresh check mark, Day2 has none yet, and the
			// server's index stays at 1.
			Assert.Contains("DailyBonusPop/Day1/goCheckWithEffect: [daily_check_new]", game.Screen);
			Assert.DoesNotContain("DailyBonusPop/Day2/goCheck", game.Screen);
			Assert.Equal(1, game.Account.DailyBonusIdx);
		}
	}

	[Fact]
	public void EventNewsOpensTheNewsPageAndStaysClosedOnTheNextEntryWhenAsked()
	{
		using (var game = new TestGame())
		{
			UserAtWelcome(game);
			// Closing the welcome popup leads to the daily bonus, and closing that opens the event
			// news in the device's web view.
			game.Run("tap UIWelcomeBonusPop.OnOkBtn");
			Assert.True(game.WaitFor(() => UIDailyBonusPop.active.isActiveAndEnabled), game.Screen);
			game.Run("tap UIDailyBonusPop.OnOkBtn");
			Assert.True(game.WaitFor(() => game.Shows("[device] WebView: (web view) " + game.Server.EventNewsUrl)), game.Screen);
			// The test server serves the news URL over real HTTP, and the page must contain the
			// words Event news.
			Assert.Contains("Event news", new System.Net.Http.HttpClient().GetStringAsync(game.Server.EventNewsUrl).Result);
			// Ticking the do-not-show-today box before closing is what should keep the news shut
			// on the next entry.
			game.Run("tap EventNewsPop/tglDontShowToday", "tap UIEventNewsPop.OnCloseBtn", "wait 1");
			Assert.DoesNotContain("WebView", game.Screen);

			// Player.Reset followed by game.Start enters the lobby afresh. Three more seconds pass
			// so any news popup would have had time to open.
			Player.Reset();
			game.Start("wait 1");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);
			game.Run("wait 3");
			Assert.False(UIEventNewsPop.active.isActiveAndEnabled);
			Assert.DoesNotContain("WebView", game.Screen);

			// Opening the news by hand still works, and the checkbox comes back ticked.
			game.Run("tap UIMainLobbyView.OnEventBtn", "tap UIEventBox.OnEventNewsBtn", "wait 1");
			Assert.Contains("[device] WebView: (web view) " + game.Server.EventNewsUrl, game.Screen);
			Assert.Contains("EventNewsPop/tglDontShowToday: (on)", game.Screen);
		}
	}

	[Fact]
	public void SlotMachineSpinTurnsTheReelsAndStopsThem()
	{
		using (var game = new TestGame())
		{
			UserAtWelcome(game);
			// Nothing in the game opens the slot machine: it opens with its own ActivePop.
			UIBaseScene.active.goScalePopupRoot.GetComponentInChildren<UIMinigameSlotPop>(true).ActivePop();
			game.Run("wait 1");
			// Each reel icon is one screen-dump line under the slot group. Nine lines at three
			// icons per reel means three reels.
			Func<string[]> icons = () => game.Screen.Split('\n').Where(l => l.Contains("MinigameSlotPop/SlotGroupMgr/Reel")).ToArray();
			Assert.Equal(9, icons().Length);
			string before = string.Join("\n", icons());

			// 2.4 seconds after the start, every icon shows its blurred sprite.
			game.Run("tap BQSlotGroupMgr.OnStartSpin", "wait 2.4");
			Assert.Equal(9, icons().Count(l => l.Contains("_blured]")));
			// Five seconds later all reels have stopped: no blurred sprite is left and the icons
			// differ from those before the spin.
			game.Run("wait 5");
			string after = string.Join("\n", icons());
			Assert.DoesNotContain("_blured", after);
			Assert.NotEqual(before, after);
			// Each stopped reel sits on its grid, with its three icons at y = -100, 0 and 100
			// after rounding.
			foreach (BQSlotGroup reel in UnityEngine.Object.FindObjectsOfType<BQSlotGroup>())
				Assert.Equal(new[] { -100f, 0f, 100f }, reel.icons.Select(i => Mathf.Round(i.mRT.anchoredPosition.y)).OrderBy(y => y));
			// One further second changes nothing, which shows the reels are at rest.
			game.Run("wait 1");
			Assert.Equal(after, string.Join("\n", icons()));
		}
	}

	[Fact]
	public void WheelRefusesASpinWithNoSpinsLeftOrTooFewTickets()
	{
		using (var game = new TestGame())
		{
			FacebookUserInLobby(game);
			Server.Account a = game.Account;
			// A level-5 spin costs more tickets than the account holds (5, as checked at the end),
			// so the refusal is for tickets.
			lock (game.Server.Sync) a.WheelLevel = 5;
			OpenWheel(game, "10/10");
			// The lobby's badge shows while spins remain today.
			Assert.True(game.WaitFor(() => game.Shows("btnWheelOfBonus/NoticeBadge")), game.Screen);
			game.Run("tap UIMinigameWheelPop.OnStartWheel", "wait 1");
			Assert.Contains(Text("Error.NotEnoughTicket"), game.Screen);

			game.Run("tap UIOneBtnMessagePop.OnOkBtn", "tap UIMinigameWheelPop.OnCloseBtn", "wait 1");
			// Back at level 1 with all of today's spins used, the refusal is for spins instead.
			lock (game.Server.Sync) { a.WheelLevel = 1; a.WheelSpinsToday = game.Server.WheelSpinMax; }
			OpenWheel(game, "0/10");
			Assert.True(game.WaitFor(() => !game.Shows("btnWheelOfBonus/NoticeBadge")), game.Screen);   // spun out
			game.Run("tap UIMinigameWheelPop.OnStartWheel", "wait 1");
			Assert.Contains(Text("Error.NotEnoughSpin"), game.Screen);
			// Neither refusal changes the server's spin count or the tickets.
			Assert.Equal(game.Server.WheelSpinMax, a.WheelSpinsToday);
			Assert.Equal(5, a.Ticket);
		}
	}
}
