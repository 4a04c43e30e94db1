// At the table: chat lines, quick words and the whisper, emoticons, table items for a seat, for
// everyone and for the dealer; the settings; then the mistakes the code catches.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ChatTests
{
	/// <summary>
	/// The running table mode, or null while in the lobby or in any other mode, since as gives null
	/// on a type mismatch.
	/// </summary>
	static BQNetMode_Classic Table { get { return BQGameMode.active as BQNetMode_Classic; } }

	/// <summary>A guest in the lobby, its opening popups closed; the table's pauses run ten times faster, as the Player's clock does, and the bots keep quiet unless a test makes them talk.</summary>
	static TestGame Lobby(TestGame game)
	{
		Server.GameServer s = game.FastTables();
		s.BotLineMs = 600000;
		return game.GuestPastPopups();
	}

	/// <summary>The guest seated at a quick-play table; returns the server's table.</summary>
	static Server.Table Seated(TestGame game)
	{
		// Seating counts only once all of these hold: the owner's nick is on its seat, a bot's
		// seat exists on the client, the HUD shows and the emoticon button is live. Otherwise the
		// test fails with the screen dump.
		game.Run("tap UIMainLobbyView.OnPlayNowBtn");
		if (!game.WaitFor(() => Table != null && game.Shows("OwnerSeat/nick_txt: \"" + game.Account.Nick + "\"") && Table.GetPlayerSeat(ABot(game).Index) != null
			&& UIHudView.active.isActiveAndEnabled && UIHudView.active.uiChatButtonPan.btnEmoticon.interactable))
			throw new Exception("not seated:\n" + game.Screen);
		game.Run("wait 1");
		return ServerTable(game);
	}

	static Server.Table ServerTable(TestGame game)
	{
		// Gives the first open room table with a human seated, or null when there is none.
		lock (game.Server.Sync) return game.Server.Rooms.Values.Select(r => r.Table).FirstOrDefault(t => t != null && !t.Closed && t.Humans.Any());
	}

	static Server.Seat ABot(TestGame game)
	{
		// A null table gives a null seat, but a table with no bot throws, because First needs a
		// match.
		lock (game.Server.Sync) return ServerTable(game)?.Taken.First(x => x.Bot);
	}

	/// <summary>The seat object that shows the server's seat.</summary>
	static string SeatName(Server.Seat seat) { return Table.GetPlayerSeat(seat.Index).name; }

	/// <summary>
	/// Reads the server-side balance under the lock, since server threads also change it.
	/// </summary>
	static long Chips(TestGame game) { lock (game.Server.Sync) return game.Account.Chip; }

	[Fact]
	public void ChatLineShowsInTheLogThePreviewAndABalloonOverTheSender()
	{
		using (var game = new TestGame())
		{
			Seated(Lobby(game));
			string nick = game.Account.Nick;
			game.Run("tap ChatButtonPan/btnChat", "tap UIChatInputPan.OnInputFieldClick");
			// Tapping the input field opens the device's native edit box, empty, with Send and
			// Cancel.
			Assert.Contains("[device] EditText: <edit: > [Send] [Cancel]", game.Screen);
			// The words after the method name are the text the native box sends.
			game.Run("tap UIChatInputPan.OnNativeSendBtn hello there");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/chatBalloon/chattxt: \"hello there\"")), game.Screen);
			// The sender's own lines are yellow in the preview, while a bot's line below is white.
			Assert.Contains("ChatButtonPan/txtChat1: \"<color=#FFFF00FF>" + nick + ": hello there</color>\"", game.Screen);
			// This second line goes through the in-game input field instead of the native box.
			game.Run("tap ChatButtonPan/btnChat", "type UIChatInputPan.ifChat hi again", "tap UIChatInputPan.OnSendBtn");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/chatBalloon/chattxt: \"hi again\"")), game.Screen);

			Server.Seat bot = ABot(game);
			lock (game.Server.Sync) game.Server.BotSays(bot, "Nice hand!");
			Assert.True(game.WaitFor(() => game.Shows(SeatName(bot) + "/chatBalloon/chattxt: \"Nice hand!\"")), game.Screen);
			Assert.Contains("ChatButtonPan/txtChat1: \"<color=#FFFF00FF>" + nick + ": hi again</color>\"", game.Screen);
			Assert.Contains("ChatButtonPan/txtChat2: \"<color=#FFFFFFFF>" + bot.Account.Nick + ": Nice hand!</color>\"", game.Screen);
			game.Run("tap ChatButtonPan/btnChat", "tap ChatContents/Tabs/tglChatLog");
			// The log keeps all three lines oldest first, joined with newlines.
			Assert.Contains("txtChatLog: \"<color=#FFFF00FF>" + nick + ": hello there</color>\\n<color=#FFFF00FF>" + nick + ": hi again</color>\\n<color=#FFFFFFFF>" + bot.Account.Nick + ": Nice hand!</color>\"", game.Screen);
		}
	}

	[Fact]
	public void QuickWordsAndTheWhisperSendTheirLines()
	{
		using (var game = new TestGame())
		{
			Seated(Lobby(game));
			// Item 2 is the third entry, QuickWords.03. Picking it sends the line and closes the
			// chat box, as the next check shows.
			game.Run("tap ChatButtonPan/btnChat", "tap UIQuickWordListItem[2].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/chatBalloon/chattxt: \"" + Text("QuickWords.03") + "\"")), game.Screen);
			Assert.False(UIHudView.active.uiChatBox.gameObject.activeSelf);

			// Choosing a whisper target fills the native box with @name followed by a space.
			game.Run("tap ChatButtonPan/btnChat", "tap UIChatInputPan.OnWhisperBtn", "tap UIWhisperUserListItem.OnBtn");
			string to = UnityEngine.Object.FindObjectOfType<UIWhisperUserListItem>().txtName.text;
			Assert.Contains("[device] EditText: <edit: @" + to + " >", game.Screen);
			game.Run("tap UIChatInputPan.OnNativeSendBtn @" + to + " see you");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/chatBalloon/chattxt: \"@" + to + " see you\"")), game.Screen);
			// Inside the chat line, the recipient's name is coloured cyan.
			Assert.Contains(": <color=#00FFFFFF>@" + to + "</color> see you</color>\"", game.Screen);
		}
	}

	[Fact]
	public void EmoticonShowsOverTheSendersSeat()
	{
		using (var game = new TestGame())
		{
			Seated(Lobby(game));
			game.Run("tap ChatButtonPan/btnEmoticon");
			Assert.Contains("EmoticonContents/NormalPan/Contents/EmoticonListItem(Clone)/imgIcon: [emo12]", game.Screen);
			// Item 3 sends emo04, so the emoticon names run one past the list index.
			game.Run("tap UIEmoticonListItem[3].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/emoticonImg: [emo04]")), game.Screen);
		}
	}

	[Fact]
	public void TableItemsFlyToASeatToEveryoneAndToTheDealerForTheirPrice()
	{
		using (var game = new TestGame())
		{
			Server.Table t = Seated(Lobby(game));
			Server.Seat bot = ABot(game);
			long chips = Chips(game);
			// Tapping a bot's seat opens the item list, and item 0, the rose, costs 500 chips.
			game.Run("tap " + SeatName(bot), "tap UITableItemListItem[0].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("decomgr/decosrc(Clone): [item_rose]")), game.Screen);
			Assert.Equal(chips - 500, Chips(game));

			Assert.True(game.WaitFor(() => Table.GetPlayerSeat(bot.Index).IsAlive()), game.Screen);   // an item for everyone reaches the seats in a hand
			// An item for everyone costs 5,000 per taken seat. With five seats taken that is
			// 25,000 on top of the earlier 500.
			game.Run("tap " + SeatName(bot), "tap TableItemSelectPop/btnToAll", "tap UITableItemListItem[4].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("decomgr/decosrc(Clone): [item_fireworks]")), game.Screen);
			Assert.Equal(chips - 500 - 5000 * t.Taken.Count(), Chips(game));

			// The dealer's item 1, beer, costs 1,000, bringing the spend to 1,500 plus the round
			// for everyone.
			game.Run("wait 0.5", "tap Table/Dealer", "tap UITableItemListItem[1].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("decomgr/decosrc(Clone): [item_beer]")), game.Screen);
			Assert.True(new[] { Text("DealerSpeech.3"), Text("DealerSpeech.4") }.Any(line => game.Shows("Dealer/speechBalloon/speechTxt: \"" + line + "\"")), game.Screen);
			Assert.Equal(chips - 1500 - 5000 * t.Taken.Count(), Chips(game));

			// A bot's tip, driven from the server, shows the dealer-tip effect and names the bot
			// in the dealer's balloon.
			lock (game.Server.Sync) game.Server.TipDealer(bot.User, t);
			Assert.True(game.WaitFor(() => game.Shows("decomgr/decosrc(Clone): [dealer_tip1]")), game.Screen);
			Assert.Contains(bot.Account.Nick, UnityEngine.Object.FindObjectOfType<BQGameDealer>().speechTxt.text);
		}
	}

	[Fact]
	public void SettingsAreKeptAcrossStartsAndTheFriendRequestToggleReachesTheServer()
	{
		using (var game = new TestGame())
		{
			Seated(Lobby(game));
			game.Run("tap UIMenuBoard.OnSettingsBtn", "wait 0.5");
			// The settings opened at the table have no tutorial button, whereas the lobby's
			// options at the end do.
			Assert.DoesNotContain("btnTutorial", game.Screen);
			// Each tap ticks one side of a toggle pair. Only the friend-request choice is checked
			// at the server.
			game.Run("tap tglBgmOff", "tap tglSfxOff", "tap tglVoiceOff", "tap tglMale", "tap tglInviteRoomOff", "tap tglFriendReqOff");
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return game.Account.RefuseFriendReq; }), game.Screen);

			// After game.Start begins the game again, all six toggles must come back ticked from
			// the stored settings.
			game.Start("wait 1");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);
			game.Run("tap UIMainLobbyView.OnOptionBtn", "wait 0.5");
			foreach (string off in new[] { "tglBgmOff", "tglSfxOff", "tglVoiceOff", "tglMale", "tglInviteRoomOff", "tglFriendReqOff" })
				Assert.Contains(off + ": (on)", game.Screen);
			Assert.Contains("btnTutorial/Text", game.Screen);
		}
	}

	[Fact]
	public void ChangingTheLanguageChangesTheTextsAtOnce()
	{
		using (var game = new TestGame())
		{
			// Setting the dropdown to 1 picks the second language, Bahasa Indonesia, and the texts
			// change without a restart.
			Lobby(game).Run("tap UIMainLobbyView.OnOptionBtn", "wait 0.5", "tap Dropdown.set_value 1");
			Assert.Contains("ddLanguage/Label: \"Bahasa Indonesia\"", game.Screen);
			// Back opens the quit confirmation, now in Indonesian.
			game.Run("tap OptionPop(Clone)/btnClose", "wait 0.5", "back");
			Assert.Contains("txtMessage: \"Keluar dari permainan?\"", game.Screen);
			// The choice is stored under the preference key language as the code id.
			Assert.Equal("id", PlayerPrefs.GetString("language"));
			SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");   // the language is the process's: back to the default for the tests that follow
		}
	}

	[Fact]
	public void MistakesAreCaught()
	{
		using (var game = new TestGame())
		{
			Lobby(game);
			lock (game.Server.Sync)
			{
				// The 6,000 chips are pushed to the client. Sitting down takes 5,000 to the table
				// and leaves 1,000, too little for the $2K item below; standing up returns it,
				// giving 6,000 at the end.
				game.Account.Chip = 6000;
				game.Server.PushUserVars(game.Server.Sessions.First(s => s.Account == game.Account));
			}
			Seated(game);
			// Both send buttons are tapped with nothing typed.
			game.Run("tap ChatButtonPan/btnChat", "tap UIChatInputPan.OnSendBtn", "tap UIChatInputPan.OnNativeSendBtn", "wait 0.5");
			Assert.True(UIHudView.active.uiChatBox.gameObject.activeSelf);   // an empty line is not sent
			Assert.DoesNotContain("chatBalloon", game.Screen);
			game.Run("tap UIChatBox.OnCloseBtn");

			Server.Seat bot = ABot(game);
			game.Run("tap " + SeatName(bot), "tap UITableItemListItem[2].OnBtn");   // $2K with $1K in the bank
			Assert.Contains(Text("TableItem.CanNotBuy"), game.Screen);
			Assert.Equal(1000, Chips(game));
			game.Run("tap UIOneBtnMessagePop.OnOkBtn", "tap UITableItemSelectPop.OnCloseBtn");

			game.Run("tap UIMenuBoard.OnStandupBtn");
			// Once the guest is standing, the emoticon button turns off, and a tap on it only
			// leaves a not-interactable note in the game's output.
			Assert.True(game.WaitFor(() => !UIHudView.active.uiChatButtonPan.btnEmoticon.interactable), game.Screen);
			game.Run("tap ChatButtonPan/btnEmoticon");
			Assert.Contains("btnEmoticon is not interactable", game.Output.ToString());
			// A spectator who taps a seat gets the CannotGift error from the client straight away.
			game.Run("tap " + SeatName(bot));
			Assert.Contains(Text("Error.CannotGift"), game.Screen);
			game.Run("tap UIOneBtnMessagePop.OnOkBtn", "wait 0.5");
			Assert.False(game.Shows(Text("Error.CannotGift")), game.Screen);
			game.Run("tap Table/Dealer", "tap UITableItemListItem[0].OnBtn");
			Assert.True(game.WaitFor(() => game.Shows(Text("Error.CannotGift"))), game.Screen);   // the server refuses a spectator's item
			Assert.Equal(6000, Chips(game));
		}
	}
}
