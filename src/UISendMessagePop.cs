using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes a mail to a player: a friend, or the sender of a received mail (both by account id).
/// </summary>
public class UISendMessagePop : UIBasePop
{
	public Text txtReceiver;
	public InputField ifTitle;
	public InputField ifBody;

	private long nFriendId;

	public void SetInfo(FriendInfo friendInfo)
	{
		nFriendId = friendInfo.friend_id;
		txtReceiver.text = friendInfo.nick;
		ifTitle.text = string.Empty;
		ifBody.text = string.Empty;
	}

	public void SetInfo(BoxContentInfo boxContentInfo, string strTitle)
	{
		nFriendId = boxContentInfo.sender_id;
		txtReceiver.text = boxContentInfo.sender_name;
		ifTitle.text = strTitle;
		ifBody.text = string.Empty;
	}

	/// <summary>An empty title or body is not sent.</summary>
	public void OnSendBtn()
	{
		if (string.IsNullOrEmpty(ifTitle.text) || string.IsNullOrEmpty(ifBody.text))
			return;

		UIBaseScene.active.SendToServer_ReqSendMailByFriendId(nFriendId, ifTitle.text, ifBody.text);

		ClearPop();
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}

	public override void ClearPop()
	{
		base.ClearPop();

		ScaleDown();
	}
}
