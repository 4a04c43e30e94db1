/*
 * Popup that offers the first cash-shop entry with product_type 2, filling its labels from that
 * entry and sending a purchase request when the buy button is pressed. SetInfo must run before
 * OnBuyBtn, because it stores the chosen entry in cashShopInfo. Awake publishes the instance
 * through the static active field. The purchase request is sent only when IsJudgementday is set or
 * the user is a Facebook user, and the popup closes in every case.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBankruptcyShopPop : UIBasePop
{
	public Text txtSale;
	public Text txtAmount;
	public Text txtTotalAmount;
	public Text txtBuyButton;
	public Text txtBonus;

	CashShopInfo cashShopInfo = null;

	public static UIBankruptcyShopPop active;

	#region CORE FUNCTIONS

	public override void Awake(){
		base.Awake();
		active = this;
	}

	public void SetInfo(){
		// Scans in list order and stops at the first match. If nothing matches, cashShopInfo keeps
		// its previous value (null at first) and the labels are not changed.
		for(int i=0; i<BQSingleton<BQDataManager>.Instance.cashShopList.Count; i++){
			if(BQSingleton<BQDataManager>.Instance.cashShopList[i].product_type == 2){
				cashShopInfo = BQSingleton<BQDataManager>.Instance.cashShopList[i];
				break;
			}
		}

		if(cashShopInfo != null){
			string strPrice = string.Empty;
			// The language code "id" picks the IDR Android price; every other language gets the
			// SGD price.
			strPrice = (BQOption.strLanguage == "id") ? cashShopInfo.list_price_idr_android : cashShopInfo.list_price_sgd; 

			txtSale.text = string.Format(LanguageManager.Instance.GetTextValue("BankruptcyShopPop.SaleMessage"), cashShopInfo.bonus_rate);
			// For example, an amount of 100000 and a bonus of 20000 give "100,000 + 20,000", with
			// the bonus part in yellow.
			txtAmount.text = string.Format("{0:#,##0} <color=#ffff00>+ {1:#,##0}</color>", cashShopInfo.product_amount, cashShopInfo.product_bonus);
			txtTotalAmount.text =string.Format("{0:#,##0} {1}", (cashShopInfo.product_amount + cashShopInfo.product_bonus), LanguageManager.Instance.GetTextValue("ShopPop.ChipBtn")); 
			txtBuyButton.text = string.Format(LanguageManager.Instance.GetTextValue("BankruptcyShopPop.BuyButton"), strPrice);
			txtBonus.text = "Bonus\n+" + cashShopInfo.bonus_rate;
		}
	}

	#endregion

	#region CLICKS	

	public void OnBuyBtn(){
		if(BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser()){
			if(cashShopInfo != null){
				UIBaseScene.active.SendToServer_ReqGooglePayload(cashShopInfo.id);
			}
		}
		ClearPop();
	}

	public void OnCloseBtn(){
		ClearPop();
	}
	
	#endregion
}
