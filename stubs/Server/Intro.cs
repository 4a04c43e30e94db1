// Stand-in for the game's multiplayer server: the two logins (zones BQSignup and BQServer), sign_up and the welcome push.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Server
{
	public partial class GameServer
	{
		// Settings. A client older than LowestVersion must update; older than LatestVersion may update.
		public string LatestVersion = "1.0.0", LowestVersion = "1.0.0";
		public bool JudgementDay;
		public int ChangeNicknameCost = 5, ChangePhotoCost = 5, MaxFriend = 200, IdleCheckMs = 3000;
		public string EventNewsUrl, XimpayUrl; // pages of the server's own HTTP root (Http.cs)

		void AddIntroCommands()
		{
			Commands["sign_up"] = SignUp;
		}

		/// <summary>The Facebook user id behind a token: the part before the first ':' (the whole token if none).</summary>
		public static string FacebookId(string token) => (token ?? "").Split(':')[0];

		public static int CompareVersions(string a, string b)
		{
			int[] x = VersionParts(a), y = VersionParts(b);
			for (int i = 0; i < 4; i++) if (x[i] != y[i]) return x[i].CompareTo(y[i]);
			return 0;
		}

		static int[] VersionParts(string v)
		{
			var r = new int[4];
			string[] s = (v ?? "").Split('.');
			for (int i = 0; i < Math.Min(4, s.Length); i++) int.TryParse(s[i], out r[i]);
			return r;
		}

		public string VersionStatus(string version) =>
			CompareVersions(version, LowestVersion) < 0 ? "must_update" : CompareVersions(version, LatestVersion) < 0 ? "update_available" : "latest";

		public Account NewAccount(string type, string name, string nick)
		{
			var a = new Account { Id = NextAccountId(), Type = type, Nick = nick };
			a.Name = name ?? "guest" + a.Id;
			if (string.IsNullOrEmpty(a.Nick)) a.Nick = (type == "facebook" ? "F" : "G") + a.Id;
			Accounts[a.Name] = a;
			return a;
		}

		void Login(Session s, string zone, string name, ISFSObject p)
		{
			var reply = new JsonObject { ["t"] = "login", ["zone"] = zone, ["rooms"] = new JsonArray(), ["p"] = new JsonObject() };
			if (zone == SignupZone)
			{
				s.Zone = zone;
				s.Name = string.IsNullOrEmpty(name) ? "Guest#" + s.Id : name;
				s.LoginParams = p;
				reply["user"] = UserJson(s);
				s.Send(reply);
				Log("login " + zone + " " + s.Name + " " + p.GetUtfString("type_account") + " version=" + p.GetUtfString("version"));
				return;
			}
			string err = zone != GameZone ? "Zone " + zone + " does not exist" : s.Zone != null ? "Already logged in" : !Accounts.ContainsKey(name ?? "") ? "Unknown account " + name : null;
			if (err != null)
			{
				s.Send(new JsonObject { ["t"] = "loginError", ["msg"] = err });
				Log("login " + zone + " " + name + " -> " + err);
				return;
			}
			Account a = Accounts[name];
			Session old = ZoneUsers.FirstOrDefault(x => x.Account == a);
			if (old != null) Kick(old, ClientDisconnectionReason.KICK);
			s.Zone = zone;
			s.Name = a.Name;
			s.Account = a;
			s.LoginParams = p;
			a.LoginCount++;
			a.LastLogin = DateTime.UtcNow;
			reply["user"] = UserJson(s);
			reply["rooms"] = new JsonArray(Rooms.Values.Select(r => (JsonNode)RoomJson(r, false)).ToArray());
			s.Send(reply);
			LobbyLogin(a); // Lobby.cs: daily bonus, welcome gift
			PushUserVars(s);
			SendExt(s, "welcome_to_domino_99", Welcome(a));
			a.WelcomeBonus = false;
			Log("login " + zone + " " + a.Name + " (" + a.Type + ", user " + s.Id + (old != null ? ", previous session kicked" : "") + ") -> user variables, welcome_to_domino_99");
		}

		/// <summary>The user variables of an account's user (protocol §4.2).</summary>
		public List<UserVariable> UserVars(Account a)
		{
			var chip = new SFSObject();
			chip.PutLong("value", a.Chip);
			return new List<UserVariable>
			{
				new SFSUserVariable("type_account", a.Type),
				new SFSUserVariable("nick", a.Nick),
				new SFSUserVariable("level", a.Level),
				new SFSUserVariable("exp", a.Exp),
				new SFSUserVariable("exp_max", a.ExpMax),
				new SFSUserVariable("chip", chip),
				new SFSUserVariable("diamond", a.Diamond),
				new SFSUserVariable("ticket", a.Ticket),
				new SFSUserVariable("custom_photo_url", a.PhotoUrl),
				new SFSUserVariable("league_id", a.LeagueId),
				new SFSUserVariable("refuse_friend_req", a.RefuseFriendReq),
				new SFSUserVariable("kicked_noblind_alert", a.KickedNoblindAlert),
				new SFSUserVariable("kicked_idle_check_alert", a.KickedIdleCheckAlert),
			};
		}

		/// <summary>Sends all of the user's variables again, from the account.</summary>
		public void PushUserVars(Session s) => SetUserVars(s, UserVars(s.Account));

		public ISFSObject Welcome(Account a)
		{
			var o = new SFSObject();
			o.PutBool("has_welcomebonus", a.WelcomeBonus);
			o.PutBool("is_tutorial_done", a.TutorialDone);
			o.PutBool("is_first_login", a.LoginCount == 1);
			o.PutBool("is_judgementday", JudgementDay);
			o.PutBool("ximpay", Ximpay);
			o.PutUtfString("ximpay_url", XimpayUrl);
			o.PutUtfString("eventnews_url", EventNewsUrl);
			o.PutInt("change_nickname_cost", ChangeNicknameCost);
			o.PutInt("change_photo_cost", ChangePhotoCost);
			o.PutInt("max_friend", MaxFriend);
			o.PutInt("inroom_idle_check_client_term", IdleCheckMs);
			return o;
		}

		/// <summary>sign_up (zone BQSignup): finds or creates the account from the login's parameters, answers where the game server is.</summary>
		string SignUp(Session s, ISFSObject unused)
		{
			ISFSObject p = s.LoginParams;
			if (s.Zone != SignupZone) return s.Name + ": not in " + SignupZone + ", ignored";
			string type = p.GetUtfString("type_account"), device = p.GetUtfString("device_id") ?? "", what;
			Account a;
			int before = Accounts.Count;
			if (type == "facebook")
			{
				string fb = FacebookId(p.GetUtfString("fb_token"));
				a = Accounts.Values.FirstOrDefault(x => x.Type == "facebook" && x.FbId == fb);
				what = "facebook id=" + fb;
				if (a == null) { a = NewAccount("facebook", fb, null); a.FbId = fb; a.DeviceId = device; }
			}
			else
			{
				type = "guest";
				a = Accounts.Values.FirstOrDefault(x => x.Type == "guest" && x.DeviceId == device);
				what = "guest device=" + device;
				if (a == null) { a = NewAccount("guest", null, p.GetUtfString("nick")); a.DeviceId = device; }
			}
			string status = VersionStatus(p.GetUtfString("version"));
			var r = new SFSObject();
			r.PutUtfString("version_status", status);
			r.PutUtfString("account", a.Name);
			r.PutUtfString("type_account", a.Type);
			r.PutUtfString("gameserver_ip", Host);
			r.PutInt("gameserver_port", Port);
			SendExt(s, "sign_up", r);
			return what + " -> account=" + a.Name + (Accounts.Count > before ? " (new)" : "") + " version " + p.GetUtfString("version") + ": " + status;
		}
	}
}
