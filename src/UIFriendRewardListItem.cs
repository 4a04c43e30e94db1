/*
 * Fills one row of the invite rewards: the needed invite count, the localized title and a sprite
 * picked by reward type. It then shows the reward as received, claimable or locked by comparing
 * the stored bonus info with the row's data. The receive button asks the server to claim, and
 * UpdateReceiveStatus must run again once the reply updates that bonus info.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward for inviting Facebook friends: claimable once the invite count reaches it, marked
/// once received.
/// </summary>
public class UIFriendRewardListItem : MonoBehaviour
{
	public Image imgReward;
	public Text txtReward;
	public Text txtInviteCount;
	public Button btnReceive;
	public GameObject goReceived;

	private Xl_facebook_invite.Data rewardData;

	public void SetInfo(Xl_facebook_invite.Data data)
	{
		rewardData = data;
		// The count is grouped in thousands: 1500 shows as "1,500", with the separator taken from
		// the current culture.
		txtInviteCount.text = data.invite.ToString("#,##0");
		txtReward.text = SmartLocalization.LanguageManager.Instance.GetTextValue(data.title_key);
		// A type other than these three leaves whatever sprite the Image already had.
		switch (data.type)
		{
		case "chip":
			imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopChipSprite(data.product_image_name);
			break;
		case "ticket":
			imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopTicketSprite(data.product_image_name);
			break;
		case "diamond":
			imgReward.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetShopDiamondSprite(data.product_image_name);
			break;
		}
		UpdateReceiveStatus();
	}

	public void UpdateReceiveStatus()
	{
		// A received reward hides the button entirely and shows the received mark instead.
		bool bReceived = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.IsRewardGot(rewardData.ind);
		goReceived.SetActive(bReceived);
		btnReceive.gameObject.SetActive(!bReceived);
		// The button is clickable only once total invites reach the row's need. For example, with
		// invite 10 and a total of 7 it stays visible but disabled.
		btnReceive.interactable = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total >= rewardData.invite;
	}

	public void OnReceiveBtn()
	{
		UIBaseScene.active.SendToServer_ReqClaimInviteReward(rewardData.ind);
	}
}
