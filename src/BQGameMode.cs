/*
 * Defines the hooks shared by every table controller, with empty or neutral defaults that
 * subclasses override. Awake publishes the instance as the static active, and the scenes forward
 * the server's room, hand and betting commands to it. A few shared fields carry the seat
 * reservations, the room blind and the local player's last call amount.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the table controllers (network, tournament, tutorial). active is the table of the
/// loaded game scene; the scenes hand it the server's commands.
/// </summary>
public class BQGameMode : MonoBehaviour
{
	/// <summary>
	/// Set by each controller's Awake, so the one that woke last is used. A subclass that overrides
	/// Awake must call base.Awake, or active keeps pointing at the previous table.
	/// </summary>
	public static BQGameMode active;

	/// <summary>Where dealt bones fly from.</summary>
	public RectTransform dealStart;

	[HideInInspector]
	public bool bReserveSitup = false;
	[HideInInspector]
	public bool bReserveSitdown = false;
	[HideInInspector]
	public long roomBlindGold = 0;

	/// <summary>The local player's call amount at its last turn.</summary>
	protected long _curRaiseGold = 0;
	/// <summary>The gathered pot, from the room's betting_pots.</summary>
	protected long _totalPot = 0;

	/// <summary>
	/// A read-only view for the UI; only subclasses change _curRaiseGold.
	/// </summary>
	public long curraisegold
	{
		get { return _curRaiseGold; }
	}

	public virtual void Awake()
	{
		active = this;
	}

	public virtual void Start()
	{
	}

	public virtual void InitGame(List<UserInfo> players)
	{
	}

	public virtual int GetMaxPlayer()
	{
		// The base table has no seats: GetMaxPlayer gives 0 and GetPlayerSeat below gives null.
		// Callers on a subclass that does not override these must handle that.
		return 0;
	}

	public virtual string GetNextGameStatus(string laststr)
	{
		// The default is an empty status, meaning no next status.
		return string.Empty;
	}

	public virtual BQGamePlayer GetPlayerSeat(int seatidx)
	{
		return null;
	}

	public virtual bool IsOwnerSpectator()
	{
		// False by default: the base controller never treats its owner as a spectator.
		return false;
	}

	// ---- room ----
	public virtual void NetworkRoomCreated()
	{
	}

	public virtual void ApplyRoomVariableAtJoinTime()
	{
	}

	public virtual void OnServerCmd_RoomVarUpdate(List<string> changedKeys)
	{
	}

	public virtual void OnServerCmd_SitDown(int userid)
	{
	}

	public virtual void OnServerCmd_SitUp(int userid)
	{
	}

	public virtual void SendToServer_SitDown(BQNetPlayer_Classic netpc)
	{
	}

	public virtual void ShowChatBalloon(int userid, string strMsg)
	{
	}

	public virtual void OnServerCmd_InRoomLevelUp(int nUserId, int nLevel)
	{
	}

	public virtual void OnServerCmd_UseTableItem(Xl_table_Item.Data data, int nSenderSeat, int nTargetSeat)
	{
	}

	public virtual void OnServerCmd_TipDealer(int nSeat)
	{
	}

	public virtual void OnServerCmd_NoticeRefillBuyin(long refill_amount, long bank_chip)
	{
	}

	public virtual void OnServerCmd_BlindUpdate(long nBlindAmount)
	{
	}

	public virtual void OnServerCmd_RefilledSeat(int nSeatNum)
	{
	}

	// ---- hands ----
	public virtual void OnServerCmd_MyHand(List<int[]> handList)
	{
	}

	public virtual void OnServerCmd_LastHand(int[] lastCard)
	{
	}

	public virtual void OnServerCmd_ResendHand(List<int[]> handList)
	{
	}

	public virtual void SendConfirmHand(int[] handOrder)
	{
	}

	public virtual void OnServerCmd_OpenHands(Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult, int[] winners, int[] fronthandwinners, int[] backhandwinners)
	{
	}

	public virtual void OpenHands()
	{
	}

	// ---- betting ----
	public virtual void OnServerCmd_NoticeBettingTurn(List<string> optionList, int nBettingSeat, long nRaiseMax)
	{
	}

	public virtual void OnServerCmd_NoticeBettingAction(int nBetterId, int nSeatNum, string strBetType, long nRaiseAmount, bool bAllIn)
	{
	}

	public virtual void OnServerCmd_NoticeBetDeadline(long deadline)
	{
	}

	/// <summary>The local player's bet, from its buttons.</summary>
	public virtual void SendPlayerBettingEnd(UserInfo target, string bt, long gold)
	{
	}

	public virtual void NetPlayerRaise(UserInfo raiselayer, long gold)
	{
	}

	public virtual void RaiseTurnOver()
	{
	}

	public virtual void GatherChipFinish()
	{
	}
}
