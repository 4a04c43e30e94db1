/*
 * Shows one diamond pack sold for real money, from a CashShopInfo. SetInfo fills the same tag,
 * bonus and fade layout as the other shop rows, but without a "$" prefix, and takes the price
 * label as a server-supplied string chosen by language. OnPurchaseBtn needs the judgement-day flag
 * or a Facebook user. While the user is in tournament matchmaking it asks first, and
 * ContinueCallback leaves the queue, passing this row's id. Otherwise it requests a Google payload
 * for the id.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIShopDiamondListItem : MonoBehaviour 
{
	CashShopInfo cashShopInfo;

	public Text txtTotalAmount;
	public Text txtOrgAmount;
	public Image imgDiamonds;
	public Image imgTag;
	public GameObject goBonus;
	public Text txtBonus;
	public Text txtPurchaseBtn;

	public void SetInfo(CashShopInfo csi)
	{
		cashShopInfo = csi;

		// Images
		imgDiamonds.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopDiamondSprite (csi.product_image_name);

		if (csi.status_type == 0) 
		{
			imgTag.gameObject.SetActive (false);
		} 
		else 
		{
			imgTag.gameObject.SetActive (true);

			switch (csi.status_type) 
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
		if (!string.IsNullOrEmpty (csi.bonus_rate)) 
		{
			goBonus.SetActive (true);
			txtOrgAmount.gameObject.SetActive(true);
			txtTotalAmount.text = (csi.product_amount+csi.product_bonus).ToString("#,##0");
			txtOrgAmount.text = csi.product_amount.ToString("#,##0");
			txtBonus.text = "+" + csi.bonus_rate;
		} 
		else 
		{
			goBonus.SetActive (false);
			txtOrgAmount.gameObject.SetActive(false);
			txtTotalAmount.text = csi.product_amount.ToString("#,##0");
		}

		string strPrice = string.Empty;
		// Language "id" shows list_price_idr_android and every other language shows
		// list_price_sgd. Both strings are displayed exactly as given.
		if (BQOption.strLanguage == "id")
			strPrice = cashShopInfo.list_price_idr_android;
		else
			strPrice = cashShopInfo.list_price_sgd;
		
		txtPurchaseBtn.text = strPrice;

		// appear
		BQUtil.SetAlphaAllUIChildren (gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren (gameObject, 1.0f, 0.5f);
	}

	public void OnPurchaseBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			if (cashShopInfo != null) 
			{
				if (BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching)
				{
					UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"), ContinueCallback, true, LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
				}
				else
				{
					UIBaseScene.active.SendToServer_ReqGooglePayload(cashShopInfo.id);
				}
			}
		}
		else
		{
			UIFacebookAlertPop.active.ActivePop();
		}
	}

	private void ContinueCallback()
	{
		// The class name and product id are sent with the leave request; the payment itself is not
		// started here.
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name, cashShopInfo.id);
	}

	/// <summary>
	/// Returns an empty string before SetInfo has run, so ContinuePurchase cannot match an unset
	/// row unless it is asked for an empty id.
	/// </summary>
	public string GetCashshopInfoId()
	{
		string strId = string.Empty;

		if (cashShopInfo != null)
			strId = cashShopInfo.id;
		
		return strId;
	}
}
