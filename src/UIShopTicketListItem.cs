/*
 * Displays one ticket product from a NormalShopInfo and buys it with diamonds. SetInfo keeps the
 * entry, chooses the ticket sprite and status tag, writes the amounts without a currency sign
 * along with the diamond price, then fades the row in. OnPurchaseBtn needs the judgement-day flag
 * or a Facebook user. It compares the user's diamonds with product_price and either offers the
 * diamond tab of UIShopPop or asks for confirmation; the confirmation's OK sends the buy request
 * with the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopTicketListItem : MonoBehaviour 
{
	NormalShopInfo normalShopInfo;
	
	public Text txtTotalAmount;
	public Text txtOrgAmount;
	public Image imgTickets;
	public Image imgTag;
	public GameObject goBonus;
	public Text txtBonus;
	public Text txtPurchaseBtn;
	
	public void SetInfo(NormalShopInfo nsi)
	{
		normalShopInfo = nsi;
		
		// Images
		imgTickets.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopTicketSprite (nsi.product_image_name);
		
		// Tag rules: 0 hides it, 1 is new, 2 is hot and 3 is event; any other value leaves the
		// previous sprite visible.
		if (nsi.status_type == 0) 
		{
			imgTag.gameObject.SetActive (false);
		} 
		else 
		{
			imgTag.gameObject.SetActive (true);
			
			switch (nsi.status_type) 
			{
			case 1:
				imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_new;
				break;
			case 2:
				imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_hot;
				break;
			case 3:
				imgTag.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.shoptag_event;
				break;
			}
		}
		
		// Text
		if (!string.IsNullOrEmpty (nsi.bonus_rate)) 
		{
			goBonus.SetActive (true);
			txtOrgAmount.gameObject.SetActive(true);
			// E.g. amount 5 with bonus 2 and a bonus_rate set shows "7" and "5". Without a
			// bonus_rate, product_bonus is ignored.
			txtTotalAmount.text = (nsi.product_amount+nsi.product_bonus).ToString("#,##0");
			txtOrgAmount.text = nsi.product_amount.ToString("#,##0");
			txtBonus.text = "+" + nsi.bonus_rate;
		} 
		else 
		{
			goBonus.SetActive (false);
			txtOrgAmount.gameObject.SetActive(false);
			txtTotalAmount.text = nsi.product_amount.ToString("#,##0");
		}
		
		txtPurchaseBtn.text = nsi.product_price.ToString("#,##0");
		
		// appear
		BQUtil.SetAlphaAllUIChildren (gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren (gameObject, 1.0f, 0.5f);
	}
	
	public void OnPurchaseBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			if (normalShopInfo != null) 
			{
				// Having exactly the price is enough; only a strictly smaller balance counts as
				// short.
				if (BQSingleton<BQDataManager>.Instance.myUserInfo.diamond < normalShopInfo.product_price)
				{
					// Tapjoy 씀: [InsuffDia] 부족한 다이아를 물어보는 팝업 (Facebook 존재, GUEST 존재 )
					BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("InsuffDia");

					// 상점화면, 다이아상품 페이지로 이동하기
					UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("NotEnoughDiamond"), NotEnoughDiamondPopupOKCallback, true);
				}
				else
				{
					// 팝업창, '%d에 %d 다이아를 구입 하시겠습니까?'
					UIBaseScene.active.ActiveTwoBtnMessagePop( txtTotalAmount.text.Replace('\n', ' ') + "\n" + LanguageManager.Instance.GetTextValue("DoYouWantToBuy"), DouYouWantToBuyPopupOKCallback, true);
				}
			}
		}
		else
		{
			UIFacebookAlertPop.active.ActivePop();
		}
	}
	
	public void NotEnoughDiamondPopupOKCallback()
	{
		// 상점화면, 다이아상품 페이지로 이동하기
		UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_DIAMOND);
	}
	
	public void DouYouWantToBuyPopupOKCallback()
	{
		// Uses the entry stored by SetInfo, so SetInfo must have run before the popup's OK is
		// pressed.
		UIBaseScene.active.SendToServer_ReqBuyShop(normalShopInfo.id);
	}
}
