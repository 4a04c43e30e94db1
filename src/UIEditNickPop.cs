/*
 * Lets the player change their nickname for a price in diamonds. SetInfo shows the current name
 * with only the change button; the change button reveals a prefilled input and swaps in the commit
 * button. Commit checks, in order, the diamond balance, an unchanged name and the name rule, and
 * only then sends a change_nickname request to the SmartFox server.
 */
using SmartLocalization;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UIEditNickPop : UIBasePop
{
	public static UIEditNickPop active;

	public GameObject goChangeTo;

	public Text txtCurrentNickname;

	public InputField ifChangeTo;

	public Button btnChange;

	public Button btnCommit;

	public Text txtPrice;

	public override void Awake()
	{
		base.Awake();
		UIEditNickPop.active = this;
	}

	public void SetInfo()
	{
		this.goChangeTo.SetActive(false);
		this.btnChange.gameObject.SetActive(true);
		this.btnCommit.gameObject.SetActive(false);
		this.txtCurrentNickname.text = BQSingleton<BQDataManager>.Instance.myUserInfo.nickname;
		this.ifChangeTo.text = string.Empty;
		this.txtPrice.text = BQSingleton<BQDataManager>.Instance.nChangeNickCost.ToString("#,##0");
		this.btnCommit.interactable = true;
	}

	public void OnChangeBtn()
	{
		this.goChangeTo.SetActive(true);
		this.btnChange.gameObject.SetActive(false);
		this.btnCommit.gameObject.SetActive(true);
		this.ifChangeTo.text = this.txtCurrentNickname.text;
		this.ifChangeTo.ActivateInputField();
	}

	public void OnCommitBtn()
	{
		// Too few diamonds opens a two-button message whose confirm callback closes this popup and
		// opens the shop on its diamond tab.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.diamond < BQSingleton<BQDataManager>.Instance.nChangeNickCost)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("NotEnoughDiamond"), NotEnoughDiamondPopupOKCallback, true, string.Empty);
		}
		else
		{
			// Rule: 4 to 20 ASCII letters or digits. For example, "ab1" is too short and "ab_12"
			// has a character that is not allowed.
			Regex regex = new Regex("^[a-zA-Z0-9]*$");
			if (this.ifChangeTo.text == this.txtCurrentNickname.text)
			{
				UIBaseScene.active.ActiveMessagePop(LanguageManager.Instance.GetTextValue("Nickname.Change.Message.SameNick"), 1f);
			}
			else if (string.IsNullOrEmpty(this.ifChangeTo.text) || !regex.IsMatch(this.ifChangeTo.text) || this.ifChangeTo.text.Length < 4 || this.ifChangeTo.text.Length > 20)
			{
				UIBaseScene.active.ActiveMessagePop(LanguageManager.Instance.GetTextValue("Nickname.Change.Message.NickRule"), 1f);
			}
			else
			{
				// Commit stays disabled after sending, so the request is not repeated; SetInfo
				// enables it again.
				this.btnCommit.interactable = false;
				SFSObject outData = new SFSObject();
				outData.PutUtfString("nick", this.ifChangeTo.text);
				BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("change_nickname", outData));
			}
		}
	}

	public void NotEnoughDiamondPopupOKCallback()
	{
		this.ClearPop();
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_DIAMOND);
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
