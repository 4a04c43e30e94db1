/*
 * Holds the in-game HUD. Awake publishes the instance in the static active field, through which
 * the game scene reaches the chat box and the invite panel. Start settles the chat box and shows
 * the left-menu time bonus button only when IsFacebookUser returns true. The back key asks for
 * confirmation in a two-button popup before leaving for the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class UIHudView : UIBaseView
{
	public static UIHudView active;
	
	public UIChatButtonPan uiChatButtonPan;
	public UIChatBox uiChatBox;
    public UIInvitePlayerPan uiInvitePlayerPan;

	public GameObject goRoomInfo;
	public Text txtRoomNo;
	public Text txtRoomBuyin;
	public Text txtRoomSpeed;
	public GameObject goSpeedIcon;
	public GameObject goSpeedText;

    public UIIngameRoomInfo uiNormalRoomInfo;
    public UIIngameRoomInfo uiTournamentRoomInfo;

	public UITimeBonusButton uiTimeBonusButtonInLeftMenu;

	public Color32 colorMyChat = new Color32(255, 255, 0, 255);
	public Color32 colorOtherChat = new Color32(255, 255, 255, 255);
	public Color32 colorWhisperTarget = new Color32(0, 255, 255, 255);


	// ========================================= UNITY FUNCTIONS =========================================
	void Awake() 
	{
		// Set in Awake, which Unity runs before any Start, so scene code that reaches
		// UIHudView.active afterwards finds this instance.
		active = this;
	}
	
	void Start() 
	{
		// UIChatBox To Top
		uiChatBox.Show();
		uiChatBox.Hide();

		if(BQSingleton<BQDataManager>.Instance.myUserInfo != null && BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
			uiTimeBonusButtonInLeftMenu.gameObject.SetActive(true);
		else
			uiTimeBonusButtonInLeftMenu.gameObject.SetActive(false);
	}
	
	
	// ********** Button Response
	//--- public void OnDisconnectBtn() ------
	public void OnDisconnectBtn()
	{
		BQSingleton<BQNetManager>.Instance.smartFox.KillConnection();
	}

	//--- public void TimeBonusResult(long nRewardAmount) ------
	public void TimeBonusResult(long nRewardAmount)
	{
		// Claim results are shown here only when the claim came from the left-menu button.
		if(BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn == "left")
			uiTimeBonusButtonInLeftMenu.ShowClaimResult(nRewardAmount);
	}


	// ========================================= CUSTOM FUNCTIONS =========================================
	public override void OnBackKeyPressed()
	{
		base.OnBackKeyPressed();
		UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("ExitLobby.Body"), ToLobbyPopupOKCallback, true, LanguageManager.Instance.GetTextValue("ExitLobby.Exit"));
	}
    void ToLobbyPopupOKCallback()
    {
        // GoToLobby sends a leave request. The scene switch follows when the server reports the
        // exit.
        UIBaseScene.active.GoToLobby();
    }
}
