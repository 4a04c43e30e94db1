/*
 * Shows the player's profile in a popup with two radio tabs, player info and play record, each
 * panel simply activated or deactivated by its toggle handler. Photo and nickname updates are
 * forwarded to the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIMyInfoSlidingPop : UIBasePop
{
	/// <summary>
	/// 유저 정보 Radio Toggle
	/// </summary>
	public Toggle tglPlayerInfo;

	/// <summary>
	/// 게임 이력 Radio Toggle
	/// </summary>
	public Toggle tglPlayRecord;
	
	/// <summary>
	/// 유저 정보 탭 UI
	/// </summary>
	public UIPlayerInfoPan uiPlayerInfoPan;
	
	/// <summary>
	/// 게임 이력 탭 UI
	/// </summary>
	public UIPlayRecordPan uiPlayRecordPan;

	public static UIMyInfoSlidingPop active = null;

	public override void Awake()
	{
		base.Awake();

		active = this;
	}
	
	public void SetInfo(FriendInfo frInfo, PlayRecordInfo prInfo)
	{
		// Both panels are filled before the toggles are set, and the player-info tab is forced on
		// with the record tab off, so the popup always opens on player info.
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterMyProfile");
		uiPlayerInfoPan.SetInfo(frInfo);
		uiPlayRecordPan.SetInfo(frInfo, prInfo);

		tglPlayerInfo.isOn = true;
		tglPlayRecord.isOn = false;
	}

	public void OnPhotoChanged()
	{
		uiPlayerInfoPan.OnPhotoChanged();
		uiPlayRecordPan.OnPhotoChanged();
	}

	public void SetNickname(string strNickname)
	{
		uiPlayerInfoPan.SetNickname(strNickname);
	}
	
	public void OnPlayerInfoValueChanged(bool bOn)
	{
		if(bOn)
		{
			uiPlayerInfoPan.gameObject.SetActive(true);
		}
		else
			uiPlayerInfoPan.gameObject.SetActive(false);
	}
	
	public void OnPlayRecordValueChanged(bool bOn)
	{
		if(bOn)
		{
			uiPlayRecordPan.gameObject.SetActive(true);
		}
		else
			uiPlayRecordPan.gameObject.SetActive(false);
	}


	public void OnCloseBtn()
	{
		this.ClearPop();
	}
}
