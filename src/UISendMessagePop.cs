using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes a mail to a friend (by friend id) or answers a received one (to its sender's user id).
/// </summary>
public class UISendMessagePop : UIBasePop
{
	public Text txtReceiver;
	public InputField ifTitle;
	public InputField ifBody;

	private long nFriendId;
	private long nSenderId;
	private bool bReply;

	public void SetInfo(FriendInfo friendInfo)
	{
		bReply = false;
		nFriendId = friendInfo.friend_id;
		txtReceiver.text = friendInfo.nick;
		ifTitle.text = string.Empty;
		ifBody.text = string.Empty;
	}

	public void SetInfo(BoxContentInfo boxContentInfo, string strTitle)
	{
		bReply = true;
		nSenderId = boxContentInfo.sender_id;
		txtReceiver.text = boxContentInfo.sender_name;
		ifTitle.text = strTitle;
		ifBody.text = string.Empty;
	}

	/// <summary>An empty title or body is not sent.</summary>
	public void OnSendBtn()
	{
		if (string.IsNullOrEmpty(ifTitle.text) || string.IsNullOrEmpty(ifBody.text))
			return;

		if (bReply)
			UIBaseScene.active.SendToServer_ReqSendMailByUserId((int)nSenderId, ifTitle.text, ifBody.text);
		else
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
