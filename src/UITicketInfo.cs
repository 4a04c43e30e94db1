/*
 * Shows the user's ticket count, refreshed every 0.1 s while enabled, and opens the shop on the
 * ticket tab when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITicketInfo : MonoBehaviour
{
	public Text txtTicket;

	void OnEnable()
	{
		InvokeRepeating ("RefreshInfo", 0, 0.1f);
	}
	
	void OnDisable()
	{
		CancelInvoke ("RefreshInfo");
	}
	
	private void RefreshInfo()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo != null)
		{
			txtTicket.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString("#,##0");
		}
		else 
		{
			// Before user info exists, the label shows "0".
			txtTicket.text = "0";
		}
	}

	public void OnBtn()
	{
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo (BQGlobal.eShopTabType.STT_TICKET);
	}
}
