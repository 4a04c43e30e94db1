/// <summary>
/// Popup asking a guest to log in; its login button calls the lobby's guest-to-Facebook handler.
/// </summary>
public class UIFacebookAlertPop : UIBasePop
{
	public static UIFacebookAlertPop active;

	public override void Awake()
	{
		base.Awake();
		UIFacebookAlertPop.active = this;
	}

	public void OnFacebookLoginBtn()
	{
		UIMainLobbyView.active.OnGuestToFacebookBtn();
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
