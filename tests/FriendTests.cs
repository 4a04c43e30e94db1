// Friends and other players: the friend list and its search, daily tickets, friend requests and
// their answers, unfriending, another player's profile (like, block, inviter), Facebook invites and
// their rewards, a friend's table, and invitations to a table; then the harmless mistakes the code
// checks. The other side is one of the server's own players or a second connection of the
// server's client library.
using System;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Each test builds its own TestGame and disposes it at the end; every read or change of server
/// state in these tests happens under game.Server.Sync.
/// </summary>
public class FriendTests
{
	/// <summary>A Facebook user (with these Facebook friends, "id:name,...") in the lobby; its account on the server.</summary>
	static Server.Account FacebookInLobby(TestGame game, string friends = null)
	{
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		// The same id is the key the account is looked up by below, so the two must match.
		Environment.SetEnvironmentVariable("FB_USER_ID", "555001");
		// Friends are "id:name" pairs joined by commas; null when the caller passes none.
		Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
		game.Start("wait 1", "tap UILoginView.OnFacebookLoginBtn");
		// The lobby asks for the friend list at once and opens its entry popups; the user waits for both.
		Assert.True(game.WaitFor(() => InLobby() && BQSingleton<BQDataManager>.Instance.friendList.ContainsKey("9001")), game.Screen + game.Output);
		game.Run("wait 3");
		// Throws if the login made no account under this key.
		lock (game.Server.Sync) return game.Server.Accounts["555001"];
	}

	/// <summary>
	/// Looks up one of the server's accounts by its Facebook id, such as 9001 for Andi or 9003 for
	/// Citra.
	/// </summary>
	static Server.Account Own(TestGame game, string fbId) { lock (game.Server.Sync) return game.Server.Accounts[fbId]; }

	/// <summary>The nicks of the rows of that kind on the screen, in screen order.</summary>
	static System.Collections.Generic.List<string> Shown<T>(Func<T, string> nick) where T : Component
	{
		// Rows come in the order ActiveObjects gives them, taken as screen order; an object
		// without a T adds nothing.
		return Player.ActiveObjects().SelectMany(g => g.GetComponents<T>()).Select(nick).ToList();
	}

	/// <summary>The nicks of the rows of that kind on the screen, in alphabetical order.</summary>
	static string Rows<T>(Func<T, string> nick) where T : Component { return string.Join(",", Shown(nick).OrderBy(n => n)); }

	/// <summary>The row of that nick, as the shell's Class[n] counts.</summary>
	static int Row<T>(Func<T, string> nick, string name) where T : Component { return Shown(nick).IndexOf(name); }

	static string FriendRows() { return Rows<UIFriendListItem>(r => r.GetNickname()); }

	/// <summary>Waits for these friend rows and lets the list finish.</summary>
	static void Listed(TestGame game, string rows)
	{
		// The rows are compared as one sorted, comma-joined string, so "Andi,Budi" also fails
		// while a third row is still missing.
		Assert.True(game.WaitFor(() => FriendRows() == rows), game.Screen);
		game.Run("wait 0.5");
	}

	/// <summary>
	/// The default is the single friend a new Facebook user has.
	/// </summary>
	static void OpenFriends(TestGame game, string rows = "Andi")
	{
		game.Run("tap UIMainLobbyView.OnFriendBtn");
		Listed(game, rows);
	}

	/// <summary>
	/// A null friendship means the two are not friends.
	/// </summary>
	static bool Friends(TestGame game, Server.Account a, Server.Account b) { lock (game.Server.Sync) return game.Server.FriendshipOf(a, b) != null; }

	/// <summary>A new table of the $5K room type with one bot, where the server seats that player.</summary>
	static Server.Table TableWith(TestGame game, Server.Account player)
	{
		// The table is made and the player seated under one lock, so no other server work sees the
		// table empty.
		lock (game.Server.Sync)
		{
			Server.GameServer s = game.Server;
			// The friend-table test expects this table to show a 5,000 pot in the friend list.
			Server.Table t = s.MakeTable(s.TableRoomTypes.Find(r => r.Id == 101010), "fast", 5, player.Nick + "'s table", 1);
			// SessionOfAccount needs the player to have a session, so only a player who is online
			// can be seated this way.
			s.JoinRoom(s.SessionOfAccount(player), t.Room, false);
			return t;
		}
	}

