/*
 * Shows the daily bonus calendar and remembers how far the player has seen it. SetInfo fills item
 * i from bonus record i+1, writes the day message, then saves the server index, so the next
 * showing marks no day as new. When the popup was opened automatically, closing it moves on to the
 * lobby's event news check.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusPop : UIBasePop
{
	public static UIDailyBonusPop active;

	public UIDailyBonusListItem[] days = new UIDailyBonusListItem[7];

	public Text txtDayMsg;

	private bool bAutoShow;

	public override void Awake()
	{
		base.Awake();
		UIDailyBonusPop.active = this;
	}

	public void SetInfo(bool bAuto)
	{
		this.bAutoShow = bAuto;
		for (int i = 0; i < this.days.Length; i++)
		{
			this.days[i].SetInfo(BQSingleton<BQDataManager>.Instance.xlDailyBonus.GetData(i + 1));
		}
		// The second argument is days left: index 3 of 7 items gives 4.
		this.txtDayMsg.text = string.Format(LanguageManager.Instance.GetTextValue("DailyBonusPop.DayMsg"), BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx, this.days.Length - BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx);
		PlayerPrefs.SetInt("daily_bonus_index", BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx);
	}

	public override void ClearPop()
	{
		base.ClearPop();
		if (this.bAutoShow)
		{
			UIMainLobbyView.active.CheckEventNews();
		}
	}

	public void OnOkBtn()
	{
		ClearPop();
	}
}
