/*
 * Shows one recommended user, filled from either a Facebook friend (FBUser) or a known player
 * (FriendInfo), and sends a friend request or opens the profile. The request button is disabled
 * and a requested marker shown when the account is already in requestedAccountList. Each row built
 * by the lists gets one of the two. Where both are set, GetNickname and OnRequestBtn prefer the
 * Facebook user, and OnInfoBtn prefers the FriendInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendRecommendListItem : MonoBehaviour
{
    FBUser fbUser = null;
	FriendInfo friendInfo = null;

	public Image imgPortrait;
	public Image imgVipLine;
	public Text txtNickname;
	public Text txtChips;
	public Text txtLevel;
	public Text txtRoomPot;

	public Button btnRequest;
	public Image imgRequestedBtn;

	public void SetInfo(FBUser fbUsr)
	{
		fbUser = fbUsr;

		BQSingleton<BQDataManager>.Instance.SetPortraitImage(fbUser.userId, true, string.Empty, ref imgPortrait);

		imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
		txtNickname.text = fbUser.name;
		// The Facebook row hides the chip, level and room texts that the FriendInfo overload
		// fills.
		txtChips.gameObject.SetActive(false);
		txtLevel.gameObject.SetActive(false);
		txtRoomPot.gameObject.SetActive(false);

		if (BQSingleton<BQDataManager>.Instance.requestedAccountList.ContainsKey(fbUser.userId))
		{
			btnRequest.interactable = false;
			imgRequestedBtn.gameObject.SetActive(true);
		}
		else
		{
			btnRequest.interactable = true;
			imgRequestedBtn.gameObject.SetActive(false);
		}

		BQUtil.SetAlphaAllUIChildren(gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
	}

	public void SetInfo(FriendInfo fi)
	{
		friendInfo = fi;

		if (fi == null)
			return;

		BQSingleton<BQDataManager>.Instance.SetPortraitImage(fi.account, fi.IsFacebookUser(), fi.custom_photo_url, ref imgPortrait);

		imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
		txtNickname.text = fi.nick;
		txtChips.text = BQUtil.ConvertGoldstring(fi.chip);
		txtLevel.text = "Lv." + fi.level.ToString();
		txtRoomPot.text = BQUtil.GetAgoString(fi.last_login_ago);

		if (BQSingleton<BQDataManager>.Instance.requestedAccountList.ContainsKey(fi.account))
		{
			btnRequest.interactable = false;
			imgRequestedBtn.gameObject.SetActive(true);
		}
		else
		{
			btnRequest.interactable = true;
			imgRequestedBtn.gameObject.SetActive(false);
		}

		BQUtil.SetAlphaAllUIChildren(gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
	}

	public void OnRequestBtn()
	{
		if (fbUser != null)
		{
			// The button is disabled before sending so repeated presses send no duplicate
			// requests. Nothing here re-enables it.
			btnRequest.interactable = false;
			UIBaseScene.active.SendToServer_ReqFriendReq(fbUser.userId);
		}
		else if (friendInfo != null)
		{
			// If this player already sent us a request, found by account in friendRequestedList, a
			// popup is shown instead of sending a request back.
			bool bRequested = false;
			for (int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRequestedList.Count; ++i)
			{
				if (BQSingleton<BQDataManager>.Instance.friendRequestedList[i].account == friendInfo.account)
				{
					bRequested = true;
					break;
				}
			}
			if (bRequested)
			{
				UIBaseScene.active.ActiveOneBtnMessagePop(
					SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.FriendRequestReceived"),
					null, true);
			}
			else
			{
				btnRequest.interactable = false;
				UIBaseScene.active.SendToServer_ReqFriendReq(friendInfo.account);
			}
		}
	}

	public string GetNickname()
	{
		string result = string.Empty;

		if (fbUser != null)
		{
			result = fbUser.name;
		}
		else if (friendInfo != null)
		{
			result = friendInfo.nick;
		}
		return result;
	}

	public void OnInfoBtn()
	{
		if (friendInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqProfileByFriendId(friendInfo.friend_id);
			UIOtherUserInfoPop.active.ActivePop();
		}
		else if (fbUser != null)
		{
			// A Facebook user's profile is requested by account, using its Facebook id.
			UIBaseScene.active.SendToServer_ReqProfileByAccount(fbUser.userId);
			UIOtherUserInfoPop.active.ActivePop();
		}
	}
}