	static bool Seated(TestGame game, Server.Account me)
	{
		// Both a running game mode and the owner seat carrying the user's own nick are needed;
		// either alone comes too early.
		return game.WaitFor(() => BQGameMode.active != null && game.Shows("OwnerSeat/nick_txt: \"" + me.Nick + "\""));
	}

	/// <summary>
	/// True when any taken seat of that table belongs to that account.
	/// </summary>
	static bool AtTable(TestGame game, Server.Table t, Server.Account a) { lock (game.Server.Sync) return t.Taken.Any(x => x.Account == a); }

	/// <summary>Another player: a Facebook account of its own, logged in to the game zone on a second connection.</summary>
	sealed class OtherPlayer : IDisposable
	{
		public readonly Server.Account Account;
		readonly SmartFox sfs = new SmartFox();

		/// <summary>
		/// The account is created before the connection logs in, so the login with that Facebook id
		/// finds it.
		/// </summary>
		public OtherPlayer(TestGame game, string fbId, string nick)
		{
			lock (game.Server.Sync)
			{
				Account = game.Server.NewAccount("facebook", fbId, nick);
				Account.FbId = fbId;
			}
			bool loggedIn = false;
			// The login goes out only once the connection is up, to the BQServer zone, with no
			// password.
			sfs.AddEventListener(SFSEvent.CONNECTION, e => sfs.Send(new LoginRequest(fbId, null, "BQServer", new SFSObject())));
			sfs.AddEventListener(SFSEvent.LOGIN, e => loggedIn = true);
			sfs.Connect(new ConfigData { Host = "127.0.0.1", Port = game.Server.Port });
			// The client library fires its listeners only from ProcessEvents, so the wait
			// condition pumps it on every check; without that, loggedIn never turns true.
			Assert.True(game.WaitFor(() => { sfs.ProcessEvents(); return loggedIn; }));
		}

		/// <summary>
		/// One extension command carrying a single string parameter; the tests use it for
		/// request_friend and invite_room.
		/// </summary>
		public void Send(string cmd, string key, string value)
		{
			var p = new SFSObject();
			p.PutUtfString(key, value);
			sfs.Send(new ExtensionRequest(cmd, p));
		}

		/// <summary>
		/// Leaving the using block closes the second connection, so the other player is no longer
		/// logged in after it.
		/// </summary>
		public void Dispose() { sfs.Disconnect(); }
	}

	[Fact]
	public void FriendsAreCountedFilteredAndSearched()
	{
		using (var game = new TestGame())
		{
			// Budi and Dewi are two more of the server's players, keyed by their Facebook ids.
			Server.Account me = FacebookInLobby(game), budi = Own(game, "9002"), dewi = Own(game, "9004");
			lock (game.Server.Sync)
			{
				// Pending requests are cleared, so only the friendships added here decide the
				// list.
				game.Server.FriendRequests.Clear();
				game.Server.Friendships.Add(new Server.Friendship { Uuid = "fs-budi", A = me, B = budi });
				// Dewi's friendship has the user on its B side, so the list must count a
				// friendship from either side.
				game.Server.Friendships.Add(new Server.Friendship { Uuid = "fs-dewi", A = dewi, B = me });
				// A last login 40 days ago keeps Dewi out of the Active filter.
				dewi.LastLogin = DateTime.UtcNow.AddDays(-40);
			}
			OpenFriends(game, "Andi,Budi,Dewi");
			// Andi alone is online, Budi alone is active, and Dewi is neither, as the filters
			// below list: 1 online, 1 active, 3 of 200 in all.
			Assert.Contains("txtOnlineCount: \"Online (1)\"", game.Screen);
			Assert.Contains("txtActiveCount: \"Active (1)\"", game.Screen);   // as the Active filter lists
			Assert.Contains("txtAllCount: \"All (3/200)\"", game.Screen);

			game.Run("tap FriendList/Filters/tglOnline");
			Listed(game, "Andi");
			game.Run("tap FriendList/Filters/tglActive");
			Listed(game, "Budi");
			game.Run("tap FriendList/Filters/tglOnline", "tap FriendList/Filters/tglActive");   // while Online's rows are made
			Listed(game, "Budi");
			game.Run("tap FriendList/Filters/tglAll");
			Listed(game, "Andi,Budi,Dewi");

			// The two letters "De" match only Dewi, so the result message counts 1.
			game.Run("type UIFriendList.ifSearch De", "tap UIFriendList.OnSearchBtn");
			Assert.Contains("MessagePop(Clone)/txtMessage: \"" + Text("FriendsPop.Search.Result", 1) + "\"", game.Screen);
			Assert.Equal("Dewi", FriendRows());
		}
	}

