/*
 * Wraps an Sfs2X room and reads its room variables again on every property access, converting them
 * to ints, longs, strings, lists and dictionaries. Some getters return 0 or an empty string when a
 * variable is missing, while others call into the variable directly and so require it to be set.
 * Chip amounts such as blind, buy-in and prize are stored as objects holding a long under "value".
 * Seat data comes from "seat_map" plus one "SEAT_n" variable per seat. total_betting_pots is only
 * refreshed as a side effect of reading betting_pots.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;

public class RoomInfo {

	/// <summary>
	/// Set only by the constructor; every getter reads through it.
	/// </summary>
	Sfs2X.Entities.Room		room;
	Xl_RoomType				roomType;

	public RoomInfo(Sfs2X.Entities.Room rm)
	{
		room = rm;
	}

#region Public Method
//  --------------------------
//  Base Information (Property)
//  --------------------------
	public	int				room_id					{	get {return room.Id;}}						// 방 번호
	public	int				userCount				{	get {return room.UserCount;}}				// 방의 유저 수
	public	int				maxUsers				{	get {return room.MaxUsers;}}				// 방 최대 유저 수
	// 토너먼트 관련
	public	int				max_player				{	get {return room.GetVariable("max_player").GetIntValue();}}				// 최대 참여자
	/// <summary>
	/// Returns 0 when the room has no "room_type" variable; league_id below follows the same
	/// fallback.
	/// </summary>
	public	int				room_type
	{	
		get 
		{
			RoomVariable roomVar = room.GetVariable("room_type");
			if (roomVar != null)
			{
				return roomVar.GetIntValue();
			}
			return 0;
		}
	}

	public	int				league_id
	{	
		get
		{
			RoomVariable roomVar = room.GetVariable("league_id");
			if (roomVar != null)
			{
				return roomVar.GetIntValue();
			}
			return 0;
		}
	}				// 리그 ID
	
	// 노멀/개인 방 관련
	public	long			blind_amount
	{	
		get
		{
			// The variable must exist; only a null inner object gives 0.
			ISFSObject isfs = room.GetVariable("blind_amount").GetSFSObjectValue();
			if (isfs != null)
			{
				return isfs.GetLong("value");
			}
			return 0L;
		}
	}				// 블라인드
	/// <summary>
	/// Same wrapped "value" layout as blind_amount, as is current_bet_amount below.
	/// </summary>
	public	long			buy_in
	{
		get
		{
			ISFSObject isfs = room.GetVariable("buy_in").GetSFSObjectValue();
			if (isfs != null)
			{
				return isfs.GetLong("value");
			}
			return 0L;
		}
	}	// 바이인 금액
	public	long			current_bet_amount
	{
		get
		{
			ISFSObject isfs = room.GetVariable("current_bet_amount").GetSFSObjectValue();
			if (isfs != null)
			{
				return isfs.GetLong("value");
			}
			return 0L;
		}
	}	// 현재 베팅해야 할 가격

	/// <summary>
	/// Empty string when the "mode" variable is missing.
	/// </summary>
	public	string				mode
	{
		get
		{
			RoomVariable roomVar = room.GetVariable("mode");
			if (roomVar != null)
			{
				return roomVar.GetStringValue();
			}
			return string.Empty;
		}
	}					// "level"/"rich" 중 하나

	public	string			speed
	{
		get
		{
			RoomVariable roomVar = room.GetVariable("speed");
			if (roomVar != null)
			{
				return roomVar.GetStringValue();
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Derived from the "speed" variable: "normal" gives 11, "fast" gives 6, any other value or a
	/// missing variable gives 8.
	/// </summary>
	public float raise_dur
	{
		get
		{
			RoomVariable roomVar = room.GetVariable("speed");
			if (roomVar != null)
			{
				switch(roomVar.GetStringValue())
				{
				case "normal":
					return 11f;
				case "fast":
					return 6f;
				default:
					return 8f;
				}
			}
			return 8f;
		}
	}

	/// <summary>
	/// Returns null when no user with that id is in the room; otherwise a new UserInfo on each
	/// call.
	/// </summary>
	public UserInfo GetUserInfo(int nUserId)
	{
		UserInfo userInfo = null;
		Sfs2X.Entities.User user = room.GetUserById(nUserId);
		if (user != null)
		{
			userInfo = new UserInfo(user);
		}
		return userInfo;
	}

	/// <summary>
	/// Returns null, not an empty list, when UserCount is 0, so callers must check for null.
	/// </summary>
	public List<UserInfo> GetUserInfoList()
	{
		List<UserInfo> lstUserInfo = null;
		if (room.UserCount > 0)
		{
			lstUserInfo = new List<UserInfo>();
			for(int i = 0; i < room.UserList.Count; i++)
				lstUserInfo.Add(new UserInfo(room.UserList[i]));
		}
		return lstUserInfo;
	}

	/// <summary>
	/// Like GetUserInfoList, null when there are no spectators.
	/// </summary>
	public List<UserInfo> GetSpectatorList()
	{
		List<UserInfo> lstUserInfo = null;
		if (room.SpectatorCount > 0)
		{
			lstUserInfo = new List<UserInfo>();
			for(int i = 0; i < room.SpectatorList.Count; i++)
				lstUserInfo.Add(new UserInfo(room.SpectatorList[i]));
		}
		return lstUserInfo;
	}

	/// <summary>
	/// Requires "game_status" to be set, as do boss_seat, current_turn_seat and round.
	/// </summary>
	public string			game_status		{	get {return room.GetVariable("game_status").GetStringValue();}}

	/// <summary>
	/// Builds a new map on every access; e.g. key "3" with value 1024 becomes seat 3 held by user
	/// 1024. Empty when "seat_map" is missing.
	/// </summary>
	public	Dictionary<int, int>	seat_map
	{
		get
		{
			Dictionary<int, int> ret = new Dictionary<int, int>();
			RoomVariable roomVar = room.GetVariable("seat_map");
			if (roomVar != null)
			{
				ISFSObject isfs = (SFSObject)(roomVar).Value;
				string[]	strKeys = isfs.GetKeys();
				foreach(string strKey in strKeys)
				{
					// int.Parse throws if a key is not a decimal number.
					ret.Add(int.Parse(strKey), isfs.GetInt(strKey));
				}
			}
			return ret;
		}
	}	// 좌석정리 (seat index, user id)
	
	/// <summary>
	/// Only seats listed in seat_map that also have a "SEAT_n" variable are returned, in seat_map
	/// enumeration order.
	/// </summary>
	public List<sUserSeat> GetUserSeats()
	{
		List<sUserSeat> userSeats = new List<sUserSeat>();
		foreach(KeyValuePair<int, int> pair in seat_map)
		{
			RoomVariable roomVar = room.GetVariable("SEAT_" + pair.Key.ToString());
			if (roomVar != null)
			{
				userSeats.Add(GetUserSeat((pair.Key).ToString()));
			}
		}
		return userSeats;
	}

	/// <summary>
	/// seatIndex stays -1 when the "SEAT_" variable or its object is missing, which is how callers
	/// detect an empty seat.
	/// </summary>
	public	sUserSeat GetUserSeat(string strSeatIdx)
	{
		sUserSeat	ret = new sUserSeat();
		ret.seatIndex = -1;
		
		RoomVariable roomVar = room.GetVariable("SEAT_" + strSeatIdx);
		if (roomVar != null)
		{
			ISFSObject isfs = (SFSObject)roomVar.Value;

			if (isfs != null)
			{
				ret.seatIndex = int.Parse(strSeatIdx);
				ret.userId = isfs.GetInt("id");
				ret.userPot = isfs.GetLong("pot");
				ret.isPlaying = isfs.GetBool("is_playing");
				ret.doneBetting = isfs.GetBool("done_betting");
				ret.lastBetAmount = isfs.GetLong("last_bet_amount");
				ret.doneConfirm = isfs.GetBool("done_confirm");
				ret.chip = isfs.GetLong("chip");
				ret.bankChip = isfs.GetLong("bank_chip");
				ret.cardCount = isfs.GetInt("card_count");
				ret.autofoldCount = isfs.GetInt("autofold_count");
				ret.isAfk = isfs.GetBool("is_afk");
				ret.is_bankrupted=isfs.GetBool("is_bankrupted");
				ret.crown_id = isfs.GetUtfString("crown_id");
				ret.nick = isfs.GetUtfString("nick");
				ret.league_rank=isfs.GetInt("league_rank");
				ret.league_score=isfs.GetLong("league_score");
			}
		}
		return ret;
	}

	/// <summary>
	/// Written only by the betting_pots getter.
	/// </summary>
	long	_total_betting_pots	;

	public	List<sBettingPot>	betting_pots
	{
		get
		{
			List<sBettingPot> ret = null;
			// Reset before the null checks, so a missing room or variable leaves the total at 0.
			_total_betting_pots = 0;

			if (room == null)
				return null;

			RoomVariable roomVar = room.GetVariable("betting_pots");
			if (roomVar == null)
				return null;

			ISFSObject isfs = roomVar.GetSFSObjectValue();
			if (isfs != null)
			{
				ret = new List<sBettingPot>();
				string[]	strKeys = isfs.GetKeys();
				foreach(string strKey in strKeys)
				{
					ISFSObject isfsPot = isfs.GetSFSObject(strKey);
					// Empty pot objects are skipped and add nothing to the total.
					if (isfsPot.Size()>0)
					{
						sBettingPot		bettingPot;
						bettingPot.eachBettedAmount	= isfsPot.GetLong("pot_limit");
						bettingPot.players			= isfsPot.GetIntArray("pot_players");
						bettingPot.deadChip			= isfsPot.GetLong("dead_chip");
						// Every pot adds to the total, e.g. limit 100 × 3 players + 50 dead = 350.
						_total_betting_pots	+= bettingPot.eachBettedAmount*bettingPot.players.Length + bettingPot.deadChip;
						ret.Add(bettingPot);
					}
				}
			}
			return ret;
		}
	}
	/// <summary>
	/// Holds the value from the last betting_pots read; read betting_pots first or this may be
	/// stale.
	/// </summary>
	public long			total_betting_pots	{	get	{	return _total_betting_pots;	}	}

	public	int			boss_seat
	{
		get {
			return room.GetVariable("boss_seat").GetIntValue();
		}
	}
	public	int			current_turn_seat	{	get	{	return room.GetVariable("current_turn_seat").GetIntValue();	}}
	public	int			round
	{
		get 
		{
			return room.GetVariable("round").GetIntValue();
		}
	}	// 0 ~ 4
	/// <summary>
	/// Same wrapped "value" layout as blind_amount.
	/// </summary>
	public long			winner_prize
	{
		get
		{
			ISFSObject isfs = room.GetVariable("winner_prize").GetSFSObjectValue();
			if (isfs != null)
			{
				return isfs.GetLong("value");
			}
			return 0L;
		}
	}			// 우승자 예측 상금
#endregion
}
