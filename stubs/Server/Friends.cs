// Stand-in for the game's multiplayer server: friends, requests, likes, blocks, inviters, daily tickets, invite rewards, table invitations and the server's own accounts (its Facebook players and table bots).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Server
{
	public partial class Account
	{
		public bool ServerOwned, IsBot;   // one of the server's own accounts; a table bot
		public bool FriendsSeeded;
		public int LikeCount;
		public readonly HashSet<Account> Liked = new HashSet<Account>();     // accounts this one liked (once each)
		public readonly HashSet<Account> Blocked = new HashSet<Account>();   // accounts this one blocked
		public Account Inviter;
		public readonly Dictionary<Account, DateTime> TicketSent = new Dictionary<Account, DateTime>(); // friend -> UTC day of the last ticket
		public readonly List<Account> RecentPlayed = new List<Account>();   // tablemates, most recent first
		public int InviteTotal, InviteToday;
		public DateTime InviteDay;
		public readonly SortedSet<int> InviteRewards = new SortedSet<int>(); // claimed Xl_facebook_invite ind
	}

	public class Friendship
	{
		public string Uuid;
		public Account A, B;
		public Account Other(Account a) => a == A ? B : A;
	}

	public class FriendRequest
	{
		public string Uuid;
		public Account From, To;
	}

	public partial class GameServer
	{
		public int MaxDailyTicketSend = 10, DailyMaxInvite = 20, RecentPlayedMax = 20;
		public long FriendTicketSendReward = 1000;
		public readonly List<Friendship> Friendships = new List<Friendship>();
		public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();
		/// <summary>Raised for every room_invitation sent (inviter, invitee, room); the table area may seat an invitee that has no connection.</summary>
		public event Action<Session, Session, GameRoom> RoomInvitation;
		int friendSeq;

		// The server's own Facebook players: id, nick, online in the lobby, refuses friend requests.
		// Every Facebook user starts as a friend of the first and with a friend request from the second.
		public static readonly (string FbId, string Nick, bool Online, bool Refuse)[] OwnFacebookAccounts =
		{
			("9001", "Andi", true, false), ("9002", "Budi", false, false), ("9003", "Citra", true, false), ("9004", "Dewi", false, true),
		};
		static readonly string[] BotAccountNicks = { "Rina", "Joko", "Sari", "Agus", "Wati", "Eko", "Lina", "Hadi", "Maya", "Tono", "Putri", "Rudi" };

		partial void AddFriendCommands()
		{
			for (int i = 0; i < OwnFacebookAccounts.Length; i++)
			{
				var f = OwnFacebookAccounts[i];
				Account a = NewAccount("facebook", f.FbId, f.Nick);
				a.FbId = f.FbId;
				a.ServerOwned = true;
				a.RefuseFriendReq = f.Refuse;
				a.Level = 4 + i * 6;
				a.Exp = a.ExpMax / 3;
				a.Chip = 250000L * (i + 1) * (i + 1);
				a.Diamond = 20 + i * 5;
				a.LikeCount = 3 + i * 4;
				a.LastLogin = DateTime.UtcNow.AddHours(-(i + 1) * 5);
				if (!f.Online) continue;
				var s = new Session(this, null) { Zone = GameZone, Name = a.Name, Account = a };
				foreach (UserVariable v in UserVars(a)) s.Vars[v.Name] = v;
				Sessions.Add(s);
			}
			Commands["friend_list"] = (s, p) => { SendFriendLists(s, "friend_list", null); return FriendSelf(s).Name + " -> " + FriendSummary(s.Account); };
			Commands["request_friend"] = RequestFriend;
			Commands["answer_request_friend"] = AnswerRequestFriend;
			Commands["send_friend_ticket"] = SendFriendTicket;
			Commands["unfriend"] = Unfriend;
			Commands["block_user"] = (s, p) => Block(s, p, "block_user", true);
			Commands["unblock"] = (s, p) => Block(s, p, "unblock", false);
			Commands["like_user"] = LikeUser;
			Commands["set_as_inviter"] = SetAsInviter;
			Commands["friend_request_option"] = FriendRequestOption;
			Commands["report_friend_invite"] = ReportFriendInvite;
			Commands["claim_invite_reward"] = ClaimInviteReward;
			Commands["online_friend_invitees"] = (s, p) => SendInvitees(s, "online_friend_invitees", Friends(s.Account).Select(SessionOfAccount));
			Commands["lobby_invitees"] = (s, p) => SendInvitees(s, "lobby_invitees", ZoneUsers.Where(u => u.Account != null));
			Commands["invite_room"] = InviteRoom;
		}

		// ---- for the other areas ----

		/// <summary>The i-th table bot's account (a guest account of the server's own), created on first use.</summary>
		public Account BotAccount(int i)
		{
			if (Accounts.TryGetValue("bot" + i, out Account a)) return a;
			a = NewAccount("guest", "bot" + i, BotAccountNicks[i % BotAccountNicks.Length] + (i >= BotAccountNicks.Length ? (i / BotAccountNicks.Length).ToString() : ""));
			a.ServerOwned = a.IsBot = true;
			a.DeviceId = "";
			a.Level = 2 + i * 7 % 25;
			a.Exp = a.ExpMax / 2;
			a.Chip = 2000000 + i * 350000L;
			a.LikeCount = i % 5;
			a.LastLogin = DateTime.UtcNow;
			return a;
		}

		/// <summary>Remembers that a shared a table with others (each of them appears in a's recent_played).</summary>
		public void RecordTablemates(Account a, IEnumerable<Account> others)
		{
			foreach (Account o in others)
			{
				if (o == null || o == a) continue;
				a.RecentPlayed.Remove(o);
				a.RecentPlayed.Insert(0, o);
			}
			if (a.RecentPlayed.Count > RecentPlayedMax) a.RecentPlayed.RemoveRange(RecentPlayedMax, a.RecentPlayed.Count - RecentPlayedMax);
		}

		/// <summary>Whether by blocked who (friend requests and table invitations from who to by are refused).</summary>
		public bool IsBlocked(Account by, Account who) => by.Blocked.Contains(who);

		public Friendship FriendshipOf(Account a, Account b) => Friendships.Find(f => f.A == a && f.B == b || f.A == b && f.B == a);
		public IEnumerable<Account> Friends(Account a) => Friendships.Where(f => f.A == a || f.B == a).Select(f => f.Other(a));

		/// <summary>The session of an account that is logged in or seated (a bot), or null.</summary>
		public Session SessionOfAccount(Account a) =>
			Sessions.FirstOrDefault(s => s.Account == a && s.Zone == GameZone) ?? Rooms.Values.SelectMany(r => r.Users.Keys).FirstOrDefault(s => s.Account == a);

		/// <summary>An account by name or Facebook id.</summary>
		public Account AccountByName(string name) =>
			string.IsNullOrEmpty(name) ? null : Accounts.GetValueOrDefault(name) ?? Accounts.Values.FirstOrDefault(a => a.FbId == name);

		/// <summary>The friendship fields of FriendInfoOf (the mail area's FriendInfo), and where the account is: online also when seated as a bot.</summary>
		partial void FillFriendFields(SFSObject o, Account other, Account viewer)
		{
			Friendship f = FriendshipOf(viewer, other);
			GameRoom room = Rooms.Values.FirstOrDefault(r => r.IsGame && r.Users.Keys.Any(u => u.Account == other));
			bool online = SessionOfAccount(other) != null;
			o.PutUtfString("friend_uuid", f?.Uuid ?? "");
			o.PutInt("like_count", other.LikeCount);
			o.PutInt("friend_count", Friends(other).Count());
			o.PutLong("last_login_ago", online ? 0 : (long)(DateTime.UtcNow - (other.LastLogin == default ? other.Created : other.LastLogin)).TotalSeconds);
			o.PutBool("is_likeable", viewer != other && !viewer.Liked.Contains(other));
			o.PutBool("is_blocked", viewer.Blocked.Contains(other));
			o.PutBool("is_online", online);
			o.PutInt("friend_room_id", room?.Id ?? -1);
			o.PutBool("is_sendable_ticket", f != null && !TicketSentToday(viewer, other));
			o.PutBool("is_friend", f != null);
			o.PutBool("i_got_request", RequestOf(other, viewer) != null);
			o.PutBool("i_sent_request", RequestOf(viewer, other) != null);
			o.PutUtfString("uuid", f?.Uuid ?? "");
			o.PutBool("can_set_inviter", CanSetInviter(viewer, other));
		}

		// ---- state ----

		static DateTime FriendDay => DateTime.UtcNow.Date;
		FriendRequest RequestOf(Account from, Account to) => FriendRequests.Find(r => r.From == from && r.To == to);
		bool TicketSentToday(Account from, Account to) => from.TicketSent.TryGetValue(to, out DateTime d) && d == FriendDay;
		IEnumerable<Account> TicketsSentToday(Account a) => a.TicketSent.Where(kv => kv.Value == FriendDay).Select(kv => kv.Key);
		bool CanSetInviter(Account a, Account inviter) => a.Inviter == null && inviter != a && inviter.Inviter != a && !inviter.IsBot;

		/// <summary>The user's account; a Facebook player's first friend command gives it the server's first Facebook player as a friend and a request from the second.</summary>
		Account FriendSelf(Session s)
		{
			Account a = s.Account;
			if (a.FriendsSeeded || a.Type != "facebook" || a.ServerOwned) return a;
			a.FriendsSeeded = true;
			Account friend = Accounts[OwnFacebookAccounts[0].FbId], requester = Accounts[OwnFacebookAccounts[1].FbId];
			if (FriendshipOf(a, friend) == null) MakeFriends(a, friend);
			if (FriendshipOf(a, requester) == null && RequestOf(requester, a) == null && RequestOf(a, requester) == null)
				FriendRequests.Add(new FriendRequest { Uuid = "rq" + ++friendSeq, From = requester, To = a });
			return a;
		}

		Friendship MakeFriends(Account a, Account b)
		{
			FriendRequests.RemoveAll(r => r.From == a && r.To == b || r.From == b && r.To == a);
			var f = new Friendship { Uuid = "fs" + ++friendSeq, A = a, B = b };
			Friendships.Add(f);
			return f;
		}

		string FriendSummary(Account a) =>
			Friends(a).Count() + " friends, " + FriendRequests.Count(r => r.To == a) + " requests in, " + FriendRequests.Count(r => r.From == a) + " out, " + a.RecentPlayed.Count + " recent";

		ISFSObject BonusObj(Account a)
		{
			if (a.InviteDay != FriendDay) { a.InviteDay = FriendDay; a.InviteToday = 0; }
			var o = new SFSObject();
			o.PutInt("invite_count_total", a.InviteTotal);
			o.PutInt("invite_count_today", a.InviteToday);
			o.PutInt("daily_max_invite", DailyMaxInvite);
			var idx = new SFSObject();
			foreach (int i in a.InviteRewards) idx.PutBool(i.ToString(), true);
			o.PutSFSObject("invite_reward_idx", idx);
			return o;
		}

		/// <summary>Replies with the whole friend_obj (friends, today's tickets, requests in and out, recently played) and the daily ticket figures.</summary>
		void SendFriendLists(Session s, string cmd, string requestResult)
		{
			Account me = FriendSelf(s);
			var friends = new SFSObject();
			foreach (Friendship f in Friendships.Where(f => f.A == me || f.B == me)) friends.PutSFSObject(f.Uuid, FriendInfoOf(f.Other(me), me));
			var sent = new SFSObject();
			foreach (Account a in TicketsSentToday(me)) sent.PutBool(a.Name, true);
			var tickets = new SFSObject();
			tickets.PutSFSObject("friend_accounts", sent);
			var requests = new SFSObject();
			foreach (FriendRequest r in FriendRequests.Where(r => r.To == me)) requests.PutSFSObject(r.Uuid, FriendInfoOf(r.From, me));
			var requested = new SFSArray();
			foreach (FriendRequest r in FriendRequests.Where(r => r.From == me)) requested.AddUtfString(r.To.Name);
			var recent = new SFSArray();
			foreach (Account a in me.RecentPlayed.Where(a => FriendshipOf(me, a) == null && !me.Blocked.Contains(a))) recent.AddSFSObject(FriendInfoOf(a, me));
			var obj = new SFSObject();
			obj.PutSFSObject("friend_list", friends);
			obj.PutSFSObject("daily_ticket_obj", tickets);
			obj.PutSFSObject("friend_request", requests);
			obj.PutSFSArray("requested_accounts", requested);
			obj.PutSFSArray("recent_played", recent);
			var o = new SFSObject();
			o.PutSFSObject("friend_obj", obj);
			o.PutLong("daily_ticket_resets_in", (long)(FriendDay.AddDays(1) - DateTime.UtcNow).TotalSeconds);
			o.PutInt("max_daily_ticket_send", MaxDailyTicketSend);
			o.PutLong("friend_ticket_send_reward", FriendTicketSendReward);
			if (cmd == "friend_list") o.PutSFSObject("bonus_obj", BonusObj(me));
			if (requestResult != null) o.PutUtfString("request_result", requestResult);
			SendExt(s, cmd, o);
		}

		// ---- commands ----

		/// <summary>request_friend {request_friend_target: account or Facebook id}: a request, or a result saying why not; the reply is the whole list.</summary>
		string RequestFriend(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s), to = AccountByName(p.GetUtfString("request_friend_target"));
			string result =
				to == null || to == me ? "USER_NOT_FOUND" :
				FriendshipOf(me, to) != null ? "ALREADY_FRIEND" :
				RequestOf(to, me) != null ? "ALREADY_HAVE_REQUEST" :
				RequestOf(me, to) != null ? "ALREADY_REQUESTED" :
				to.RefuseFriendReq || to.Blocked.Contains(me) ? "REFUSED" :
				Friends(me).Count() >= MaxFriend || Friends(to).Count() >= MaxFriend ? "FRIEND_LIST_FULL" : "REQUESTED";
			if (result == "REQUESTED")
			{
				var r = new FriendRequest { Uuid = "rq" + ++friendSeq, From = me, To = to };
				FriendRequests.Add(r);
				Session ts = SessionOfAccount(to);
				if (ts != null)
				{
					var n = new SFSObject();
					n.PutSFSObject("requester", FriendInfoOf(me, to));
					n.PutUtfString("uuid", r.Uuid);
					SendExt(ts, "notice_friend_request", n);
				}
				// The server's own players accept a moment later.
				if (to.ServerOwned) Later(1000, () => { if (FriendRequests.Remove(r) && FriendshipOf(me, to) == null) MakeFriends(me, to); });
			}
			SendFriendLists(s, "request_friend", result);
			return me.Name + " -> " + (to?.Name ?? p.GetUtfString("request_friend_target")) + ": " + result;
		}

		/// <summary>answer_request_friend {is_accept, uuid}: accepts (a friendship) or rejects the request; the reply is the whole list.</summary>
		string AnswerRequestFriend(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s);
			bool accept = p.GetBool("is_accept");
			FriendRequest r = FriendRequests.Find(x => x.Uuid == p.GetUtfString("uuid") && x.To == me);
			string what;
			if (r == null) what = "no such request " + p.GetUtfString("uuid");
			else if (accept && (Friends(me).Count() >= MaxFriend || Friends(r.From).Count() >= MaxFriend)) what = "friend list full, request kept";
			else
			{
				FriendRequests.Remove(r);
				if (accept) MakeFriends(me, r.From);
				what = (accept ? "accepted " : "rejected ") + r.From.Name;
			}
			SendFriendLists(s, "answer_request_friend", null);
			return me.Name + ": " + what;
		}

		/// <summary>send_friend_ticket {friendship_id}: once per friend per day, at most MaxDailyTicketSend a day; the friend gets a ticket gift, the sender the reward chips.</summary>
		string SendFriendTicket(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s);
			Friendship f = Friendships.Find(x => x.Uuid == p.GetUtfString("friendship_id") && (x.A == me || x.B == me));
			string err = f == null ? "Error.UserNotFound" : TicketSentToday(me, f.Other(me)) ? "Error.TicketAlreadySent" : TicketsSentToday(me).Count() >= MaxDailyTicketSend ? "Error.TicketSendFail2" : null;
			if (err != null) { SendError(s, "send_friend_ticket", err); return me.Name + " " + p.GetUtfString("friendship_id") + ": " + err; }
			Account to = f.Other(me);
			me.TicketSent[to] = FriendDay;
			AddGift(to, me, "ticket", 1);
			CountMission(me, "send_ticket", 1);
			me.Chip += FriendTicketSendReward;
			PushUserVars(s);
			var o = new SFSObject();
			o.PutUtfString("account", to.Name);
			o.PutLong("friend_ticket_send_reward", FriendTicketSendReward);
			SendExt(s, "send_friend_ticket", o);
			return me.Name + " -> " + to.Name + ": ticket gift, +" + FriendTicketSendReward + " chips, " + (MaxDailyTicketSend - TicketsSentToday(me).Count()) + " left today";
		}

		/// <summary>unfriend {unfriend: friendship uuid} -> {account}.</summary>
		string Unfriend(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s);
			Friendship f = Friendships.Find(x => x.Uuid == p.GetUtfString("unfriend") && (x.A == me || x.B == me));
			if (f == null) { SendError(s, "unfriend", "Error.UserNotFound"); return me.Name + " " + p.GetUtfString("unfriend") + ": no such friendship"; }
			Friendships.Remove(f);
			var o = new SFSObject();
			o.PutUtfString("account", f.Other(me).Name);
			SendExt(s, "unfriend", o);
			return me.Name + " and " + f.Other(me).Name + " are no longer friends";
		}

		/// <summary>block_user / unblock {friend_id} -> {friend_obj}; blocking drops the other's requests to the user.</summary>
		string Block(Session s, ISFSObject p, string cmd, bool block)
		{
			Account me = FriendSelf(s), other = AccountWithId(p.GetLong("friend_id"));
			if (other == null || other == me) { SendError(s, cmd, other == null ? "Error.UserNotFound" : "Error.InvalidRequest"); return me.Name + " friend_id=" + p.GetLong("friend_id") + ": refused"; }
			if (block) { me.Blocked.Add(other); FriendRequests.RemoveAll(r => r.From == other && r.To == me); }
			else me.Blocked.Remove(other);
			var o = new SFSObject();
			o.PutSFSObject("friend_obj", FriendInfoOf(other, me));
			SendExt(s, cmd, o);
			return me.Name + (block ? " blocked " : " unblocked ") + other.Name;
		}

		/// <summary>like_user {id | friend_id}: one like per account -> {friend_obj, profile_obj} like single_profile.</summary>
		string LikeUser(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s), other = p.ContainsKey("id") ? AccountOfUser(p.GetInt("id")) : AccountWithId(p.GetLong("friend_id"));
			if (other == null) { SendError(s, "like_user", "Error.UserNotFound"); return me.Name + ": no such user " + p.ToJson(); }
			bool liked = other != me && me.Liked.Add(other);
			if (liked) other.LikeCount++;
			var o = new SFSObject();
			o.PutSFSObject("friend_obj", FriendInfoOf(other, me));
			o.PutSFSObject("profile_obj", PlayRecordInfo(other));
			SendExt(s, "like_user", o);
			return me.Name + " -> " + other.Name + (liked ? ": liked, " + other.LikeCount + " likes" : ": already liked");
		}

		/// <summary>set_as_inviter {friend_id, nick} -> {is_completed, nick}: names the player as the user's inviter, once.</summary>
		string SetAsInviter(Session s, ISFSObject p)
		{
			Account me = FriendSelf(s), other = AccountWithId(p.GetLong("friend_id"));
			bool ok = other != null && CanSetInviter(me, other);
			if (ok) me.Inviter = other;
			var o = new SFSObject();
			o.PutBool("is_completed", ok);
			o.PutUtfString("nick", other?.Nick ?? p.GetUtfString("nick") ?? "");
			SendExt(s, "set_as_inviter", o);
			return me.Name + " inviter " + (other?.Name ?? "?") + ": " + (ok ? "set" : "refused");
		}

		/// <summary>friend_request_option {refuse_friend_req}: stored on the account and pushed as the user variable; no reply.</summary>
		string FriendRequestOption(Session s, ISFSObject p)
		{
			s.Account.RefuseFriendReq = p.GetBool("refuse_friend_req");
			SetUserVars(s, new UserVariable[] { new SFSUserVariable("refuse_friend_req", s.Account.RefuseFriendReq) });
			return s.Account.Name + " refuse_friend_req=" + s.Account.RefuseFriendReq;
		}

		/// <summary>report_friend_invite {invite_count}: counts the invites, up to DailyMaxInvite a day -> {bonus_obj}.</summary>
		string ReportFriendInvite(Session s, ISFSObject p)
		{
			Account me = s.Account;
			BonusObj(me);
			int n = Math.Max(0, Math.Min(p.GetInt("invite_count"), DailyMaxInvite - me.InviteToday));
			me.InviteToday += n;
			me.InviteTotal += n;
			var o = new SFSObject();
			o.PutSFSObject("bonus_obj", BonusObj(me));
			SendExt(s, "report_friend_invite", o);
			return me.Name + " invited " + p.GetInt("invite_count") + ", counted " + n + ": total " + me.InviteTotal + ", today " + me.InviteToday;
		}

		/// <summary>claim_invite_reward {reward_idx}: the Xl_facebook_invite reward of that ind as a gift in the box, once, when enough invites were counted -> {bonus_obj}.</summary>
		string ClaimInviteReward(Session s, ISFSObject p)
		{
			Account me = s.Account;
			int idx = p.GetInt("reward_idx");
			JsonNode row = InviteRewardTable().FirstOrDefault(r => (int)r["ind"] == idx);
			string err = row == null ? "Error.ItemNotFound" : me.InviteRewards.Contains(idx) ? "Error.AlreadyRewarded" : me.InviteTotal < (int)row["invite"] ? "Error.MissionNotCompleted" : null;
			if (err != null) { SendError(s, "claim_invite_reward", err); return me.Name + " reward " + idx + ": " + err; }
			string type = (string)row["type"];
			long count = (long)row["count"];
			me.InviteRewards.Add(idx);
			AddGift(me, null, type, count, "Mail.Title.InviteReward");
			var o = new SFSObject();
			o.PutSFSObject("bonus_obj", BonusObj(me));
			SendExt(s, "claim_invite_reward", o);
			return me.Name + " reward " + idx + ": gift of " + count + " " + type + " in the box";
		}

		/// <summary>InviteeInfo list of the given users that are in no game room, neither blocking the other.</summary>
		string SendInvitees(Session s, string cmd, IEnumerable<Session> users)
		{
			Account me = s.Account;
			var list = new SFSArray();
			foreach (Session u in users.Where(u => u != null && u != s && u.Account != null && u.Account != me).Distinct()
				.Where(u => !u.Rooms.Any(r => r.IsGame) && !Rooms.Values.Any(r => r.IsGame && r.Users.ContainsKey(u)) && !IsBlocked(me, u.Account) && !IsBlocked(u.Account, me)).Take(20))
			{
				var o = new SFSObject();
				o.PutInt("id", u.Id);
				o.PutUtfString("account", u.Account.Name);
				o.PutUtfString("nick", u.Account.Nick);
				o.PutInt("level", u.Account.Level);
				o.PutUtfString("type_account", u.Account.Type);
				o.PutInt("vip_level", 0);
				o.PutUtfString("custom_photo_url", u.Account.PhotoUrl ?? "");
				list.AddSFSObject(o);
			}
			var reply = new SFSObject();
			reply.PutSFSArray("invitees", list);
			SendExt(s, cmd, reply);
			return me.Name + " -> " + list.Size() + " invitees";
		}

		/// <summary>invite_room {target_account}: room_invitation {room_id, inviter} to the target, unless the target blocked the user; no reply.</summary>
		string InviteRoom(Session s, ISFSObject p)
		{
			Account me = s.Account, to = AccountByName(p.GetUtfString("target_account"));
			GameRoom room = s.Rooms.FirstOrDefault(r => r.IsGame);
			Session ts = to == null ? null : SessionOfAccount(to);
			if (room == null) { SendError(s, "invite_room", "Error.RoomNotFound"); return me.Name + ": in no table"; }
			if (ts == null) { SendError(s, "invite_room", "Error.UserNotFound"); return me.Name + " -> " + p.GetUtfString("target_account") + ": not online"; }
			if (IsBlocked(to, me)) return me.Name + " -> " + to.Name + ": blocked, dropped";
			var o = new SFSObject();
			o.PutInt("room_id", room.Id);
			o.PutSFSObject("inviter", FriendInfoOf(me, to));
			SendExt(ts, "room_invitation", o);
			RoomInvitation?.Invoke(s, ts, room);
			return me.Name + " invites " + to.Name + " to room " + room.Id;
		}

		// ---- data ----

		List<JsonNode> inviteRewards;

		/// <summary>The rows of Resources/Xl_facebook_invite.json (the folder found by walking up from the program's or the current directory).</summary>
		List<JsonNode> InviteRewardTable()
		{
			if (inviteRewards != null) return inviteRewards;
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string path = Path.Combine(d.FullName, "Resources", "Xl_facebook_invite.json");
					if (File.Exists(path)) return inviteRewards = JsonNode.Parse(File.ReadAllText(path))["data"].AsArray().ToList();
				}
			Log("Resources/Xl_facebook_invite.json not found: no invite rewards");
			return inviteRewards = new List<JsonNode>();
		}
	}
}
