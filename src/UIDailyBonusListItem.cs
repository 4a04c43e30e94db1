/*
 * Fills one day of the daily bonus calendar: the reward label and shop sprite by reward type, then
 * whether the day is received and which check mark to show. A day counts as received when its
 * index is at most the server's last weekly bonus index. The index saved in PlayerPrefs by the
 * popup separates earlier claims from new ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusListItem : MonoBehaviour
{
	public Image imgReceived;

	public Image imgNotReceived;

	public Image imgReward;

	public Text txtReward;

	public GameObject goCheck;

	public GameObject goCheckWithEffect;

	public void SetInfo(Xl_Daily_Bonus.Data dailyBonusData)
	{
		// This placeholder stays when the record is null or its type is none of the three handled;
		// the sprite is then left unchanged.
		this.txtReward.text = "??\n??";
		if (dailyBonusData != null)
		{
			switch (dailyBonusData.type)
			{
			case "chip":
				this.txtReward.text = "Chips\n<b>" + BQUtil.ConvertGoldstring(dailyBonusData.count, true) + "</b>";
				this.imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopChipSprite(dailyBonusData.product_image_name);
				break;
			case "ticket":
				this.txtReward.text = "Tickets\n<b>" + dailyBonusData.count.ToString("#,##0") + "</b>";
				this.imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopTicketSprite(dailyBonusData.product_image_name);
				break;
			case "diamond":
				this.txtReward.text = "Diamonds\n<b>" + dailyBonusData.count.ToString("#,##0") + "</b>";
				this.imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopDiamondSprite(dailyBonusData.product_image_name);
				break;
			}
			int nSavedBonusIdx = PlayerPrefs.GetInt("daily_bonus_index");
			if (dailyBonusData.ind <= BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx)
			{
				this.imgReceived.gameObject.SetActive(true);
				this.imgNotReceived.gameObject.SetActive(false);
			}
			else
			{
				this.imgReceived.gameObject.SetActive(false);
				this.imgNotReceived.gameObject.SetActive(true);
			}
			if (this.imgReceived.gameObject.activeInHierarchy)
			{
				// Received days up to the saved index get a plain check, later received days get
				// the animated one. Saved 2 and server 3 give plain checks on days 1 and 2 and the
				// effect on day 3. With no saved key the index reads 0.
				if (dailyBonusData.ind <= nSavedBonusIdx && nSavedBonusIdx <= BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx)
				{
					this.goCheck.SetActive(true);
					this.goCheckWithEffect.SetActive(false);
				}
				else
				{
					this.goCheck.SetActive(false);
					this.goCheckWithEffect.SetActive(true);
				}
			}
			else
			{
				this.goCheck.SetActive(false);
				this.goCheckWithEffect.SetActive(false);
			}
		}
	}
}
