using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's chip or diamond counter (UIBoxPop.trTopChip, trTopDiamond), as UITicketInfo is the
/// ticket counter; a tap opens the shop on that tab.
/// </summary>
public class UIMoneyInfo : MonoBehaviour
{
	public BQGlobal.eShopTabType shopTab = BQGlobal.eShopTabType.STT_CHIP;
	public Text txtAmount;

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
		UserInfo user = BQSingleton<BQDataManager>.Instance.myUserInfo;
		if (user == null)
			txtAmount.text = "0";
		else if (shopTab == BQGlobal.eShopTabType.STT_DIAMOND)
			txtAmount.text = user.diamond.ToString("#,##0");
		else
			txtAmount.text = user.chip.ToString("#,##0");
	}

	public void OnBtn()
	{
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo (shopTab);
	}
}
