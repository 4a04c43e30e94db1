// The mailbox and missions: listing, reading, deleting and answering mail, writing to a friend,
// claiming gifts and mission rewards; then the checks that turn a tap away.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class MailTests
{
	/// <summary>
	/// Returns the game so a test can use it as the subject of its using block.
	/// </summary>
	static TestGame FacebookInLobby(TestGame game, string fbId)
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		game.FacebookInLobby(fbId).Run("wait 3");   // the entry popups open first
		return game;
	}

	/// <summary>A guest in the lobby with a message from the server's player Andi in its box, which it then opens.</summary>
	static Server.Account GuestWithMailFromAndi(TestGame game)
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		game.GuestInLobby();
		Server.Account andi;
		lock (game.Server.Sync)
		{
			andi = game.Server.Accounts["9001"];
			// Added under the lock, after the guest is in the lobby and before the box opens.
			game.Server.AddMessage(game.Account, andi, "Hi", "Shall we play?");
		}
		game.Run("tap UIMainLobbyView.OnBoxBtn");
		// Andi's row shows once the nick, in its closing bold and color tags, is followed by the
		// sent-you-a-message text.
		Assert.True(game.WaitFor(() => game.Shows("Andi</b></color> " + Text("BoxMessageListItem.SentYouMessage"))), game.Screen);
		return andi;
	}

	/// <summary>The screen's lines that contain the text, top to bottom.</summary>
	static List<string> Lines(TestGame game, string part)
	{
		// Screen lines in order, so index 0 is the topmost row.
		return game.Screen.Split('\n').Where(l => l.Contains(part)).ToList();
	}

	[Fact]
	public void TheBoxListsMessagesAndGiftsNewestFirst()
	{
		using (var game = new TestGame())
		{
			GuestWithMailFromAndi(game);
			// Two message rows: Andi's and the welcome.
			Assert.True(game.WaitFor(() => Lines(game, "BoxMessageListItem(Clone)/txtContents").Count == 2), game.Screen);
			var rows = Lines(game, "BoxMessageListItem(Clone)/txtContents");
			// Newest first: Andi's Hi, added after login, sits above the welcome.
			Assert.Contains("\"Hi\"", rows[0]);
			Assert.EndsWith("\"" + Text("Mail.Title.Welcome") + "\"", rows[1].TrimEnd());
			Assert.Contains("BoxMessageListItem(Clone)/txtSendAgo: \"" + Text("BoxListItem.1MinuteAgo") + "\"", game.Screen);

			game.Run("tap Tabs/tglGift");
			Assert.True(game.WaitFor(() => Lines(game, "BoxGiftListItem(Clone)/txtAmount").Count == 2), game.Screen);
			var amounts = Lines(game, "BoxGiftListItem(Clone)/txtAmount");
			// The gifts, newest first: 3 tickets, then $50K in chips.
			Assert.EndsWith("\"3\"", amounts[0].TrimEnd());
			Assert.EndsWith("\"$50K\"", amounts[1].TrimEnd());
			// On the gift tab no message row stays on screen.
			Assert.False(game.Shows("BoxMessageListItem(Clone)"));
		}
	}

	[Fact]
	public void ReadingTheWelcomeShowsItFilledInAndMarksItRead()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			game.Run("tap UIMainLobbyView.OnBoxBtn");
			Assert.True(game.WaitFor(() => game.Shows("btnRead_NotYet/Text: \"New\"")), game.Screen);
			game.Run("tap btnRead_NotYet");
			// Opening the welcome relabels its button from New to Read.
			Assert.True(game.WaitFor(() => game.Shows("btnRead_Done/Text: \"Read\"")), game.Screen);
			Assert.Contains("BoxMessagePop/txtTitle: \"" + Text("Mail.Title.Welcome") + "\"", game.Screen);
			// The welcome body is filled with 50,000 and offers no reply.
			Assert.Contains("BoxMessagePop/txtBody: \"" + string.Format(Text("Mail.Body.Welcome"), "50,000") + "\"", game.Screen);
			Assert.False(UIBoxMessagePop.active.btnReply.gameObject.activeSelf);
			// The server marks the guest's single message as read.
			lock (game.Server.Sync) Assert.True(game.Server.MailboxOf(game.Account).Single(m => !m.IsGift).Read);
		}
	}

	[Fact]
	public void DeletingAMessageTakesItOutOfTheBox()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			game.Run("tap UIMainLobbyView.OnBoxBtn");
			Assert.True(game.WaitFor(() => game.Shows("BoxMessageListItem(Clone)")), game.Screen);
			game.Run("tap UIBoxMessageListItem.OnDeleteBtn");
			Assert.True(game.WaitFor(() => !game.Shows("BoxMessageListItem(Clone)")), game.Screen);
			Assert.True(game.WaitFor(() => UIBoxPop.active.uiMessageList.txtNoMessage.isActiveAndEnabled), game.Screen);
			// Deleting removes the message from the server too, leaving no non-gift mail.
			lock (game.Server.Sync) Assert.DoesNotContain(game.Server.MailboxOf(game.Account), m => !m.IsGift);
		}
	}

	[Fact]
	public void AReplyReachesTheSendersBox()
	{
		using (var game = new TestGame())
		{
			Server.Account andi = GuestWithMailFromAndi(game);
			game.Run("tap UIBoxMessageListItem.OnReadBtn");
			Assert.True(game.WaitFor(() => game.Shows("BoxMessagePop/txtBody: \"Shall we play?\"")), game.Screen);
			game.Run("tap UIBoxMessagePop.OnReplyBtn");
			// Reply fills in the sender of the mail being read.
			Assert.Contains("SendMessagePop(Clone)/txtReceiver: \"Andi\"", game.Screen);
			game.Run("type UISendMessagePop.ifBody Sure, see you at the table", "tap UISendMessagePop.OnSendBtn");
			Server.Account me = game.Account;
			// A reply's title is the original title with "[Re]" before it; on failure the output
			// is shown instead of the screen.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return game.Server.MailboxOf(andi).Any(m => m.SenderId == me.Id && m.Title == "[Re]Hi" && m.Body == "Sure, see you at the table"); }), game.Output.ToString());
			Assert.True(game.WaitFor(() => !game.Shows("SendMessagePop(Clone)")), game.Screen);
		}
	}

	[Fact]
	public void WritingToAFriendReachesItsBox()
	{
		// A Facebook id of its own, so this user's friend list and mail start fresh.
		using (var game = FacebookInLobby(new TestGame(), "777101"))
		{
			game.Run("tap UIMainLobbyView.OnFriendBtn");
			Assert.True(game.WaitFor(() => game.Shows("FriendListItem(Clone)/txtNickname: \"Andi\"")), game.Screen);
			game.Run("tap UIFriendListItem.OnInfoBtn");
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtNickname: \"Andi\"")), game.Screen + game.Output);
			// The title and body are typed into the popup the write button opens.
			game.Run("tap UIOtherPlayerInfoPan.OnWriteBtn", "type UISendMessagePop.ifTitle Rematch", "type UISendMessagePop.ifBody Tonight?", "tap UISendMessagePop.OnSendBtn");
			Server.Account me = game.Account;
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return game.Server.MailboxOf(game.Server.Accounts["9001"]).Any(m => m.SenderId == me.Id && m.Title == "Rematch" && m.Body == "Tonight?"); }), game.Output.ToString());
		}
	}

	[Fact]
	public void ClaimingGiftsRaisesTheCounters()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			Server.Account a = game.Account;
			long chips;
			int tickets;
			// Counters are read before any claim, so the checks below can add to them.
			lock (game.Server.Sync) { chips = a.Chip; tickets = a.Ticket; }
			game.Run("tap UIMainLobbyView.OnBoxBtn", "wait 1", "tap Tabs/tglGift");
			Assert.True(game.WaitFor(() => Lines(game, "BoxGiftListItem(Clone)/txtAmount").Count == 2), game.Screen);
			// The gift tab's badge counts the 2 unclaimed gifts.
			Assert.True(game.WaitFor(() => game.Shows("tglGift/NoticeBadge/txtAmount: \"2\"")), game.Screen);

			game.Run("tap UIBoxGiftListItem.OnGetBtn");
			// The single claim takes the 3 tickets, leaving the chip gift.
			Assert.True(game.WaitFor(() => game.Shows("TicketInfo/txtTicket: \"" + (tickets + 3) + "\"")), game.Screen);
			Assert.True(game.WaitFor(() => Lines(game, "BoxGiftListItem(Clone)/txtAmount").Count == 1), game.Screen);

			game.Run("tap UIBoxGiftList.OnGetAllBtn");
			Assert.True(game.WaitFor(() => game.Shows("OneBtnMessagePop(Clone)/txtMessage: \"" + Text("BoxGiftList.AllGiftReceived") + "\"")), game.Screen);
			// Get All takes the chip gift, raising chips by 50,000.
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + (chips + 50000).ToString("#,##0") + "\"")), game.Screen);
			Assert.True(game.WaitFor(() => UIBoxPop.active.uiGiftList.txtNoGift.isActiveAndEnabled), game.Screen);
			lock (game.Server.Sync) Assert.DoesNotContain(game.Server.MailboxOf(a), m => m.IsGift);
			Assert.True(game.WaitFor(() => !game.Shows("tglGift/NoticeBadge")), game.Screen);

			// With the welcome read the box's badge goes, and it comes back when a gift arrives.
			game.Run("tap Tabs/tglMessage", "wait 1", "tap btnRead_NotYet");
			Assert.True(game.WaitFor(() => !game.Shows("btnBox/NoticeBadge")), game.Screen);
			// Later with a delay of 0 hands the gift to the server to add, rather than adding it
			// from the test thread.
			game.Server.Later(0, () => game.Server.AddGift(a, null, "chip", 1000));
			Assert.True(game.WaitFor(() => game.Shows("btnBox/NoticeBadge")), game.Screen);
		}
	}

	[Fact]
	public void ADoneMissionPaysThenMovesOnOrShowsComplete()
	{
		using (var game = FacebookInLobby(new TestGame(), "777102"))
		{
			Server.Account a = game.Account;
			long chips;
			// Five hands played complete the Beginner mission.
			lock (game.Server.Sync) { chips = a.Chip; game.Server.CountMission(a, "play_hand", 5); }
			Assert.True(game.WaitFor(() => game.Shows("AlarmPop/txtComment: \"" + string.Format(Text("AlarmPop.MissionComment"), "Beginner") + "\"")), game.Screen);
			game.Run("tap UIAlarmPop.OnGoBtn");
			Assert.True(game.WaitFor(() => game.Shows("MissionPlayList/goMissionList/MissionListItem(Clone)/goReward/btnClaim/Text: \"Claim\"")), game.Screen);
			Assert.Contains("Tabs/tglPlay: (on)", game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("btnMission/NoticeBadge")), game.Screen);   // until the claim
			game.Run("tap goReward/btnClaim");
			// After the claim the list moves to the next step at 0 of 20 and chips rise by 10,000.
			Assert.True(game.WaitFor(() => game.Shows("MissionListItem(Clone)/txtProgress: \"0/20\"")), game.Screen);
			Assert.True(game.WaitFor(() => !game.Shows("btnMission/NoticeBadge")), game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + (chips + 10000).ToString("#,##0") + "\"")), game.Screen);

			// A single spin completes a mission on the Others tab.
			lock (game.Server.Sync) game.Server.CountMission(a, "spin_wheel", 1);
			Assert.True(game.WaitFor(() => game.Shows("AlarmPop/txtTitle: \"Lucky Spin\"")), game.Screen);
			game.Run("tap UIAlarmPop.OnGoBtn");
			Assert.True(game.WaitFor(() => game.Shows("MissionOthersList/goMissionList/MissionListItem(Clone)/goReward/btnClaim/Text: \"Claim\"")), game.Screen);
			game.Run("tap goReward/btnClaim");
			Assert.True(game.WaitFor(() => game.Shows("MissionOthersList/goMissionList/MissionListItem(Clone)/goCompleted/Text: \"Completed\"")), game.Screen);
			// Closing and reopening shows the Completed state is kept on the server.
			game.Run("tap UIMissionPop.OnCloseBtn", "wait 1", "tap btnMission", "wait 1", "tap MissionPop/Tabs/tglOthers");
			Assert.True(game.WaitFor(() => game.Shows("MissionOthersList/goMissionList/MissionListItem(Clone)/goCompleted/Text: \"Completed\"")), game.Screen);
			Assert.False(game.Shows("btnClaim"), game.Screen);   // hidden with the reward
			lock (game.Server.Sync) Assert.True(game.Server.MissionsOf(a).Single(m => m.Ind == 31).Rewarded);
		}
	}

	[Fact]
	public void GetAllWithNoGiftsSendsNothing()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			// With no gift left, Get All has nothing to send.
			lock (game.Server.Sync) game.Server.MailboxOf(game.Account).RemoveAll(m => m.IsGift);
			game.Run("tap UIMainLobbyView.OnBoxBtn", "wait 1", "tap Tabs/tglGift", "wait 1", "tap UIBoxGiftList.OnGetAllBtn", "wait 1");
			// The button stays on and no message pops up.
			Assert.True(UIBoxPop.active.uiGiftList.btnGetAll.interactable);
			Assert.False(game.Shows("OneBtnMessagePop(Clone)"));
		}
	}

	[Fact]
	public void AGuestIsAskedToUseFacebookForMissionsAndWriting()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			// A guest's mission button opens the Facebook alert instead of the mission popup.
			game.Run("wait 3", "tap UIMainLobbyView.OnMissionBtn");
			Assert.True(game.WaitFor(() => UIFacebookAlertPop.active.isActiveAndEnabled), game.Screen + game.Output);
			Assert.False(UIMissionPop.active.isActiveAndEnabled);

			// Another player's profile, from the tournament ranking.
			game.Run("tap UIFacebookAlertPop.OnCloseBtn", "tap UIMainLobbyView.OnTournamentBtn", "wait 1", "tap UITournamentPop.OnRankRewardBtn");
			string nick;
			// The nick of the first ranked player in the first league's season.
			lock (game.Server.Sync) nick = game.Server.Leagues[0].Season[0].Account.Nick;
			Assert.True(game.WaitFor(() => game.Shows("TnmtRankListItem(Clone)/txtNickname: \"" + nick + "\"")), game.Screen);
			game.Run("tap UITnmtRankListItem.OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtNickname: \"" + nick + "\"")), game.Screen);
			game.Run("tap UIOtherPlayerInfoPan.OnWriteBtn");
			Assert.Contains("rtFacebookAlert/txtFacebookAlert: \"" + Text("OtherPlayerInfoPan.FBAlert1") + "\"", game.Screen);
			Assert.True(game.WaitFor(() => !game.Shows("rtFacebookAlert")), game.Screen);   // it fades out
			// Writing stays shut to a guest: only the alert shows.
			Assert.False(game.Shows("SendMessagePop(Clone)"));
		}
	}
}
