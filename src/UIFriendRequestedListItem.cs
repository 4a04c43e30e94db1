/*
 * Shows one incoming friend request and sends the player's answer. Accept and reject both send the
 * friend's friend_uuid, with true or false. The info button requests the profile by friend_id and
 * opens the other-user popup. Every button does nothing until SetInfo has stored a FriendInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendRequestedListItem : MonoBehaviour {

	FriendInfo friendInfo = null;

	public Image imgPortrait;
	public Image imgVipLine;
	public Text txtNickname;
	public Text txtChips;
	public Text txtLevel;
	public Text txtRoomPot;

	public void SetInfo(FriendInfo fi)
	{
		friendInfo = fi;

		if (fi == null)
			return;

		// The default portrait is set first, so it stays whenever SetPortraitImage does not
		// replace it.
		imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
		BQSingleton<BQDataManager>.Instance.SetPortraitImage(fi.account, fi.IsFacebookUser(), fi.custom_photo_url, ref imgPortrait);
		imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
		txtNickname.text = fi.nick;
		txtChips.text = BQUtil.ConvertGoldstring(fi.chip);
		txtLevel.text = "Lv." + fi.level.ToString();
		txtRoomPot.text = BQUtil.GetAgoString(fi.last_login_ago);

		BQUtil.SetAlphaAllUIChildren(gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
	}

	public void OnAcceptBtn()
	{
		if (friendInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqFriendAns(true, friendInfo.friend_uuid);
		}
	}

	public void OnRejectBtn()
	{
		if (friendInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqFriendAns(false, friendInfo.friend_uuid);
		}
	}

	public void OnInfoBtn()
	{
		if (friendInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqProfileByFriendId(friendInfo.friend_id);
			UIOtherUserInfoPop.active.ActivePop();
		}
	}
}
