/*
 * Popup with three toggle tabs, for chips, diamonds and tickets, each showing its own list
 * component. SetInfo selects a tab: if that toggle is already on, it shows the list directly; if
 * not, it turns the toggle on and relies on the toggle's value-changed handler to show it. Showing
 * a list also tells the server the shop alert was checked, when that tab's alert flag is set. The
 * third-party payment button follows IsXimpayOn, and a static active reference lets list items
 * reopen a tab.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopPop : UIBasePop
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one referenced.
	/// </summary>
	public static UIShopPop active = null;

	public Toggle tglChip;
	public Toggle tglDiamond;
	public Toggle tglTicket;
	public Button btnThirdPartyPayment;
	public UIShopChipList uiShopChipList;
	public UIShopDiamondList uiShopDiamondList;
	public UIShopTicketList uiShopTicketList;

	public override void Awake ()
	{
		base.Awake ();
		
		active = this;
	}

	public void SetInfo(BQGlobal.eShopTabType tabType)
	{
		// Tapjoy 씀: [EnterShop] 상점화면 접근 (Facebook 존재, GUEST 존재 )
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("EnterShop");

		switch (tabType) 
		{
		case BQGlobal.eShopTabType.STT_CHIP:
			// Setting isOn to a value it already has raises no change event, so the list is
			// rebuilt here directly; otherwise the value-changed handler does it.
			if (tglChip.isOn)
			{
				ShowChipList();
			}
			else
			{
				tglChip.isOn = true;
			}
			break;
		case BQGlobal.eShopTabType.STT_DIAMOND:
			if (tglDiamond.isOn)
			{
				ShowDiamondList();
			}
			else
			{
				tglDiamond.isOn = true;
			}
			break;
		case BQGlobal.eShopTabType.STT_TICKET:
			if (tglTicket.isOn)
			{
				ShowTicketList();
			}
			else
			{
				tglTicket.isOn = true;
			}
			break;
		default:
			// Any other tab value refreshes the current tab, or turns on chips when no tab is on.
			if (tglChip.isOn == false && 
			    tglDiamond.isOn == false && 
			    tglTicket.isOn == false)
			{
				tglChip.isOn = true;
			}
			else if (tglChip.isOn)
			{
				ShowChipList();
			}
			else if (tglDiamond.isOn)
			{
				ShowDiamondList();
			}
			else if (tglTicket.isOn)
			{
				ShowTicketList();
			}
			break;
		}

		// Hidden first, then shown again only when IsXimpayOn is true.
		btnThirdPartyPayment.gameObject.SetActive (false);
		CheckThirdpartyPaymentCallback (BQSingleton<BQDataManager>.Instance.IsXimpayOn);
	}

	private void CheckThirdpartyPaymentCallback(bool bOn)
	{
		btnThirdPartyPayment.gameObject.SetActive (bOn);
	}

	private void ShowChipList()
	{
		uiShopChipList.gameObject.SetActive (true);
		uiShopChipList.SetInfo ();

		if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_chip_shop_alert) 
		{
			UIBaseScene.active.SendToServer_ReqShopAlertChecked("chip");
		}
	}

	public void OnChipValueChanged(bool bOn)
	{
		if (bOn)
		{
			ShowChipList();
		}
		else
		{
			uiShopChipList.gameObject.SetActive (false);
		}
	}

	private void ShowDiamondList()
	{
		uiShopDiamondList.gameObject.SetActive (true);
		uiShopDiamondList.SetInfo ();

		if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_dia_shop_alert) 
		{
			UIBaseScene.active.SendToServer_ReqShopAlertChecked("diamond");
		}
	}
	
	public void OnDiamondValueChanged(bool bOn)
	{
		if (bOn)
		{
			ShowDiamondList();
		}
		else
		{
			uiShopDiamondList.gameObject.SetActive (false);
		}
	}

	private void ShowTicketList()
	{
		uiShopTicketList.gameObject.SetActive (true);
		uiShopTicketList.SetInfo ();
		if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_ticket_shop_alert) 
		{
			UIBaseScene.active.SendToServer_ReqShopAlertChecked("ticket");
		}
	}
	
	public void OnTicketValueChanged(bool bOn)
	{
		if (bOn)
		{
			ShowTicketList();
		}
		else
		{
			uiShopTicketList.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Forwards to the diamond list so a purchase can resume on the row with this cash-shop id.
	/// </summary>
	public void OnContinuePurchase(string strCashshopInfoId)
	{
		uiShopDiamondList.ContinuePurchase (strCashshopInfoId);
	}

	public void OnThirdPartyPaymentBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"), ContinueCallback, true, LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
		}
		else
		{
			UIMainLobbyView.active.ReqestThirdPartyDeviceToken();
		}
	}

	private void ContinueCallback()
	{
		// Unlike the diamond row, this sends an empty id because no product is involved.
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name, string.Empty);
	}

	public void OnCloseBtn()
	{
		ClearPop ();
	}
}
