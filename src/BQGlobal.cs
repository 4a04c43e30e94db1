using UnityEngine;

/// <summary>
/// Shared enums, colours and timings of the game.
/// </summary>
public static class BQGlobal
{
	public enum eRoomListSortType
	{
		RLST_NONE,
		RLST_ROOM_ID_ASC, RLST_ROOM_ID_DES,
		RLST_MODE_ASC, RLST_MODE_DES,
		RLST_BLIND_ASC, RLST_BLIND_DES,
		RLST_SPEED_ASC, RLST_SPEED_DES,
		RLST_PLAYERS_ASC, RLST_PLAYERS_DES,
	}

	public enum eReserveBetType { RT_NONE, RT_FOLD, RT_CHECK, RT_CALL, RT_CALLANY, RT_ALLIN }

	public enum eShopTabType { STT_NONE, STT_CHIP, STT_DIAMOND, STT_TICKET }

	public enum eAlarmType { AT_NONE, AT_MISSION, AT_REQUEST_FRIEND, AT_LEVELUP }

	public static Color32 fntColorGray2 = new Color32(160, 160, 160, 255);
	public static Color32 fntColorRed1 = new Color32(255, 80, 80, 255);
	public static Color32 fntColorYellow1 = new Color32(255, 210, 0, 255);
	public static Color32 fntColorYellow2 = new Color32(255, 236, 140, 255);

	// Colours of the status balloon over a seat.
	public static Color instatur_bet = new Color(0.9f, 0.6f, 0.1f);
	public static Color instatur_check = new Color(0.2f, 0.7f, 0.3f);
	public static Color instatur_fold = new Color(0.5f, 0.5f, 0.5f);
	public static Color instatur_done = new Color(0.2f, 0.5f, 0.9f);
	public static Color instatur_submitwait = new Color(0.7f, 0.7f, 0.7f);

	// A dealt tile flies for DealFlyTime seconds, closing in at DealFlySpeed (per second) at first.
	public static float DealFlySpeed = 10f;
	public static float DealFlyTime = 0.4f;

	/// <summary>
	/// The chip picture for a digit's place value (1 for units up to 15), from the sprite set's
	/// chipimage.
	/// </summary>
	public static Sprite GetUnitImg(int nUnit)
	{
		Sprite[] chips = BQSingleton<BQDataManager>.Instance.spriteSet.chipimage;
		return chips[Mathf.Clamp(nUnit - 1, 0, chips.Length - 1)];
	}
}
