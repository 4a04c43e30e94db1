using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuBoard : MonoBehaviour
{
    public GameObject goCloseBack = null;
    public Button btnStandUp = null;
    public Animator btnAnim;

    void Start(){
        goCloseBack.SetActive(false);

        InvokeRepeating("CheckStandUpStatus", 0f, 0.1f);
    }

    private void CheckStandUpStatus()
    {
        if (BQGameMode.active != null && BQGameMode.active.IsOwnerSpectator())
        {
            btnStandUp.interactable = false;
        }
        else
        {
            btnStandUp.interactable = true;
        }
    }

    public void OnSettingsBtn()
	{
        UIBaseScene.active.ActiveOptionPop();
	}

	public void OnCardrankBtn()
	{
		UICardRankPop.active.ActivePop ();
	}

	public void OnStandupBtn()
	{
        if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "original")
        {
            UIBaseScene.active.SendToServer_SitUp();

            if(BQGameMode.active != null)
            {
                BQGameMode.active.bReserveSitup = true;
            }
        }
        else if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "tournament")
        {
            UIBaseScene.active.ActiveMessagePop(LanguageManager.Instance.GetTextValue("TournamentGame.NoStandup"), 2.0f);
        }
        
        btnAnim.SetTrigger("close");
	}

	public void OnLobbyBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "original") {
			UIBaseScene.active.ActiveTwoBtnMessagePop (LanguageManager.Instance.GetTextValue ("ExitLobby.Body"), ToLobbyPopupOKCallback, true, LanguageManager.Instance.GetTextValue ("ExitLobby.Exit"));
		} else if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "tournament") {
			UIBaseScene.active.ActiveTwoBtnMessagePop (LanguageManager.Instance.GetTextValue ("TournamentGame.Getout.Body"), ToLobbyPopupOKCallback, true, LanguageManager.Instance.GetTextValue ("TournamentGame.Getout.ToLobby"));
		}
	}
    private void ToLobbyPopupOKCallback()
    {
        UIBaseScene.active.GoToLobby();
    }

    public void OnOpenBtn()
	{
		goCloseBack.SetActive (true);
	}

	public void OnCloseBtn()
	{
		goCloseBack.SetActive (false);
	}
}