	[Fact]
	public void TicketToAFriendArrivesInItsBoxAndTurnsTheButtonOff()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001");
			OpenFriends(game);
			game.Run("tap UIFriendListItem.OnTicketBtn");
			Assert.True(game.WaitFor(() => game.Shows(string.Format(Text("FriendsPop.SendTicketSuccess"), 9, BQUtil.ConvertGoldstring(1000)))), game.Screen);
			// Exactly one ticket from the user lands in Andi's mailbox.
			lock (game.Server.Sync) Assert.Contains(game.Server.MailboxOf(andi), m => m.ContentType == "ticket" && m.Count == 1 && m.SenderId == me.Id);
			Assert.False(UnityEngine.Object.FindObjectOfType<UIFriendListItem>().btnSendTicket.interactable);

			// The next list says so too.
			game.Run("tap UIFriendsPop.OnCloseBtn", "tap UIMainLobbyView.OnFriendBtn");
			// The client's friend list is keyed by the account's Name, not its nick.
			Assert.True(game.WaitFor(() => BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(andi.Name)), game.Screen);
			Assert.False(BQSingleton<BQDataManager>.Instance.friendList[andi.Name].is_sendable_ticket);
		}
	}

	[Fact]
	public void FriendRequestsGoOutFromTheRecommendListAndAProfile()
	{
		using (var game = new TestGame())
		{
			// Budi and Citra are server players; Bea gets her account from the second connection
			// below.
			Server.Account me = FacebookInLobby(game, "9002:Budi,9003:Citra,666001:Bea"), citra = Own(game, "9003");
			using (var bea = new OtherPlayer(game, "666001", "Bea"))
			{
				OpenFriends(game);
				game.Run("tap FriendsPop/Tabs/tglRecommend", "tap FriendRecommendList/Tabs/tglFacebook");
				// Checked again later, because the list changes after a request is answered.
				Func<bool> listed = () => Rows<UIFriendRecommendListItem>(r => r.GetNickname()) == "Bea,Budi,Citra";
				Assert.True(game.WaitFor(listed), game.Screen);

				// Budi has asked the user already.
				game.Run("tap UIFriendRecommendListItem[" + Row<UIFriendRecommendListItem>(r => r.GetNickname(), "Budi") + "].OnRequestBtn");
				Assert.True(game.WaitFor(() => game.Shows("Already requested, please go to Friend Request.")), game.Screen);
				game.Run("tap UIOneBtnMessagePop.OnOkBtn");

				// The server's own players accept a moment later.
				game.Run("tap UIFriendRecommendListItem[" + Row<UIFriendRecommendListItem>(r => r.GetNickname(), "Citra") + "].OnRequestBtn");
				// No tap on Citra's side is needed: the server's own player accepts, and the
				// friendship shows on the server.
				Assert.True(game.WaitFor(() => Friends(game, me, citra)), game.Screen);

				// Row indexes are taken only after the list is back to all three, so the tap below
				// hits Bea's row.
				Assert.True(game.WaitFor(listed), game.Screen);
				game.Run("tap UIFriendRecommendListItem[" + Row<UIFriendRecommendListItem>(r => r.GetNickname(), "Bea") + "].OnInfoBtn");
				Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtAddBtn: \"" + Text("OtherPlayerInfoPan.AddFriendButton") + "\"")), game.Screen);
				Assert.Contains("OtherPlayerInfoPan/txtNickname: \"Bea\"", game.Screen);
				game.Run("tap UIOtherPlayerInfoPan.OnAddBtn", "wait 1");
				// The request is kept on the server as from the user to Bea, unanswered, since
				// Bea's connection does not answer.
				lock (game.Server.Sync) Assert.Contains(game.Server.FriendRequests, r => r.From == me && r.To == bea.Account);
				Assert.False(UIOtherUserInfoPop.active.gameObject.activeSelf);
			}
		}
	}

	[Fact]
	public void RecommendTabsKeepTheirOwnRows()
	{
		using (var game = new TestGame())
		{
			// A second page of Facebook friends: the first shows 100.
			Server.Account me = FacebookInLobby(game, string.Join(",", Enumerable.Range(1, 101).Select(i => (700100 + i) + ":Fb" + i)));
			// Citra in the recently played list is what the Recently tab shows.
			lock (game.Server.Sync) me.RecentPlayed.Add(Own(game, "9003"));
			OpenFriends(game);
			Func<string> rows = () => Rows<UIFriendRecommendListItem>(r => r.GetNickname());
			game.Run("tap FriendsPop/Tabs/tglRecommend");
			Assert.True(game.WaitFor(() => rows() == "Citra" && UIFriendsPop.active.uiFriendRecommendList.tglFacebook.interactable), game.Screen);
			game.Run("tap FriendRecommendList/Tabs/tglFacebook");
			// The count shows the first page of 100, not the 101 friends there are.
			Assert.True(game.WaitFor(() => game.Shows("txtFacebookCount: \"Facebook (100)\"")), game.Screen);

			game.Run("tap FriendRecommendList/Tabs/tglRecently");
			Assert.True(game.WaitFor(() => rows() == "Citra" && UIFriendsPop.active.uiFriendRecommendList.tglFacebook.interactable), game.Screen);
			// A scrollbar value of 0 is the bottom, where the Facebook tab would load its next
			// page; the Recently tab keeps Citra alone.
			game.Run("tap UIFriendRecommendList.OnRecommendListScrollbarValueChanged 0", "wait 0.5");   // the bottom of the list
			Assert.Equal("Citra", rows());
		}
	}

	[Fact]
	public void FriendRequestsAreAcceptedFromTheAlarmAndTheListOrRejected()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), budi = Own(game, "9002"), citra = Own(game, "9003");
			// A request from Citra waits on the server before Bea's arrives.
			lock (game.Server.Sync) game.Server.FriendRequests.Add(new Server.FriendRequest { Uuid = "rq-citra", From = citra, To = me });
			using (var bea = new OtherPlayer(game, "666001", "Bea"))
			{
				// Sent from Bea's own connection, addressed by the user's account Name.
				bea.Send("request_friend", "request_friend_target", me.Name);
				Assert.True(game.WaitFor(() => game.Shows("AlarmPop/txtComment: \"" + Text("AlarmPop.FriendComment", "Bea") + "\"")), game.Screen);
				Assert.True(game.WaitFor(() => game.Shows("btnFriend/NoticeBadge")), game.Screen);   // until all are answered
				game.Run("tap UIAlarmPop.OnAcceptBtn");
				// Accepting from the alarm puts Bea in the client's friend list and makes the pair
				// friends on the server.
				Assert.True(game.WaitFor(() => BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(bea.Account.Name)), game.Screen);
				Assert.True(Friends(game, me, bea.Account));
			}

			// Bea has logged off by now, and still lists as a friend next to Andi.
			OpenFriends(game, "Andi,Bea");
			game.Run("tap FriendsPop/Tabs/tglRequested");
			Func<string> requests = () => Rows<UIFriendRequestedListItem>(r => r.txtNickname.text);
			// Budi's request and Citra's seeded one are both still open; Bea's was answered from
			// the alarm.
			Assert.True(game.WaitFor(() => requests() == "Budi,Citra"), game.Screen);
			game.Run("tap UIFriendRequestedListItem[" + Row<UIFriendRequestedListItem>(r => r.txtNickname.text, "Budi") + "].OnAcceptBtn");
			Assert.True(game.WaitFor(() => requests() == "Citra"), game.Screen);
			// Only Citra's row is left, so the tap without an index hits it.
			game.Run("tap UIFriendRequestedListItem.OnRejectBtn");
			Assert.True(game.WaitFor(() => requests() == ""), game.Screen);
			Assert.True(game.WaitFor(() => !game.Shows("btnFriend/NoticeBadge")), game.Screen);
			Assert.True(Friends(game, me, budi));
			Assert.False(Friends(game, me, citra));
			// Accepting and rejecting both remove the request from the server.
			lock (game.Server.Sync) Assert.DoesNotContain(game.Server.FriendRequests, r => r.To == me);
		}
	}

	[Fact]
	public void UnfriendingFromTheProfileAsksFirst()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001");
			OpenFriends(game);
			game.Run("tap UIFriendListItem.OnInfoBtn");
			// For a friend the add button reads Unfriend.
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtAddBtn: \"" + Text("OtherPlayerInfoPan.UnfriendButton") + "\"")), game.Screen);
			game.Run("tap UIOtherPlayerInfoPan.OnAddBtn");
			Assert.Contains(Text("OtherPlayerInfoPan.ConfirmUnfriend", "Andi"), game.Screen);
			// The confirmation is up, and the server still holds the friendship until it is
			// confirmed.
			Assert.True(Friends(game, me, andi));

			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtAddBtn: \"" + Text("OtherPlayerInfoPan.AddFriendButton") + "\"")), game.Screen);
			Assert.False(Friends(game, me, andi));
			// Andi was the only friend, so the count drops to 0 of 200.
			Assert.True(game.WaitFor(() => game.Shows("txtAllCount: \"All (0/200)\"")), game.Screen);
		}
	}

	[Fact]
	public void AnotherPlayersProfileIsLikedBlockedAndNamedAsInviter()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001");
			OpenFriends(game);
			game.Run("tap UIFriendListItem.OnInfoBtn");
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtLikesCount: \"3\"")), game.Screen);
			Assert.Contains("OtherPlayerInfoPan/txtNickname: \"Andi\"", game.Screen);

			game.Run("tap UIOtherPlayerInfoPan.OnLikeBtn");
			// A like raises Andi's likes from 3 to 4 and turns the like button off.
			Assert.True(game.WaitFor(() => game.Shows("OtherPlayerInfoPan/txtLikesCount: \"4\"")), game.Screen);
			Assert.False(UIOtherUserInfoPop.active.uiOtherPlayerInfoPan.btnLike.interactable);

			// The block button toggles: the first tap blocks and relabels it Unblock, the second
			// unblocks.
			game.Run("tap UIOtherPlayerInfoPan.OnBlockBtn");
			Assert.True(game.WaitFor(() => game.Shows("txtBlockBtn: \"" + Text("OtherPlayerInfoPan.UnblockButton") + "\"")), game.Screen);
			lock (game.Server.Sync) Assert.True(game.Server.IsBlocked(me, andi));
			game.Run("tap UIOtherPlayerInfoPan.OnBlockBtn");
			Assert.True(game.WaitFor(() => game.Shows("txtBlockBtn: \"" + Text("OtherPlayerInfoPan.BlockButton") + "\"")), game.Screen);
			lock (game.Server.Sync) Assert.False(game.Server.IsBlocked(me, andi));

			game.Run("tap UIOtherUserInfoPop.OnReferralBtn");
			Assert.Contains(Text("Referral.Confirm.Message", "Andi"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => game.Shows(Text("Referral.Button.Success", "Andi"))), game.Screen);
			Assert.False(UIOtherUserInfoPop.active.btnReferral.gameObject.activeSelf);
			// After confirming, the server names Andi as the user's inviter and the referral
			// button is hidden.
			lock (game.Server.Sync) Assert.Same(andi, me.Inviter);
		}
	}

	[Fact]
	public void InvitedFacebookFriendsAreCountedAndUnlockTheirReward()
	{
		using (var game = new TestGame())
		{
			// Two Facebook friends with no account on the server, so they show in the Invite tab,
			// both checked at first.
			Server.Account me = FacebookInLobby(game, "700001:Ziggy,700002:Yola");
			OpenFriends(game);
			game.Run("tap FriendsPop/Tabs/tglInvite");
			Func<string> invitees = () => Rows<UIFriendInviteListItem>(r => r.GetName() + (r.tglCheck.isOn ? "+" : "-"));
			// The number of reward rows, from the client's invite reward table.
			int rewards = BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count;
			Func<UIFriendRewardListItem> first = () => UnityEngine.Object.FindObjectsOfType<UIFriendRewardListItem>().FirstOrDefault(r => r.txtInviteCount.text == "1");
			Assert.True(game.WaitFor(() => invitees() == "Yola+,Ziggy+" && first() != null), game.Screen);
			// The one-invite reward cannot be taken while nobody has been invited.
			Assert.False(first().btnReceive.interactable);

			// With every friend checked, Select All unchecks them all, relabels itself Select All
			// and turns the invite button off.
			game.Run("tap UIFriendInviteList.OnSelectAllBtn", "wait 0.2");
			Assert.Equal("Yola-,Ziggy-", invitees());
			Assert.Contains("txtSelectAllBtn: \"" + Text("FriendsPop.SelectAll") + "\"", game.Screen);
			Assert.False(UIFriendsPop.active.uiFriendInviteList.btnInvite.interactable);
			game.Run("tap UIFriendInviteList.OnSelectAllBtn", "tap UIFriendInviteList.OnInviteBtn");
			// Inviting both brings the total to 2, which makes the one-invite reward claimable.
			Assert.True(game.WaitFor(() => game.Shows("txtTotalInviteCount: \"2\"") && first() != null && first().btnReceive.interactable), game.Screen);
			lock (game.Server.Sync) Assert.Equal(2, me.InviteTotal);

			// The tap takes the last reward row on screen, which the next check expects to be the
			// one-invite row.
			game.Run("wait 0.5", "tap UIFriendRewardListItem[" + (rewards - 1) + "].OnReceiveBtn");
			Assert.True(game.WaitFor(() => first() != null && first().goReceived.activeSelf), game.Screen);
			// The reward arrives as a chip mail in the user's box.
			lock (game.Server.Sync) Assert.Contains(game.Server.MailboxOf(me), m => m.ContentType == "chip" && m.Title == "Mail.Title.InviteReward");
		}
	}

	[Fact]
	public void FriendsTableIsJoinedFromTheFriendList()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001"), citra = Own(game, "9003");
			Server.Table t = TableWith(game, andi);
			// Citra is made a friend too, so the list shows a table with a pot and a room with
			// none.
			lock (game.Server.Sync)   // Citra sits in a game room that has no buy-in
			{
				game.Server.Friendships.Add(new Server.Friendship { Uuid = "fs-citra", A = me, B = citra });
				game.Server.JoinRoom(game.Server.SessionOfAccount(citra), game.Server.CreateRoom("Citra's room", new Sfs2X.Entities.Variables.RoomVariable[0]), false);
			}
			game.Run("tap UIMainLobbyView.OnFriendBtn");
			// Andi's table shows a 5,000 pot and Citra's room a pot of 0.
			Assert.True(game.WaitFor(() => game.Shows("FriendListItem(Clone)/txtRoomPot: \"" + BQUtil.ConvertGoldstring(5000) + " Room\"")
				&& game.Shows("FriendListItem(Clone)/txtRoomPot: \"" + BQUtil.ConvertGoldstring(0) + " Room\"")), game.Screen);
			// Play Now on Andi's row seats the user at Andi's table, where Andi already sits.
			game.Run("tap UIFriendListItem[" + Row<UIFriendListItem>(r => r.GetNickname(), "Andi") + "].OnPlayNowBtn");
			Assert.True(Seated(game, me), game.Screen);
			Assert.True(game.WaitFor(() => game.Shows("nick_txt: \"Andi\"")), game.Screen);
			Assert.True(AtTable(game, t, me));
		}
	}

	[Fact]
	public void PlayersAreInvitedToMyTableAndTheirProfileOpensFromTheirSeat()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001");
			game.Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(Seated(game, me), game.Screen);
			// The invite list opens on the lobby tab, where Citra shows first.
			game.Run("tap BQNetPlayer_Classic.OnInviteFriend");
			Assert.True(game.WaitFor(() => game.Shows("LobbyField/Contents/InvitePlayerListItem(Clone)/txtName: \"Citra\"")), game.Screen);
			game.Run("tap InvitePlayerPan/Tabs/tglFriends");
			// The Friends tab lists only Andi, the user's one friend.
			Assert.True(game.WaitFor(() => Rows<UIInvitePlayerListItem>(r => r.txtName.text) == "Andi"), game.Screen);
			game.Run("tap UIInvitePlayerListItem.OnBtn");
			Assert.Contains("MessagePop(Clone)/txtMessage: \"" + Text("HudView.InviteMsg", "Andi") + "\"", game.Screen);
			Assert.True(UnityEngine.Object.FindObjectOfType<UIInvitePlayerListItem>().goSent.activeSelf);

			Server.Table t;
			lock (game.Server.Sync) t = game.Server.TableOf(game.Server.OnlineSessionOf(me));
			// Andi joins the user's table without any tap on its side.
			Assert.True(game.WaitFor(() => AtTable(game, t, andi) && game.Shows("nick_txt: \"Andi\"")), game.Screen);
			// Seats in screen order, so the index names Andi's seat for the tap.
			var seats = Player.ActiveObjects().SelectMany(g => g.GetComponents<BQNetPlayer_Classic>()).ToList();
			game.Run("tap BQNetPlayer_Classic[" + seats.FindIndex(s => s.nick_txt.text == "Andi") + "].OnProfileBtn");
			Assert.True(game.WaitFor(() => game.Shows("OtherUserInfoPop/PlayRecordPan/txtTotalHandsPlayed")), game.Screen);
			// A profile opened from a seat starts on the play record tab; the player info tab
			// shows only after switching.
			Assert.True(UIOtherUserInfoPop.active.tglPlayRecord.isOn);
			Assert.DoesNotContain("OtherPlayerInfoPan", game.Screen);
			game.Run("tap OtherUserInfoPop/rtToggleLower/tglPlayerInfo");
			Assert.Contains("OtherPlayerInfoPan/txtNickname: \"Andi\"", game.Screen);
			Assert.DoesNotContain("OtherUserInfoPop/PlayRecordPan", game.Screen);
		}
	}

	[Fact]
	public void InvitationFromAnotherPlayerIsRefusedOrAccepted()
	{
		using (var game = new TestGame())
		{
			Server.Account me = FacebookInLobby(game);
			using (var bea = new OtherPlayer(game, "666001", "Bea"))
			{
				Server.Table t = TableWith(game, bea.Account);
				// The popup counts only while its accept button is on, so the second wait needs a
				// fresh invitation rather than the refused one.
				Func<bool> invited = () => game.Shows("InviteRoomPop/txtTitle: \"" + Text("InviteRoomPop.Title", "Bea") + "\"") && UIInviteRoomPop.active.btnAccept.interactable;
				bea.Send("invite_room", "target_account", me.Name);
				Assert.True(game.WaitFor(invited), game.Screen);
				// The room info begins with the id of Bea's table.
				Assert.Contains("InviteRoomPop/txtRoomInfo: \"#" + t.Room.Id + " / ", game.Screen);
				game.Run("tap UIInviteRoomPop.OnRefuseBtn");
				Assert.False(UIInviteRoomPop.active.btnAccept.interactable);
				game.Run("wait 1");
				// Refusing leaves the user in the lobby.
				Assert.True(InLobby());

				bea.Send("invite_room", "target_account", me.Name);
				Assert.True(game.WaitFor(invited), game.Screen);
				game.Run("tap UIInviteRoomPop.OnAcceptBtn");
				Assert.True(Seated(game, me), game.Screen);
				Assert.True(AtTable(game, t, me));
			}
		}
	}

	[Fact]
	public void ShortSearchWordAndNoTicketLeftAreToldWithoutAsking()
	{
		using (var game = new TestGame())
		{
			// Zero tickets a day, so the first send is turned away.
			game.Server.MaxDailyTicketSend = 0;
			Server.Account me = FacebookInLobby(game), andi = Own(game, "9001");
			OpenFriends(game);
			// A single letter is under the 2-letter minimum the warning names; no search runs and
			// the list stays as it was.
			game.Run("type UIFriendList.ifSearch A", "tap UIFriendList.OnSearchBtn");
			Assert.Contains("OneBtnMessagePop(Clone)/txtMessage: \"" + Text("FriendsPop.Search.Warning", 2) + "\"", game.Screen);
			Assert.Equal("Andi", FriendRows());

			game.Run("tap UIOneBtnMessagePop.OnOkBtn", "tap UIFriendListItem.OnTicketBtn", "wait 1");
			Assert.Contains("OneBtnMessagePop(Clone)/txtMessage: \"" + Text("Error.TicketSendFail2") + "\"", game.Screen);
			// The refused send leaves no ticket from the user in Andi's box.
			lock (game.Server.Sync) Assert.DoesNotContain(game.Server.MailboxOf(andi), m => m.ContentType == "ticket" && m.SenderId == me.Id);
		}
	}

	[Fact]
	public void GuestOpensFriendsWithoutAList()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby().Run("tap UIMainLobbyView.OnFriendBtn", "wait 1");
			Assert.True(UIFriendsPop.active.isActiveAndEnabled);
			// A guest has no friends: 0 of 200, no rows, and the no-friends text shown.
			Assert.Contains("txtAllCount: \"All (0/200)\"", game.Screen);
			Assert.Equal("", FriendRows());
			Assert.True(UIFriendsPop.active.uiFriendList.txtNoFriends.gameObject.activeSelf);
		}
	}
}
