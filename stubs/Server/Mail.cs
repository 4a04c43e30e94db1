// Part of the stand-in for the game's multiplayer server: the mailbox, missions, profiles and play records, nickname, profile photo (and its HTTP serving), guest-to-Facebook and the tutorial flag.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Server
{
	/// <summary>One entry of an account's box (BoxContentInfo): a message ("text" from a player, "json_text" from the system) or a gift ("chip", "diamond", "ticket").</summary>
	public class MailItem
	{
		public long Id;
		public long SenderId;              // the sender's account id; 0 = system gift, -1 = system message
		public string SenderName = "";
		public string Title = "", Body = "";
		public string[] TitleValues = new string[0], BodyValues = new string[0];
		public bool BodyLocalized;
		public string ContentType = "text";
		public long Count;
		public string TitleType = "custom";  // "custom": the title as written; "system": a language key (or the gift line of a player sender)
		public bool Read;
		public DateTime Created = DateTime.UtcNow;
		public bool IsGift => ContentType != "text" && ContentType != "json_text";
	}

	/// <summary>An account's progress on the current mission of one chain (a row of Xl_mission).</summary>
	public class MissionState
	{
		public long Uuid;
		public int Ind;
		public long Count;
		public bool Rewarded;
	}

	/// <summary>What an account's PlayRecordInfo is counted from.</summary>
	public class PlayRecord
	{
		public int Hands, Wins, TournamentsWon, Raised, FoldedAt3, FoldedAt4, BestHand;
		public long TopBuyIn, TopWonPot;
	}

	public partial class Account
	{
		public readonly List<MailItem> Mailbox = new List<MailItem>();
		public bool MailboxMade;
		public readonly List<MissionState> Missions = new List<MissionState>();
		public readonly PlayRecord Plays = new PlayRecord();
		public byte[] PhotoJpeg;
		public int PhotoVersion;
	}

	public partial class GameServer
	{
		public long WelcomeChips = 50000;
		public int WelcomeTickets = 3;
		public string SystemSenderName = "System";

		class MissionRow
		{
			public int Ind, Connect, Exp, Ticket, Dia;
			public string Category, Type;
			public long Goal, Chip;
		}

		readonly List<MissionRow> missionRows = LoadMissions();
		long nextDepoId, nextQuestUuid;

		partial void AddMailCommands()
		{
			Commands["list_depo"] = ListDepo;
			Commands["set_read_check"] = SetReadCheck;
			Commands["claim_depo"] = ClaimDepo;
			Commands["claim_all_depo"] = ClaimAllDepo;
			Commands["photo_info"] = PhotoInfo;
			Commands["send_mail"] = SendMail;
			Commands["quest_list"] = QuestList;
			Commands["quest_reward"] = QuestReward;
			Commands["single_profile"] = SingleProfile;
			Commands["change_nickname"] = ChangeNickname;
			Commands["upload_profile_photo"] = UploadProfilePhoto;
			Commands["guest_to_facebook"] = GuestToFacebook;
			Commands["finish_tutorial"] = FinishTutorial;
		}

		// ---- lookups ----

		/// <summary>The account with this account id (friend_id, db_id, sender_id), also a bot's seated in a room.</summary>
		public Account AccountWithId(long id) =>
			Accounts.Values.FirstOrDefault(x => x.Id == id) ?? Rooms.Values.SelectMany(r => r.Users.Keys).Select(u => u.Account).FirstOrDefault(x => x != null && x.Id == id);

		/// <summary>The connected user of an account, or null.</summary>
		public Session OnlineSessionOf(Account a) => a == null ? null : ZoneUsers.FirstOrDefault(s => s.Account == a);

		/// <summary>The account of an SFS user id (a logged-in user or anybody in a room, bots included).</summary>
		public Account AccountOfUser(int userId) =>
			(FindUser(userId) ?? Rooms.Values.SelectMany(r => r.Users.Keys).FirstOrDefault(u => u.Id == userId))?.Account;

		// ---- mailbox ----

		/// <summary>The account's box; the welcome message and gifts are put in it on first use, dated when the account was made.</summary>
		public List<MailItem> MailboxOf(Account a)
		{
			if (!a.MailboxMade)
			{
				a.MailboxMade = true;
				AddSystemMessage(a, "Mail.Title.Welcome", null, "Mail.Body.Welcome", new[] { WelcomeChips.ToString("#,##0") }, true).Created = a.Created;
				AddGift(a, null, "chip", WelcomeChips, "Mail.Title.Welcome").Created = a.Created;
				AddGift(a, null, "ticket", WelcomeTickets, "Mail.Title.Welcome").Created = a.Created;
			}
			return a.Mailbox;
		}

		MailItem Deposit(Account to, MailItem m)
		{
			m.Id = ++nextDepoId;
			MailboxOf(to).Add(m);
			return m;
		}

		/// <summary>A player's message (content_type "text"); from null = a notice from the system.</summary>
		public MailItem AddMessage(Account to, Account from, string title, string body) => Deposit(to, new MailItem
		{
			SenderId = from?.Id ?? -1, SenderName = from?.Nick ?? SystemSenderName, Title = title ?? "", Body = body ?? "", ContentType = "text", TitleType = "custom",
		});

		/// <summary>A system message (content_type "json_text", sender_id -1): the title is a language key (Mail.Title.*) filled with titleValues; the body a
		/// language key filled with bodyValues when bodyLocalized (e.g. Mail.Body.Welcome, Mail.Body.Tournament), else plain text.</summary>
		public MailItem AddSystemMessage(Account to, string titleKey, string[] titleValues, string body, string[] bodyValues = null, bool bodyLocalized = false) => Deposit(to, new MailItem
		{
			SenderId = -1, SenderName = SystemSenderName, Title = titleKey, TitleValues = titleValues ?? new string[0], Body = body ?? "", BodyValues = bodyValues ?? new string[0],
			BodyLocalized = bodyLocalized, ContentType = "json_text", TitleType = "system",
		});

		/// <summary>A gift of "chip", "diamond" or "ticket" (claimed with claim_depo). From a player the box shows "{nick} sent you a gift.";
		/// from null (the system, sender_id 0) it shows the language key titleKey (Mail.Title.*) filled with titleValues.</summary>
		public MailItem AddGift(Account to, Account from, string itemType, long count, string titleKey = "Mail.Title.Notice", params string[] titleValues) => Deposit(to, new MailItem
		{
			SenderId = from?.Id ?? 0, SenderName = from?.Nick ?? SystemSenderName, Title = from == null ? titleKey : "", TitleValues = titleValues ?? new string[0],
			ContentType = itemType, Count = count, TitleType = "system",
		});

		/// <summary>Whether the box holds an unread message or a gift (for the lobby's alert_depo badge).</summary>
		public bool HasNewMail(Account a) => MailboxOf(a).Any(m => m.IsGift || !m.Read);

		static SFSObject Values(string[] values)
		{
			var o = new SFSObject();
			for (int i = 0; i < values.Length; i++) o.PutUtfString(i.ToString(), values[i] ?? "");
			return o;
		}

		SFSObject BoxContentInfo(MailItem m)
		{
			var j = new SFSObject();
			j.PutSFSObject("title_values", Values(m.TitleValues));
			j.PutSFSObject("body_values", Values(m.BodyValues));
			j.PutBool("is_body_localized", m.BodyLocalized);
			var o = new SFSObject();
			o.PutLong("sender_id", m.SenderId);
			o.PutUtfString("sender_name", m.SenderName);
			o.PutLong("depo_id", m.Id);
			o.PutUtfString("title", m.Title);
			o.PutUtfString("body", m.Body);
			o.PutSFSObject("json_obj", j);
			o.PutUtfString("content_type", m.ContentType);
			o.PutInt("item_id", 0);
			o.PutLong("content_count", m.Count);
			o.PutLong("created_ago", Math.Max(0, (long)(DateTime.UtcNow - m.Created).TotalSeconds));
			o.PutUtfString("title_type", m.TitleType);
			o.PutBool("read_check", m.Read);
			return o;
		}

		/// <summary>Adds a gift's contents to the account (user variables not pushed).</summary>
		static void Grant(Account a, string type, long count)
		{
			switch (type)
			{
				case "chip": a.Chip += count; break;
				case "diamond": a.Diamond += (int)count; break;
				case "ticket": a.Ticket += (int)count; break;
			}
		}

		string ListDepo(Session s, ISFSObject p)
		{
			var arr = new SFSArray();
			List<MailItem> box = MailboxOf(s.Account);
			foreach (MailItem m in box.OrderByDescending(m => m.Id)) arr.AddSFSObject(BoxContentInfo(m));
			var r = new SFSObject();
			r.PutSFSArray("list_depo", arr);
			SendExt(s, "list_depo", r);
			return s.Name + ": " + box.Count(m => !m.IsGift) + " messages, " + box.Count(m => m.IsGift) + " gifts";
		}

		string SetReadCheck(Session s, ISFSObject p)
		{
			long id = p.GetLong("depo_id");
			MailItem m = MailboxOf(s.Account).Find(x => x.Id == id);
			if (m == null) { SendError(s, "set_read_check", "Error.ItemNotFound"); return s.Name + ": depo " + id + " not found"; }
			m.Read = true;
			var r = new SFSObject();
			r.PutLong("depo_id", id);
			SendExt(s, "set_read_check", r);
			return s.Name + ": depo " + id + " read";
		}

		string ClaimDepo(Session s, ISFSObject p)
		{
			long id = p.GetLong("depo_id");
			Account a = s.Account;
			MailItem m = MailboxOf(a).Find(x => x.Id == id);
			if (m == null) { SendError(s, "claim_depo", "Error.ItemNotFound"); return s.Name + ": depo " + id + " not found"; }
			a.Mailbox.Remove(m);
			if (m.IsGift)
			{
				Grant(a, m.ContentType, m.Count);
				PushUserVars(s);
			}
			var r = new SFSObject();
			r.PutLong("deleted_depo_id", id);
			SendExt(s, "claim_depo", r);
			return s.Name + ": depo " + id + (m.IsGift ? " claimed " + m.Count + " " + m.ContentType : " message deleted");
		}

		string ClaimAllDepo(Session s, ISFSObject p)
		{
			Account a = s.Account;
			List<MailItem> gifts = MailboxOf(a).Where(m => m.IsGift).ToList();
			foreach (MailItem m in gifts)
			{
				a.Mailbox.Remove(m);
				Grant(a, m.ContentType, m.Count);
			}
			if (gifts.Count > 0) PushUserVars(s);
			SendExt(s, "claim_all_depo", new SFSObject());
			return s.Name + ": " + gifts.Count + " gifts claimed (" + string.Join(", ", gifts.GroupBy(m => m.ContentType).Select(g => g.Sum(m => m.Count) + " " + g.Key)) + ")";
		}

		string PhotoInfo(Session s, ISFSObject p)
		{
			long id = p.GetLong("db_id");
			Account a = id > 0 ? AccountWithId(id) : null;
			var r = new SFSObject();
			r.PutUtfString("custom_photo_url", a?.PhotoUrl ?? "");
			r.PutUtfString("account", a?.Name ?? "");
			SendExt(s, "photo_info", r);
			return s.Name + ": db_id " + id + " -> " + (a == null ? "unknown" : a.Name + " " + a.PhotoUrl);
		}

		string SendMail(Session s, ISFSObject p)
		{
			Account to = p.ContainsKey("id") ? AccountOfUser(p.GetInt("id")) : AccountWithId(p.GetLong("friend_id"));
			if (to == null) { SendError(s, "send_mail", "Error.UserNotFound"); return s.Name + ": receiver not found " + p.ToJson(); }
			bool blocked = IsBlocked(to, s.Account);
			MailItem m = blocked ? null : AddMessage(to, s.Account, p.GetUtfString("title"), p.GetUtfString("body"));
			SendExt(s, "send_mail", new SFSObject());
			return s.Name + " -> " + to.Name + (blocked ? ": blocked by the receiver, dropped" : ": depo " + m.Id + " \"" + m.Title + "\"");
		}

		// ---- missions ----

		static List<MissionRow> LoadMissions()
		{
			var rows = new List<MissionRow>();
			string file = null;
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
				for (var d = new DirectoryInfo(start); d != null && file == null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Resources", "Xl_mission.json"))) file = Path.Combine(d.FullName, "Resources", "Xl_mission.json");
			if (file == null) { Console.WriteLine("[server] Resources/Xl_mission.json not found: no missions"); return rows; }
			foreach (JsonNode n in JsonNode.Parse(File.ReadAllText(file))["data"].AsArray())
				rows.Add(new MissionRow
				{
					Ind = (int)n["ind"], Connect = (int)n["connect"], Category = (string)n["catagory"], Type = (string)n["type"], Goal = (long)n["goal"],
					Exp = (int)n["exp"], Chip = (long)n["chip"], Ticket = (int)n["ticket"], Dia = (int)n["dia"],
				});
			return rows;
		}

		MissionRow Row(int ind) => missionRows.Find(r => r.Ind == ind);

		/// <summary>The account's current mission of every chain (a chain starts at a row no other row connects to).</summary>
		public List<MissionState> MissionsOf(Account a)
		{
			if (a.Missions.Count == 0)
				foreach (MissionRow r in missionRows.Where(r => !missionRows.Any(x => x.Connect == r.Ind)))
					a.Missions.Add(new MissionState { Uuid = ++nextQuestUuid, Ind = r.Ind });
			return a.Missions;
		}

		bool Completed(MissionState m) => m.Count >= Row(m.Ind).Goal;

		/// <summary>Whether a mission waits for its reward (for the lobby's alert_quest badge).</summary>
		public bool HasMissionToClaim(Account a) => MissionsOf(a).Any(m => !m.Rewarded && Completed(m));

		static SFSObject MissionInfo(MissionState m, bool completed)
		{
			var o = new SFSObject();
			o.PutLong("quest_uuid", m.Uuid);
			o.PutInt("quest_id", m.Ind);
			o.PutLong("achv_count", m.Count);
			o.PutBool("is_rewarded", m.Rewarded);
			o.PutBool("is_completed", completed);
			return o;
		}

		/// <summary>Counts progress ("play_hand", "win_chip", "send_ticket", "spin_wheel") on the account's open missions of that type;
		/// pushes quest_completed to the account's user when one reaches its goal.</summary>
		public void CountMission(Account a, string type, long amount)
		{
			if (a == null || amount <= 0) return;
			foreach (MissionState m in MissionsOf(a))
			{
				MissionRow r = Row(m.Ind);
				if (r.Type != type || m.Rewarded || Completed(m)) continue;
				m.Count = Math.Min(r.Goal, m.Count + amount);
				if (!Completed(m)) continue;
				Log("mission " + m.Ind + " of " + a.Name + " completed");
				Session s = OnlineSessionOf(a);
				if (s == null) continue;
				var o = new SFSObject();
				o.PutInt("quest_id", m.Ind);
				SendExt(s, "quest_completed", o);
			}
		}

		string QuestList(Session s, ISFSObject p)
		{
			var list = new SFSObject();
			foreach (string c in new[] { "play", "money", "social", "other" }) list.PutSFSArray(c, new SFSArray());
			foreach (MissionState m in MissionsOf(s.Account)) ((SFSArray)list.GetSFSArray(Row(m.Ind).Category)).AddSFSObject(MissionInfo(m, Completed(m)));
			var r = new SFSObject();
			r.PutSFSObject("quest_list", list);
			SendExt(s, "quest_list", r);
			return s.Name + ": " + string.Join(", ", s.Account.Missions.Select(m => m.Ind + " " + m.Count + "/" + Row(m.Ind).Goal + (m.Rewarded ? " rewarded" : "")));
		}

		string QuestReward(Session s, ISFSObject p)
		{
			Account a = s.Account;
			long uuid = p.GetLong("quest_uuid");
			MissionState m = MissionsOf(a).Find(x => x.Uuid == uuid);
			string err = m == null ? "Error.ItemNotFound" : m.Rewarded ? "Error.AlreadyRewarded" : !Completed(m) ? "Error.MissionNotCompleted" : null;
			if (err != null) { SendError(s, "quest_reward", err); return s.Name + ": quest " + uuid + " -> " + err; }
			MissionRow row = Row(m.Ind);
			a.Chip += row.Chip;
			a.Ticket += row.Ticket;
			a.Diamond += row.Dia;
			int levels = AddExp(a, row.Exp);
			PushUserVars(s);
			var r = new SFSObject();
			r.PutInt("quest_id", m.Ind);
			MissionRow next = row.Connect != 0 ? Row(row.Connect) : null;
			if (next != null)
			{
				var n = new MissionState { Uuid = ++nextQuestUuid, Ind = next.Ind };
				a.Missions[a.Missions.IndexOf(m)] = n;
				r.PutSFSObject("new_quest", MissionInfo(n, false));
			}
			else m.Rewarded = true;
			SendExt(s, "quest_reward", r);
			return s.Name + ": mission " + row.Ind + " paid " + row.Chip + " chips, " + row.Ticket + " tickets, " + row.Dia + " diamonds, " + row.Exp + " exp"
				+ (levels > 0 ? " (level " + a.Level + ")" : "") + (next != null ? ", next mission " + next.Ind : ", chain done");
		}

		/// <summary>Adds experience; for each level reached (exp_max = level*1000) it pushes notice_level_up {level} if notice.
		/// Returns the levels gained; the caller pushes the user variables.</summary>
		public int AddExp(Account a, long exp, bool notice = true)
		{
			int levels = 0;
			a.Exp += (int)exp;
			while (a.Exp >= a.ExpMax)
			{
				a.Exp -= a.ExpMax;
				a.Level++;
				levels++;
				Session s = OnlineSessionOf(a);
				if (!notice || s == null) continue;
				var o = new SFSObject();
				o.PutInt("level", a.Level);
				SendExt(s, "notice_level_up", o);
			}
			return levels;
		}

		// ---- profile ----

		/// <summary>Counts a hand the account played (for its PlayRecordInfo): won, the pot it won, the room's buy-in, its hand's rank code
		/// (9 double, 200 big, 300 small, 400 twins, 500 six devil, else 0), whether it raised, and the cards it held when it folded (3, 4, or 0).</summary>
		public void RecordHand(Account a, bool won, long pot, long buyIn = 0, int handRank = 0, bool raised = false, int foldedWithCards = 0)
		{
			PlayRecord r = a.Plays;
			r.Hands++;
			if (won) { r.Wins++; r.TopWonPot = Math.Max(r.TopWonPot, pot); }
			r.TopBuyIn = Math.Max(r.TopBuyIn, buyIn);
			r.BestHand = Math.Max(r.BestHand, handRank);
			if (raised) r.Raised++;
			if (foldedWithCards == 3) r.FoldedAt3++;
			if (foldedWithCards == 4) r.FoldedAt4++;
		}

		/// <summary>Counts a tournament the account won.</summary>
		public void RecordTournamentWin(Account a) => a.Plays.TournamentsWon++;

		static int Pct(int n, int of) => of == 0 ? 0 : n * 100 / of;

		/// <summary>PlayRecordInfo (profile_obj) of an account.</summary>
		public SFSObject PlayRecordInfo(Account a)
		{
			PlayRecord r = a.Plays;
			var o = new SFSObject();
			o.PutInt("hand_count", r.Hands);
			o.PutInt("tournament_won", r.TournamentsWon);
			o.PutInt("win_count", r.Wins);
			o.PutInt("win_rate", Pct(r.Wins, r.Hands));
			o.PutLong("top_buy_in", r.TopBuyIn);
			o.PutLong("top_won_pot", r.TopWonPot);
			o.PutInt("best_hand", r.BestHand);
			o.PutInt("raise_freq", Pct(r.Raised, r.Hands));
			o.PutInt("fold_at_3_pct", Pct(r.FoldedAt3, r.Hands));
			o.PutInt("fold_at_4_pct", Pct(r.FoldedAt4, r.Hands));
			return o;
		}

		/// <summary>The friendship fields of a FriendInfo as the viewer sees the account (like_count, friend_count, is_friend, is_blocked, is_likeable,
		/// is_sendable_ticket, i_got_request, i_sent_request, uuid, friend_uuid, can_set_inviter, ...): implemented by the friends area, it overwrites the defaults.</summary>
		partial void FillFriendFields(SFSObject o, Account other, Account viewer);

		/// <summary>FriendInfo of an account as the viewer sees it (own profile: viewer == of).</summary>
		public SFSObject FriendInfoOf(Account of, Account viewer)
		{
			Session s = OnlineSessionOf(of);
			GameRoom room = s?.Rooms.FirstOrDefault(r => r.IsGame);
			var o = new SFSObject();
			o.PutUtfString("friend_uuid", "");
			o.PutLong("friend_id", of.Id);
			o.PutUtfString("account", of.Name);
			o.PutUtfString("nick", of.Nick);
			o.PutInt("level", of.Level);
			o.PutInt("exp", of.Exp);
			o.PutInt("exp_max", of.ExpMax);
			o.PutLong("chip", of.Chip);
			o.PutInt("diamond", of.Diamond);
			o.PutInt("like_count", 0);
			o.PutInt("friend_count", 0);
			o.PutInt("vip_level", 0);
			o.PutLong("last_login_ago", s != null || of.LastLogin == default ? 0 : (long)(DateTime.UtcNow - of.LastLogin).TotalSeconds);
			o.PutBool("is_likeable", of != viewer);
			o.PutBool("is_blocked", false);
			o.PutBool("is_online", s != null);
			o.PutInt("friend_room_id", room?.Id ?? -1);
			o.PutBool("is_sendable_ticket", false);
			o.PutUtfString("type_account", of.Type);
			o.PutBool("is_friend", false);
			o.PutBool("refuse_friend_req", of.RefuseFriendReq);
			o.PutUtfString("custom_photo_url", of.PhotoUrl ?? "");
			o.PutBool("i_got_request", false);
			o.PutBool("i_sent_request", false);
			o.PutUtfString("uuid", "");
			o.PutBool("can_set_inviter", false);
			FillFriendFields(o, of, viewer);
			return o;
		}

		string SingleProfile(Session s, ISFSObject p)
		{
			string name = p.GetUtfString("account") ?? "";
			Account a = p.ContainsKey("id") ? AccountOfUser(p.GetInt("id")) : p.ContainsKey("friend_id") ? AccountWithId(p.GetLong("friend_id"))
				: Accounts.GetValueOrDefault(name) ?? Accounts.Values.FirstOrDefault(x => x.FbId == name && name != "");
			if (a == null) { SendError(s, "single_profile", "Error.UserNotFound"); return s.Name + ": " + p.ToJson() + " not found"; }
			var r = new SFSObject();
			r.PutSFSObject("friend_obj", FriendInfoOf(a, s.Account));
			r.PutSFSObject("profile_obj", PlayRecordInfo(a));
			SendExt(s, "single_profile", r);
			return s.Name + ": profile of " + a.Name + (a == s.Account ? " (own)" : "") + ", " + a.Plays.Hands + " hands";
		}

		string ChangeNickname(Session s, ISFSObject p)
		{
			Account a = s.Account;
			string nick = p.GetUtfString("nick") ?? "";
			string err = nick == "" ? "Error.InvalidRequest"
				: Accounts.Values.Any(x => x != a && string.Equals(x.Nick, nick, StringComparison.OrdinalIgnoreCase)) ? "Error.NicknameTaken"
				: a.Diamond < ChangeNicknameCost ? "Error.NotEnoughDiamond" : null;
			if (err != null) { SendError(s, "change_nickname", err); return s.Name + ": nick " + nick + " -> " + err; }
			string old = a.Nick;
			a.Diamond -= ChangeNicknameCost;
			a.Nick = nick;
			PushUserVars(s);
			var r = new SFSObject();
			r.PutUtfString("nick", nick);
			SendExt(s, "change_nickname", r);
			return s.Name + ": nick " + old + " -> " + nick + ", " + ChangeNicknameCost + " diamonds";
		}

		string UploadProfilePhoto(Session s, ISFSObject p)
		{
			Account a = s.Account;
			byte[] jpeg = null;
			try { jpeg = Convert.FromBase64String(p.GetUtfString("data") ?? ""); } catch (FormatException) { }
			string err = jpeg == null || jpeg.Length == 0 ? "Error.InvalidRequest" : a.Diamond < ChangePhotoCost ? "Error.NotEnoughDiamond" : null;
			if (err != null) { SendError(s, "upload_profile_photo", err); return s.Name + ": -> " + err; }
			a.Diamond -= ChangePhotoCost;
			a.PhotoJpeg = jpeg;
			a.PhotoUrl = PhotoUrlOf(a, ++a.PhotoVersion);
			PushUserVars(s);
			SendExt(s, "finish_profile_photo", new SFSObject());
			return s.Name + ": " + jpeg.Length + " bytes, " + ChangePhotoCost + " diamonds -> " + a.PhotoUrl + ", finish_profile_photo";
		}

		/// <summary>The URL of an account's uploaded picture, served by this server's pages (Http.cs).</summary>
		string PhotoUrlOf(Account a, int version) => HttpRoot + "/photo/" + a.Id + ".jpg?v=" + version;

		/// <summary>/photo/{account id}.jpg: the account's JPEG, or null.</summary>
		byte[] PhotoPage(string path) =>
			path.StartsWith("/photo/") && path.EndsWith(".jpg") && long.TryParse(path[7..^4], out long id) ? AccountWithId(id)?.PhotoJpeg : null;

		// ---- account ----

		string GuestToFacebook(Session s, ISFSObject p)
		{
			Account a = s.Account;
			string fb = FacebookId(p.GetUtfString("fb_token"));
			if (fb == "") { SendError(s, "guest_to_facebook", "Error.InvalidRequest"); return s.Name + ": no fb_token"; }
			Account linked = Accounts.Values.FirstOrDefault(x => x.Type == "facebook" && x.FbId == fb);
			string what;
			if (linked != null) what = "facebook id " + fb + " already has account " + linked.Name + ", guest kept";
			else
			{
				Accounts.Remove(a.Name);
				what = "guest " + a.Name + " moved to facebook id " + fb;
				a.Name = fb;
				a.Type = "facebook";
				a.FbId = fb;
				Accounts[a.Name] = a;
				linked = a;
				PushUserVars(s);
			}
			var r = new SFSObject();
			r.PutUtfString("account", linked.Name);
			SendExt(s, "guest_to_facebook", r);
			return what;
		}

		string FinishTutorial(Session s, ISFSObject p)
		{
			s.Account.TutorialDone = true;
			SendExt(s, "finish_tutorial", new SFSObject());
			return s.Name + ": tutorial done";
		}
	}
}
