// Part of the stand-in for the game's multiplayer server: the lobby's shop and paying, alerts, kick notices, time bonus, daily bonus, wheel and the third-party payment pages (HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Server
{
	public partial class Account
	{
		public bool ChipShopAlert = true, TicketShopAlert = true, DiaShopAlert = true; // on until that shop tab is checked
		public bool AlertQuest, AlertFriend, AlertDepo;                                // as last sent in alert_obj
		public DateTime TimeBonusClaimed = DateTime.MinValue;                         // never claimed: claimable at once
		public int DailyBonusIdx;                                                     // 0 = none yet, else the Xl_Daily_Bonus ind paid last
		public DateTime DailyBonusDay;
		public int WheelLevel = 1, WheelLevelSpins, WheelSpinsToday;
		public DateTime WheelDay;
		public readonly Dictionary<string, string> Payloads = new Dictionary<string, string>(); // issued, unused payload -> product id
	}

	public partial class GameServer
	{
		// Settings of the lobby.
		public bool Ximpay = true;
		public long TimeBonusTermSec = 600, TimeBonusChips = 10000;
		public int WheelSpinMax = 10;

		readonly SFSObject shop = LoadShop();
		readonly JsonArray wheelLevels = LobbyTable("Xl_wheel_level"), wheelWins = LobbyTable("Xl_wheel_win"), dailyBonus = LobbyTable("Xl_Daily_Bonus");
		readonly Random lobbyRandom = new Random();
		readonly Dictionary<string, string> payTokens = new Dictionary<string, string>(); // third-party payment token -> account name ("" if unknown)

		partial void AddLobbyCommands()
		{
			Commands["list_shop"] = ListShop;
			Commands["alert_obj"] = (s, p) => SendAlerts(s, "alert_obj");
			Commands["shop_alert_checked"] = ShopAlertChecked;
			Commands["off_kicked_noblind"] = (s, p) => { s.Account.KickedNoblindAlert = false; PushUserVars(s); return s.Name + ": kicked_noblind_alert off"; };
			Commands["off_kicked_idle_check"] = (s, p) => { s.Account.KickedIdleCheckAlert = false; PushUserVars(s); return s.Name + ": kicked_idle_check_alert off"; };
			Commands["buy_shop"] = BuyShop;
			Commands["google_payload"] = GooglePayload;
			Commands["google_deliver"] = GoogleDeliver;
			Commands["event_info"] = EventInfo;
			Commands["claim_timebonus"] = ClaimTimeBonus;
			Commands["wheel_info"] = WheelInfo;
			Commands["spin_wheel"] = SpinWheel;
		}

		// ---- data ----

		static SFSObject LoadShop()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Shop.json");
			if (!File.Exists(file)) { Console.WriteLine("[server] Shop.json not found: the shop is empty"); return (SFSObject)Wire.FromPlain(JsonNode.Parse("{\"shop_normal\":[],\"shop_cash\":[]}")); }
			return (SFSObject)Wire.FromPlain(JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }));
		}

		/// <summary>The "data" rows of the client's table Resources/{name}.json (the folder found by walking up from the program's or the current directory).</summary>
		static JsonArray LobbyTable(string name)
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string f = Path.Combine(d.FullName, "Resources", name + ".json");
					if (File.Exists(f)) return JsonNode.Parse(File.ReadAllText(f))["data"].AsArray();
				}
			Console.WriteLine("[server] Resources/" + name + ".json not found");
			return new JsonArray();
		}

		IEnumerable<ISFSObject> Products(string list)
		{
			ISFSArray a = shop.GetSFSArray(list);
			for (int i = 0; i < a.Size(); i++) yield return a.GetSFSObject(i);
		}

		JsonNode WheelLevel(int level) => wheelLevels.FirstOrDefault(r => (int)r["level"] == level);

		/// <summary>Adds chips, diamonds or tickets ("chip", "diamond"/"dia", "ticket") to the account; push the user variables afterwards.</summary>
		static void AddCurrency(Account a, string type, long n)
		{
			if (type == "chip") a.Chip += n;
			else if (type == "diamond" || type == "dia") a.Diamond += (int)n;
			else if (type == "ticket") a.Ticket += (int)n;
		}

		static long SecondsToMidnight() => (long)Math.Ceiling((DateTime.Now.Date.AddDays(1) - DateTime.Now).TotalSeconds);

		/// <summary>Seconds until the time bonus can be claimed; -1 once it can.</summary>
		long TimeBonusLeft(Account a)
		{
			double left = TimeBonusTermSec - (DateTime.UtcNow - a.TimeBonusClaimed).TotalSeconds;
			return left <= 0 ? -1 : (long)Math.Ceiling(left);
		}

		static void NewWheelDay(Account a)
		{
			if (a.WheelDay == DateTime.Now.Date) return;
			a.WheelDay = DateTime.Now.Date;
			a.WheelSpinsToday = 0;
		}

		/// <summary>Called at each game-zone login before the user variables go out: advances the daily bonus once a calendar day and pays it.
		/// The welcome chips are the welcome gift of the mailbox (Mail.cs); it is made at the first login.</summary>
		void LobbyLogin(Account a)
		{
			if (a.WelcomeBonus) MailboxOf(a);
			if (a.DailyBonusDay == DateTime.Now.Date || dailyBonus.Count == 0) return;
			a.DailyBonusDay = DateTime.Now.Date;
			a.DailyBonusIdx = a.DailyBonusIdx % dailyBonus.Count + 1;
			JsonNode row = dailyBonus.FirstOrDefault(r => (int)r["ind"] == a.DailyBonusIdx);
			if (row != null) AddCurrency(a, (string)row["type"], (long)row["count"]);
			Log("daily bonus " + a.Name + ": day " + a.DailyBonusIdx + (row != null ? ", " + (long)row["count"] + " " + (string)row["type"] : ""));
		}

		// ---- alerts ----

		/// <summary>Pushes alert_obj to each user in the lobby whose badges changed since they were last sent: a mission reward, a friend request or a mail waiting, or not.</summary>
		void RefreshAlerts()
		{
			foreach (Session s in ZoneUsers.Where(x => !x.Account.ServerOwned).ToArray())
				if (s.Account.AlertQuest != HasMissionToClaim(s.Account) || s.Account.AlertFriend != FriendRequests.Any(r => r.To == s.Account) || s.Account.AlertDepo != HasNewMail(s.Account))
					SendAlerts(s, "alert_obj");
		}

		/// <summary>Answers {alert_obj: AlertInfo with shop_alert: ShopAlertInfo}; the badges light for a mail, a mission reward or a friend request waiting.</summary>
		string SendAlerts(Session s, string cmd)
		{
			Account a = s.Account;
			bool quest = a.AlertQuest = HasMissionToClaim(a), friend = a.AlertFriend = FriendRequests.Any(r => r.To == a), depo = a.AlertDepo = HasNewMail(a);
			var shopAlert = new SFSObject();
			shopAlert.PutBool("has_chip_shop_alert", a.ChipShopAlert);
			shopAlert.PutBool("has_ticket_shop_alert", a.TicketShopAlert);
			shopAlert.PutBool("has_dia_shop_alert", a.DiaShopAlert);
			var o = new SFSObject();
			o.PutBool("alert_quest", quest);
			o.PutBool("alert_friend", friend);
			o.PutBool("alert_depo", depo);
			o.PutSFSObject("shop_alert", shopAlert);
			var r = new SFSObject();
			r.PutSFSObject("alert_obj", o);
			SendExt(s, cmd, r);
			return s.Name + ": quest=" + quest + " friend=" + friend + " depo=" + depo + " shop chip=" + a.ChipShopAlert + " ticket=" + a.TicketShopAlert + " diamond=" + a.DiaShopAlert;
		}

		string ShopAlertChecked(Session s, ISFSObject p)
		{
			string type = p.GetUtfString("type_shop");
			if (type == "chip") s.Account.ChipShopAlert = false;
			else if (type == "ticket") s.Account.TicketShopAlert = false;
			else if (type == "diamond") s.Account.DiaShopAlert = false;
			return type + " checked; " + SendAlerts(s, "shop_alert_checked");
		}

		// ---- shop and paying ----

		string ListShop(Session s, ISFSObject p)
		{
			var r = new SFSObject();
			r.PutSFSArray("shop_normal", shop.GetSFSArray("shop_normal"));
			r.PutSFSArray("shop_cash", shop.GetSFSArray("shop_cash"));
			SendExt(s, "list_shop", r);
			return s.Name + ": " + shop.GetSFSArray("shop_normal").Size() + " normal, " + shop.GetSFSArray("shop_cash").Size() + " cash products";
		}

		/// <summary>buy_shop {id}: a chip (product_type 1) or ticket (2) product paid with diamonds.</summary>
		string BuyShop(Session s, ISFSObject p)
		{
			Account a = s.Account;
			int id = p.GetInt("id");
			ISFSObject pr = Products("shop_normal").FirstOrDefault(x => x.GetInt("id") == id && x.GetInt("on_sale") == 1);
			if (pr == null) { SendError(s, "buy_shop", "Error.ItemNotFound"); return s.Name + ": product " + id + " not found"; }
			int price = pr.GetInt("product_price");
			if (a.Diamond < price) { SendError(s, "buy_shop", "Error.NotEnoughDiamond"); return s.Name + ": product " + id + " costs " + price + " diamonds, has " + a.Diamond; }
			long amount = pr.GetLong("product_amount") + pr.GetLong("product_bonus");
			string type = pr.GetInt("product_type") == 2 ? "ticket" : "chip";
			a.Diamond -= price;
			AddCurrency(a, type, amount);
			PushUserVars(s);
			SendExt(s, "buy_shop", new SFSObject());
			return s.Name + ": product " + id + ", " + price + " diamonds -> " + amount + " " + type + "s";
		}

		/// <summary>google_payload {productId}: issues a payload for a cash product and keeps it for the account until delivered.</summary>
		string GooglePayload(Session s, ISFSObject p)
		{
			string id = p.GetUtfString("productId");
			if (!Products("shop_cash").Any(x => x.GetUtfString("id") == id && x.GetInt("on_sale") == 1)) { SendError(s, "google_payload", "Error.ItemNotFound"); return s.Name + ": product " + id + " not found"; }
			string payload = Guid.NewGuid().ToString("N");
			s.Account.Payloads[payload] = id;
			var r = new SFSObject();
			r.PutUtfString("productId", id);
			r.PutUtfString("google_payload", payload);
			SendExt(s, "google_payload", r);
			return s.Name + ": " + id + " payload " + payload;
		}

		/// <summary>google_deliver {google_receipt: {"orderId","productId","developerPayload"}}: delivers a paid product once, for a payload this server issued to the account.</summary>
		string GoogleDeliver(Session s, ISFSObject p)
		{
			Account a = s.Account;
			string receipt = p.GetUtfString("google_receipt"), order = null, id = null, payload = null;
			try
			{
				JsonNode j = JsonNode.Parse(receipt ?? "");
				order = (string)j["orderId"]; id = (string)j["productId"]; payload = (string)j["developerPayload"];
			}
			catch (Exception) { }
			ISFSObject pr = Products("shop_cash").FirstOrDefault(x => x.GetUtfString("id") == id);
			if (payload == null || !a.Payloads.TryGetValue(payload, out string issuedFor) || issuedFor != id || pr == null)
			{
				SendError(s, "google_deliver", "Error.PurchaseFailed");
				return s.Name + ": receipt refused (unknown or used payload, or wrong product): " + receipt;
			}
			a.Payloads.Remove(payload);
			int amount = pr.GetInt("product_amount") + pr.GetInt("product_bonus");
			bool dia = pr.GetInt("product_type") == 1;
			AddCurrency(a, dia ? "diamond" : "chip", amount);
			PushUserVars(s);
			var r = new SFSObject();
			r.PutInt("deliver_type", dia ? 1 : 2);
			r.PutInt("deliver_amount", amount);
			SendExt(s, "google_deliver", r);
			return s.Name + ": order " + order + ", " + id + " -> " + amount + (dia ? " diamonds" : " chips");
		}

		// ---- bonuses and the wheel ----

		string EventInfo(Session s, ISFSObject p)
		{
			Account a = s.Account;
			NewWheelDay(a);
			var r = new SFSObject();
			r.PutLong("time_bonus_term_max", TimeBonusTermSec);
			r.PutLong("time_bonus_resets_in", TimeBonusLeft(a));
			r.PutLong("weekly_bonus_resets_in", SecondsToMidnight());
			r.PutInt("last_weekly_bonus_idx", a.DailyBonusIdx);
			r.PutInt("wheel_today_spin_count", a.WheelSpinsToday);
			r.PutInt("wheel_today_spin_max", WheelSpinMax);
			r.PutLong("daily_wheel_resets_in", SecondsToMidnight());
			SendExt(s, "event_info", r);
			return s.Name + ": time bonus in " + TimeBonusLeft(a) + " s, daily bonus day " + a.DailyBonusIdx + ", wheel " + a.WheelSpinsToday + "/" + WheelSpinMax;
		}

		string ClaimTimeBonus(Session s, ISFSObject p)
		{
			Account a = s.Account;
			long left = TimeBonusLeft(a);
			if (left > 0) { SendError(s, "claim_timebonus", "Error.TimeBonusNotReady"); return s.Name + ": not ready, " + left + " s left"; }
			a.TimeBonusClaimed = DateTime.UtcNow;
			a.Chip += TimeBonusChips;
			PushUserVars(s);
			var r = new SFSObject();
			r.PutLong("time_bonus_term_max", TimeBonusTermSec);
			r.PutLong("time_bonus_resets_in", TimeBonusLeft(a));
			r.PutLong("reward_amount", TimeBonusChips);
			SendExt(s, "claim_timebonus", r);
			return s.Name + ": " + TimeBonusChips + " chips, next in " + TimeBonusTermSec + " s";
		}

		SFSObject WheelState(Account a)
		{
			var r = new SFSObject();
			r.PutInt("wheel_level", a.WheelLevel);
			r.PutInt("wheel_today_spin_count", a.WheelSpinsToday);
			r.PutInt("wheel_today_spin_max", WheelSpinMax);
			r.PutLong("daily_wheel_resets_in", SecondsToMidnight());
			return r;
		}

		string WheelInfo(Session s, ISFSObject p)
		{
			NewWheelDay(s.Account);
			SendExt(s, "wheel_info", WheelState(s.Account));
			return s.Name + ": level " + s.Account.WheelLevel + ", " + s.Account.WheelSpinsToday + "/" + WheelSpinMax + " spins today";
		}

		/// <summary>A spin costs the level's tickets, pays base_chip x X of a slot drawn by ratio_pct and raises the level after lvup_spin spins.</summary>
		string SpinWheel(Session s, ISFSObject p)
		{
			Account a = s.Account;
			NewWheelDay(a);
			JsonNode lv = WheelLevel(a.WheelLevel);
			if (a.WheelSpinsToday >= WheelSpinMax) { SendError(s, "spin_wheel", "Error.NotEnoughSpin"); return s.Name + ": no spins left today"; }
			if (lv == null || wheelWins.Count == 0) { SendError(s, "spin_wheel", "Error.Server"); return s.Name + ": no wheel data for level " + a.WheelLevel; }
			int cost = (int)lv["ticket"];
			if (a.Ticket < cost) { SendError(s, "spin_wheel", "Error.NotEnoughTicket"); return s.Name + ": spin costs " + cost + " tickets, has " + a.Ticket; }
			int roll = lobbyRandom.Next(wheelWins.Sum(w => (int)w["ratio_pct"]));
			JsonNode slot = wheelWins.First(w => (roll -= (int)w["ratio_pct"]) < 0);
			long win = (long)lv["base_chip"] * (int)slot["X"];
			a.Ticket -= cost;
			a.Chip += win;
			a.WheelSpinsToday++;
			a.WheelLevelSpins++;
			int lvup = (int)lv["lvup_spin"];
			bool up = lvup > 0 && a.WheelLevelSpins >= lvup && WheelLevel(a.WheelLevel + 1) != null;
			if (up) { a.WheelLevel++; a.WheelLevelSpins = 0; }
			PushUserVars(s);
			SFSObject r = WheelState(a);
			r.PutBool("has_wheel_lv_up", up);
			r.PutLong("win_amount", win);
			r.PutInt("wheel_num", (int)slot["number"]);
			SendExt(s, "spin_wheel", r);
			CountMission(a, "spin_wheel", 1);
			return s.Name + ": " + cost + " tickets, slot " + (int)slot["number"] + " X" + (int)slot["X"] + " -> " + win + " chips, " + a.WheelSpinsToday + "/" + WheelSpinMax + (up ? ", wheel level up to " + a.WheelLevel : "");
		}

		// ---- the third-party payment pages (HTTP on loopback; nothing is ever paid there) ----

		/// <summary>getToken4Payment.php?params=-||tfb||-||-||-||-||-||device||-||- answers a token (the whole body);
		/// payments.html?params=-||tfb||-||-||-||-||-||device||platform||-||token&amp;svcCd=..&amp;via=.. answers the payment page.</summary>
		int PaymentPage(string path, string prms, out string type, out string body)
		{
			string[] f = prms.Split("||");
			type = "text/plain";
			if (path.EndsWith("/getToken4Payment.php") && f.Length >= 8)
			{
				Account a = Accounts.Values.FirstOrDefault(x => x.DeviceId == f[7] && x.DeviceId != "") ?? Accounts.Values.FirstOrDefault(x => x.Type == "facebook" && "tfb" + x.FbId == f[1]);
				body = Guid.NewGuid().ToString("N");
				payTokens[body] = a?.Name ?? "";
				Log("payment token " + body + " for " + (a?.Name ?? "an unknown account") + " (device " + f[7] + ")");
				return 200;
			}
			if (path.EndsWith("/payments.html") && f.Length >= 11 && payTokens.TryGetValue(f[10].Split('&')[0], out string name))
			{
				Account a = Accounts.GetValueOrDefault(name);
				type = "text/html";
				body = "<html><head><title>Payment</title></head><body><h1>Buy diamonds</h1><p>" + WebUtility.HtmlEncode(a?.Nick ?? "unknown account") + "</p><ul>"
					+ string.Concat(Products("shop_cash").Where(x => x.GetInt("on_sale") == 1 && x.GetInt("product_type") == 1).Select(x =>
						"<li>" + (x.GetInt("product_amount") + x.GetInt("product_bonus")) + " diamonds: " + WebUtility.HtmlEncode(x.GetUtfString("list_price_idr_web")) + "</li>"))
					+ "</ul><p>Payment by phone credit is not available here: nothing will be charged.</p></body></html>";
				Log("payment page for " + (a?.Name ?? "an unknown account"));
				return 200;
			}
			body = "not found";
			return path.EndsWith(".php") || path.EndsWith(".html") ? 400 : 404;
		}
	}
}
