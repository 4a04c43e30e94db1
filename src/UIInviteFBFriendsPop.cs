using UnityEngine;

/// <summary>
/// Asks a Facebook user to invite friends; on a first log-in the lobby opens it in its chain of
/// entry popups, which goes on to the bankruptcy check when it closes.
/// </summary>
public class UIInviteFBFriendsPop : UIBasePop
{
	public static UIInviteFBFriendsPop active;

	public UIFriendInviteList uiFriendInviteList;

	private bool bAutoShow;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	public void SetInfo(bool bAuto)
	{
		bAutoShow = bAuto;
		uiFriendInviteList.SetInfo();
	}

	public override void ClearPop()
	{
		base.ClearPop();

		if (bAutoShow)
		{
			UIMainLobbyView.active.CheckBankruptcy();
		}
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
