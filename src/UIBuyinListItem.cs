/*
 * Shows one buy-in choice for a room type and handles its selection. SetInfo fills the amount and
 * blind texts from a room-type record and keeps the record, so the getters can report its id and
 * blind. A tap clears every item in whichever room popup is open, then selects this one, so one
 * item stays highlighted.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIBuyinListItem : MonoBehaviour
{
	public GameObject goSelected;

	public Text txtBuyinTitle;

	public Text txtBuyinAmount;

	public Text txtBlind;

	public Color32 colorUnselected = BQGlobal.fntColorGray2;

	public Color32 colorBuyinText = BQGlobal.fntColorRed1;

	public Color32 colorBuyinAmount = BQGlobal.fntColorYellow2;

	private Xl_RoomType.Data xlRoomTypeData;

	public void SetInfo(Xl_RoomType.Data xlroomtypedata)
	{
		this.xlRoomTypeData = xlroomtypedata;
		this.txtBuyinAmount.text = BQUtil.ConvertGoldstring(this.xlRoomTypeData.buyin, true);
		// The localized blind template gets the formatted blind as its first argument. The title
		// text is left as set in the scene.
		this.txtBlind.text = string.Format(LanguageManager.Instance.GetTextValue("BuyinListItem.Blind"), BQUtil.ConvertGoldstring(this.xlRoomTypeData.blind, true));
	}

	/// <summary>
	/// Returns 0 until SetInfo has stored a record; GetRoomBlind follows the same rule.
	/// </summary>
	public int GetRoomTypeId()
	{
		int result = 0;
		if (this.xlRoomTypeData != null)
		{
			result = this.xlRoomTypeData.roomtype_id;
		}
		return result;
	}

	public int GetRoomBlind()
	{
		int result = 0;
		if (this.xlRoomTypeData != null)
		{
			result = this.xlRoomTypeData.blind;
		}
		return result;
	}

	public void OnBtn()
	{
		if (UIRoomMakePop.active.gameObject.activeInHierarchy)
		{
			UIRoomMakePop.active.UnselectAllBuyinItem();
		}
		else if (UIPlayNowOptionPop.active.gameObject.activeInHierarchy)
		{
			UIPlayNowOptionPop.active.UnselectAllBuyinItem();
		}
		this.Select();
	}

	public void Unselect()
	{
		this.goSelected.SetActive(false);
		this.txtBuyinTitle.color = this.colorUnselected;
		this.txtBuyinAmount.color = this.colorUnselected;
	}

	public void Select()
	{
		this.goSelected.SetActive(true);
		this.txtBuyinTitle.color = this.colorBuyinText;
		this.txtBuyinAmount.color = this.colorBuyinAmount;
	}
}
