// Stand-in for the game's multiplayer server: what players send each other at a table besides their bets (emoticons, table items,
// tips for the dealer) and the bots' chat lines. Settled here:
// - emoticon {emo_string} from a seated player -> emoticon {seat_num, emo_string} to the room.
// - use_table_item {target_seat (-1 = every seat, 99 = the dealer), item_id}: the item's price (Resources/Xl_table_Item.json; times the
//   seats taken when sent to every seat) is paid from the sender's bank (bank_chip = the account's chips), then
//   use_table_item {item_id, sender_seat, target_seat} to the room, the sender's SEAT_n and user variables.
//   Errors: a spectator Error.CannotGift, an unknown item Error.ItemNotFound, an empty target seat Error.InvalidRequest,
//   a price above the bank TableItem.CanNotBuy.
// - tip_dealer {}: a seated player tips the dealer the table's blind from its bank -> tip_dealer {sender_seat} to the room.
// - Every BotLineMs one bot at a table with a human says a line (PUBLIC_MESSAGE) or, one time in four, tips the dealer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Server
{
	public partial class GameServer
	{
		public const int DealerSeat = 99;
		public int BotLineMs = 40000;
		static readonly string[] BotLines = { "Good luck!", "Nice hand!", "Hurry up, please.", "Wow!", "Thank you!" };
		readonly JsonArray tableItems = LobbyTable("Xl_table_Item");
		readonly HashSet<Table> botLineTables = new HashSet<Table>();   // the tables whose bots are talking

		partial void AddTableExtraCommands()
		{
			Commands["emoticon"] = Emoticon;
			Commands["use_table_item"] = UseTableItem;
			Commands["tip_dealer"] = (s, p) => TipDealer(s, TableOf(s));
			RoomJoined += (s, r) => { if (r.Table != null && !s.IsBot && botLineTables.Add(r.Table)) Later(BotLineMs, () => BotLine(r.Table)); };
		}

		string Emoticon(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			string emo = p.GetUtfString("emo_string");
			if (seat == null || string.IsNullOrEmpty(emo)) return s.Name + ": not seated or no emoticon, ignored";
			var o = new SFSObject();
			o.PutInt("seat_num", seat.Index);
			o.PutUtfString("emo_string", emo);
			SendExt(t.Humans, "emoticon", o, t.Room);
			return s.Name + " seat " + seat.Index + ": " + emo;
		}

		string UseTableItem(Session s, ISFSObject p)
		{
			Table t = TableOf(s);
			Seat seat = t?.SeatOf(s);
			int target = p.GetInt("target_seat"), id = p.GetInt("item_id");
			JsonNode item = tableItems.FirstOrDefault(x => (int)x["item_id"] == id);
			string err = seat == null ? "Error.CannotGift" : item == null ? "Error.ItemNotFound"
				: target != -1 && target != DealerSeat && (target < 0 || target >= t.MaxPlayer || t.Seats[target] == null) ? "Error.InvalidRequest" : null;
			long cost = item == null || t == null ? 0 : (long)item["item_price"] * (target == -1 ? t.Taken.Count() : 1);
			if (err == null && cost > s.Account.Chip) err = "TableItem.CanNotBuy";
			if (err != null)
			{
				SendError(s, "use_table_item", err);
				return s.Name + " item " + id + " to seat " + target + ": " + err;
			}
			s.Account.Chip -= cost;
			var o = new SFSObject();
			o.PutInt("item_id", id);
			o.PutInt("sender_seat", seat.Index);
			o.PutInt("target_seat", target);
			SendExt(t.Humans, "use_table_item", o, t.Room);
			SetRoomVars(t.Room, new[] { seat.Var() });
			PushUserVars(s);
			return s.Name + " seat " + seat.Index + " sends item " + id + " to seat " + target + " for " + cost + ", bank " + s.Account.Chip;
		}

		/// <summary>A seated player (or bot) tips the dealer the table's blind from its bank.</summary>
		public string TipDealer(Session s, Table t)
		{
			Seat seat = t?.SeatOf(s);
			if (seat == null || s.Account.Chip < t.Blind) return s.Name + ": not seated or too few chips, no tip";
			s.Account.Chip -= t.Blind;
			var o = new SFSObject();
			o.PutInt("sender_seat", seat.Index);
			SendExt(t.Humans, "tip_dealer", o, t.Room);
			SetRoomVars(t.Room, new[] { seat.Var() });
			if (!s.IsBot) PushUserVars(s);
			return s.Name + " seat " + seat.Index + " tips the dealer " + t.Blind;
		}

		/// <summary>A bot of the table says a line (or tips the dealer), then again after BotLineMs while a human is there.</summary>
		void BotLine(Table t)
		{
			if (t.Closed || !t.Humans.Any()) { botLineTables.Remove(t); return; }
			Seat[] bots = t.Taken.Where(x => x.Bot).ToArray();
			if (bots.Length > 0)
			{
				Seat bot = bots[Random.Shared.Next(bots.Length)];
				if (Random.Shared.Next(4) == 0) Log("table " + t.Room.Id + ": " + TipDealer(bot.User, t));
				else BotSays(bot, BotLines[Random.Shared.Next(BotLines.Length)]);
			}
			Later(BotLineMs, () => BotLine(t));
		}

		/// <summary>A PUBLIC_MESSAGE from a bot's seat to its room.</summary>
		public void BotSays(Seat bot, string line)
		{
			GameRoom r = bot.User.Rooms.FirstOrDefault(x => x.Table != null);
			if (r == null) return;
			Broadcast(r.Users.Keys, new JsonObject { ["t"] = "pubmsg", ["r"] = r.Id, ["u"] = bot.User.Id, ["msg"] = line });
			Log("table " + r.Id + ": " + bot.User.Name + " says " + line);
		}
	}
}
