/*
 * Drives the main lobby screen: it fills saved room settings, shows or hides controls by account
 * type, and routes every lobby button to popups or server requests. NotifyActive starts a 1.5
 * second entry animation, and DisableAniMenu then unlocks input and runs a chain of start-up
 * checks: tutorial, welcome bonus, daily bonus, event news, Facebook invite, bankruptcy. Each
 * check either opens its popup and stops, or calls the next check. The static active field lets
 * other code reach the current view, and the quick-join logic rewrites BQOption.nRoomType when the
 * saved room no longer fits the player's chips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Facebook.Unity;

using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UIMainLobbyView : UIBaseView
{
    /// <summary>
    /// Set in Awake to the most recent instance, so it is null until a lobby view has woken.
    /// </summary>
    public static UIMainLobbyView active = null;

    public UIMyInfo uiMyInfo;

    public Text txtSavedBuyin;
    public Text txtSavedSpeed;

    public UIEventBox uiEventBox;

    public UITimeBonusButton uiTimeBonusButtonInLeftMenu;
    public UITimeBonusButton uiTimeBonusButtonInEventMenu;

    public Button btnGuestToFacebook;
    public Button btnThirdPartyPayment;
    public Text txtTimeBonusReward;

    public Animator aniMenu;
    public Animator aniLeftMent;

    public CanvasGroup cvLeftMenuContents;

    public GameObject goPlayNowImages;
    /// <summary>
    /// Play Now images use this tint at rest; the pressed tint below darkens each channel to 200 of
    /// 255.
    /// </summary>
    public Color32 colorPlayNowNormal = new Color32(255, 255, 255, 255);
    public Color32 colorPlayNowPressed = new Color32(200, 200, 200, 255);

    public Text txtVersion;

    public CanvasGroup canvasGroup;

    /// <summary>
    /// Input stays blocked from wake until DisableAniMenu runs after the entry animation.
    /// </summary>
    void Awake()
    {
        active = this;
        canvasGroup.interactable = false;
    }

    public override void NotifyActive()
    {
        base.NotifyActive();
        aniMenu.enabled = true;
        SetSavedBuyin();
        SetSavedSpeed();

        // Facebook users get the left-menu time bonus button; guests get the convert-to-Facebook
        // button in its place.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            btnGuestToFacebook.gameObject.SetActive(false);
            uiTimeBonusButtonInLeftMenu.gameObject.SetActive(true);
        }
        else
        {
            btnGuestToFacebook.gameObject.SetActive(true);
            uiTimeBonusButtonInLeftMenu.gameObject.SetActive(false);
        }

        // Hidden here and re-shown, if enabled, only after the entry animation in DisableAniMenu.
        btnThirdPartyPayment.gameObject.SetActive(false);

        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterLobby");
        txtVersion.text = "Ver " + BQSingleton<BQDataManager>.Instance.configData.clientVersion;

        if(BQSingleton<BQDataManager>.Instance.IsRoomJoinError)
        {
            UIBaseScene.active.ActiveOneBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("EnterRoom.Fail"), null, true);
        }

        // The 1.5 second delay gives the menu animation time to play before input is enabled and
        // popups start.
        Invoke("DisableAniMenu", 1.5f);
    }


    void DisableAniMenu()
    {
        // From here the lobby accepts input and the start-up popup chain begins.
        canvasGroup.interactable = true;
        aniLeftMent.SetTrigger("open");
        aniMenu.enabled = false;

        // 무소속 잔액 부족 팝업
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.kicked_noblind_alert)
        {
            // The server is told to clear the flag before the popup shows, so the notice appears
            // once.
            UIBaseScene.active.SendToServer_ReqOffKickedNoblind();
            UIBaseScene.active.ActiveMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("Short.Buyin"), 3);
        }

        // 사람없음으로 강퇴 팝업
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.kicked_idle_check_alert)
        {
            UIBaseScene.active.SendToServer_ReqOffKickedIdleCheck();
            UIBaseScene.active.ActiveMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("NonInput.movelobby.Popup"), 3);
        }
                
        // Starts the popup chain; each step either opens its own popup or calls the next check.
        CheckTutorial();
        CheckThirdpartyPaymentCallback(BQSingleton<BQDataManager>.Instance.IsXimpayOn);

        // The button starts fully transparent and is cross-faded toward full alpha.
        BQUtil.SetAlphaAllUIChildren(btnThirdPartyPayment.gameObject, 0f);
        BQUtil.CrossFadeAlphaAllUIChildren(btnThirdPartyPayment.gameObject, 1f, 1f);
    }

    private void CheckThirdpartyPaymentCallback(bool bOn)
    {
        btnThirdPartyPayment.gameObject.SetActive(bOn);
    }

    public void CheckTutorial()
    {
        // Prevents a second additive load of the tutorial if the lobby is activated again while it
        // is open.
        if (SceneManager.GetSceneByName("Tutorial").isLoaded) return;      //이미 튜토리얼 씬이 있는 경우 스킵.

        // The tutorial runs only when the server says it is unfinished and the local skip flag is
        // absent or 0; otherwise the chain moves on.
        if (!BQSingleton<BQDataManager>.Instance.is_tutorial_done && PlayerPrefs.GetInt("TutorialSkipped", 0) == 0)
        {
            DoTutorial();
        }
        else
        {
            CheckWelcomeBonus();
        }
    }

    public void CheckWelcomeBonus()
    {
        if (BQSingleton<BQDataManager>.Instance.HasWelcomeBonus)
        {
            // Cleared before opening, so the welcome bonus popup appears only once per grant.
            BQSingleton<BQDataManager>.Instance.HasWelcomeBonus = false;
            UIWelcomeBonusPop.active.ActivePop();
            UIWelcomeBonusPop.active.SetInfo(true);
        }
        else
        {
            CheckDailyBonus();
        }
    }

    public void CheckDailyBonus()
    {
        // PlayerPrefs returns 0 when the key was never saved, so a server index other than 0 shows
        // the popup on first run.
        int nLastWeeklyBonusIdx = PlayerPrefs.GetInt("daily_bonus_index");
        // The popup opens only for users on the Judgementday path or Facebook users, and only when
        // the locally stored index differs from the server's last weekly bonus index.
        if ((BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser()) && (nLastWeeklyBonusIdx != BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx))
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                UIDailyBonusPop.active.ActivePop();
                UIDailyBonusPop.active.SetInfo(true);
            });
        }
        else
        {
            CheckEventNews();
        }
    }

    public void CheckEventNews()
    {
        // After a half-second delay, ActiveEventNewsPop decides whether news shows or the chain
        // moves on to CheckFBInvite.
        LeanTween.delayedCall(0.5f, () =>
        {
            ActiveEventNewsPop(true);
        });
    }
    
    public void CheckFBInvite()
    {
        if (BQSingleton<BQDataManager>.Instance.IsFirstLogin && BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            // Cleared first so the invite popup is offered once per first login.
            BQSingleton<BQDataManager>.Instance.IsFirstLogin = false;
            UIInviteFBFriendsPop.active.ActivePop();
            UIInviteFBFriendsPop.active.SetInfo(true);
        }
        else
        {
            CheckBankruptcy();
        }
    }

    public void CheckBankruptcy()
    {
        if (BQSingleton<BQDataManager>.Instance.IsBankruptcy())
        {
            // A bankrupt player sees the bankruptcy shop only under the same condition as the
            // daily bonus; otherwise nothing opens and the chain ends.
            if(BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
            {
                UIBankruptcyShopPop.active.ActivePop();
                UIBankruptcyShopPop.active.SetInfo();
            }
        }
    }
    
    public void DoTutorial()
    {
        // Loaded additively so the lobby scene stays loaded underneath the tutorial.
        SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);                         //스텐실 그림때문에 튜토리얼 씬을 미리 로드
        StartCoroutine(CheckTutorialSceneloadedCrtn(SceneManager.GetSceneByName("Tutorial")));     
    }

    /// <summary>
    /// SetActiveScene needs a loaded scene, so the coroutine polls each frame until loading
    /// finishes.
    /// </summary>
    IEnumerator CheckTutorialSceneloadedCrtn(Scene tutorialScene)                           //미리 로드된 튜토리얼 씬이 로드끝나면 액티브 씬 교체
    {
        while (!tutorialScene.isLoaded)
        {
            yield return null;
        }
        SceneManager.SetActiveScene(tutorialScene);
    }

    public void OnMyinfoBtn()
    {
        UIBaseScene.active.SendToServer_ReqProfileByUserId(BQSingleton<BQDataManager>.Instance.myUserInfo.user_id);
        UIMyInfoSlidingPop.active.ActivePop();
    }

    public void OnTournamentBtn()
    {
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("ClickTour");
        UIBaseScene.active.SendToServer_ReqLeagueInfos();
    }

    public void OnPlayNowBtnDown()
    {        
        BQUtil.SetColorAllUiChildren(goPlayNowImages, colorPlayNowPressed);
    }

    public void OnPlayNowBtnUp()
    {
        BQUtil.SetColorAllUiChildren(goPlayNowImages, colorPlayNowNormal);
    }

    public void OnPlayNowBtn()
    {
        // While queued for a tournament, quick join is blocked; the popup's continue action only
        // leaves the queue and does not start a join.
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching)
        {
            UIBaseScene.active.ActiveTwoBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"),
                ContinueCallback, true, SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
        }
        else
        {
            // Collects room type ids in table order whose min chip, max chip and blind all fit the
            // player's chips; a max_chip of 0 means no upper limit.
            List<int> listRoomType = new List<int>();
            //켤수 있는 가장 높은 방

            for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
            {
                //바이인 블라인드 맥스
                if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                {
                    if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                    {
                        if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].blind <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                        {
                            // Example: with 5000 chips, a room with min 1000, max 10000 and blind
                            // 100 qualifies, while one with min 10000 does not.
                            listRoomType.Add(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].roomtype_id);
                        }
                    }
                }
            }

            bool bFind = false;
            if (listRoomType.Count > 0)
            {
                for (int i = 0; i < listRoomType.Count; ++i)
                {
                    if (listRoomType[i] == BQOption.nRoomType)
                    {
                        bFind = true;
                        break;
                    }
                }

                // If the saved room type is not among the fitting ones, the last fitting entry in
                // table order becomes the saved choice.
                if (!bFind)
                {
                    //저장된방없음->가장높은방
                    BQOption.nRoomType = listRoomType[listRoomType.Count - 1];
                }

                // Refreshes the buy-in label, because nRoomType may have just changed.
                SetSavedBuyin();

                Xl_RoomType.Data roomTypeInfo = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(BQOption.nRoomType);
                // The join is re-checked against min and max chips for the chosen type before the
                // quick-join request is sent.
                if (roomTypeInfo != null && roomTypeInfo.min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip &&
                    (roomTypeInfo.max_chip == 0 || roomTypeInfo.max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip))
                {
                    UIBaseScene.active.SendToServer_ReqQuickJoinRoom();
                }
                else
                {
                    UIBaseScene.active.ActiveOneBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("MainLobbyView.CannotPlayNow"), null, true);
                }
            }
            else
            {
                // Reached when no room type fits the player's chips at all.
                UIBaseScene.active.ActiveOneBtnMessagePop("Not enough chips", null, true);
            }
        }
    }

    private void ContinueCallback()
    {
        // The class name and the "playnow" tag are sent along with the request to leave the queue.
        UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name, "playnow");
    }

    public void OnPlayNowOptionBtn()
    {
        UIPlayNowOptionPop.active.ActivePop();
        UIPlayNowOptionPop.active.SetInfo();
    }

    public void OnRoomListBtn()
    {
        UIRoomListPop.active.ActivePop();
        UIRoomListPop.active.SetInfo();
    }

    public void OnEventBtn()
    {
        uiEventBox.gameObject.SetActive(true);
    }

    public void OnShopBtn()
    {
        UIShopPop.active.ActivePop();
        UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_NONE);
    }

    public void OnBoxBtn()
    {
        UIBaseScene.active.SendToServer_ReqDepoList();
        UIBoxPop.active.ActivePop();
    }
    public void OnRankingBtn()
    {
    }

    public void OnTestBtn()
    {
        SFSObject sfsObject = new SFSObject();

        sfsObject.PutInt("league_id", 1);

        BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("join_tournament_queue", sfsObject));
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including the tutorial skip flag, the daily bonus index and
    /// the event news settings used in this class.
    /// </summary>
    public void OnTwoButtonOk()
    {
        PlayerPrefs.DeleteAll();
    }

    public void OnFriendBtn()
    {
        // Facebook users ask the server for their friend list before the popup opens; guests open
        // the popup and fill it locally through SetInfo.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            UIBaseScene.active.SendToServer_ReqFriendList();
            UIFriendsPop.active.ActivePop();
        }
        else
        {
            UIFriendsPop.active.ActivePop();
            UIFriendsPop.active.SetInfo();
        }
    }

    public void OnMissionBtn()
    {
        if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
        {
            // Cleared so the mission popup opens with no preset category.
            UIMissionPop.active.strStartCategory = string.Empty;
            
            UIBaseScene.active.SendToServer_ReqMissionList();

            UIMissionPop.active.ActivePop();
        }
        else
        {
            // Users who are neither on the Judgementday path nor Facebook users are shown the
            // Facebook prompt instead of missions.
            UIFacebookAlertPop.active.ActivePop();
        }
    }

    public void OnOptionBtn()
    {
        UIBaseScene.active.ActiveOptionPop();
    }

    public void OnThirdPartyPaymentBtn()
    {
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching)
        {
            UIBaseScene.active.ActiveTwoBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"),
                ContinueThirdCallback, true, SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
        }
        else
        {
            // Without a business token no request is made and the click does nothing.
            if (!string.IsNullOrEmpty(BQSingleton<BQDataManager>.Instance.myTokenForBusiness))
            {
                ReqestThirdPartyDeviceToken();
            }
        }
    }

    private void ContinueThirdCallback()
    {
        UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name, "charge");
    }

    public void ReqestThirdPartyDeviceToken()
    {
        BQPlugin.ShowProgress(true);

        // The business token and device ID are placed into a fixed delimited parameter string, and
        // the whole string is URL-escaped before being appended.
        string strUrl = BQSingleton<BQNetManager>.Instance.strXimpayUrl +
            "getToken4Payment.php?params=" +
            WWW.EscapeURL(string.Format("-||{0}||-||-||-||-||-||{1}||-||-", BQSingleton<BQDataManager>.Instance.myTokenForBusiness, BQPlugin.GetDeviceID()));

        BQUtil.DebugLog("ReqestThirdPartyDeviceToken : " + BQSingleton<BQNetManager>.Instance.strXimpayUrl);

        WWW www = new WWW(strUrl);
        StartCoroutine(ResponseThirdPartyDeviceToken(www));
    }

    IEnumerator ResponseThirdPartyDeviceToken(WWW www)
    {
        BQUtil.DebugLog("== ResponseThirdPartyDeviceToken");
        
        // The progress indicator is turned off before the yield, so it is not shown while the
        // request is in flight.
        BQPlugin.ShowProgress(false);

        // Yielding a WWW suspends the coroutine until the request completes or fails.
        yield return www;
        
        BQUtil.DebugLog(" -- isDone : " + www.isDone.ToString());
        BQUtil.DebugLog(" -- error : " + www.error);

        if (www.responseHeaders != null && www.responseHeaders.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in www.responseHeaders)
            {
                BQUtil.DebugLog(" -- responseHeaders[" + pair.Key + "] : " + pair.Value);
            }
        }

        BQUtil.DebugLog(" -- url : " + BQSingleton<BQNetManager>.Instance.strXimpayUrl);
        BQUtil.DebugLog(" -- text length : " + (www.text != null ? www.text.Length : 0));

        // On success the whole response body is used as the payment token.
        if (www.error == null)
        {
            string strVia = "APP";
            string strPlatform = "-";

            strPlatform = "android";

            string strResponsedToken = www.text;

            BQUtil.DebugLog("=== ThirdPartyResponsedToken received");

            // The payment page URL carries the business token, device ID, platform, returned token
            // and via value in one escaped parameter string.
            string strUrl = BQSingleton<BQNetManager>.Instance.strXimpayUrl +
                "payments.html?params=" +
                WWW.EscapeURL(string.Format("-||{0}||-||-||-||-||-||{1}||{4}||-||{2}&svcCd=domino99&via={3}",
                BQSingleton<BQDataManager>.Instance.myTokenForBusiness, BQPlugin.GetDeviceID(), strResponsedToken,strVia, strPlatform));

            UIThirdPartyPaymentPop.active.ActivePop();
            UIThirdPartyPaymentPop.active.SetInfo(strUrl);
        }
        else
        {
            BQUtil.DebugLog("=== ResponseThirdPartyDeviceToken Error : " + www.error);
        }
        // Disposed on both the success and the error path.
        www.Dispose();
    }

    public void SetSavedBuyin()
    {
        Xl_RoomType.Data roomTypeInfo = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(BQOption.nRoomType);
        if (roomTypeInfo != null)
        {
            txtSavedBuyin.text = BQUtil.ConvertGoldstring(roomTypeInfo.buyin);
        }
        else
        {
            // Shown when the saved room type id has no entry in the room type table.
            txtSavedBuyin.text = "$ ??";
        }
    }

    public void SetSavedSpeed()
    {
        txtSavedSpeed.text = BQUtil.UppercaseFirst(BQOption.strRoomSpeed);
    }

    public void StartTimeBonusRefresh()
    {
        uiTimeBonusButtonInLeftMenu.StartRefreshInfo();
        uiTimeBonusButtonInEventMenu.StartRefreshInfo();
    }

    public void TimeBonusResult(long nRewardAmount)
    {
        // The claim result goes to whichever button recorded the claim, "event" or "left"; any
        // other value shows nothing.
        if(BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn == "event")
        {
            uiTimeBonusButtonInEventMenu.ShowClaimResult(nRewardAmount);
        }
        else if(BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn == "left")
        {
            uiTimeBonusButtonInLeftMenu.ShowClaimResult(nRewardAmount);
        }
    }

    public void OnGuestToFacebookBtn()
    {
        // Login starts only once the SDK is initialized and no session exists; otherwise the tap
        // is ignored.
        if (!FB.IsLoggedIn && FB.IsInitialized)
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, FacebookAuthCallback);
        }
    }

    void FacebookAuthCallback(ILoginResult result)
    {
        // Checks the SDK's login state rather than the result object, so cancel and error both
        // fall through to the log line.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var accessToken = AccessToken.CurrentAccessToken;

            // The current access token string is sent to the server to link the guest account to
            // Facebook.
            UIBaseScene.active.SendToServer_ReqGuestToFacebook(accessToken.TokenString);
        }
        else
        {
            BQUtil.DebugLog("User cancelled login");
        }
    }

    public void ActiveEventNewsPop(bool bAuto)
    {
        bool bOpen = false;

        // Automatic opening honours the "don't show today" setting; manual opening from a button
        // always shows the popup.
        if (bAuto)
        {
            int nEventNewsDontShowToday = PlayerPrefs.GetInt("event_news_dont_show_today");
            if (nEventNewsDontShowToday == 0)
            {
                bOpen = true;
            }
            else
            {
                string strNowDate = DateTime.Now.ToShortDateString();
                string strEventNewsLastDate = PlayerPrefs.GetString("event_news_last_date");

                // Compares today's short date string with the saved one; any difference, including
                // a missing saved date, counts as a new day and clears the flag.
                int nRet = string.Compare(strNowDate, strEventNewsLastDate);
                if (nRet != 0)
                {
                    bOpen = true;
                    PlayerPrefs.SetInt("event_news_dont_show_today", 0);
                }
                else
                {
                    // The news popup is skipped today, so the start-up chain continues with the
                    // Facebook invite check.
                    CheckFBInvite();
                }
            }
        }
        else
        {
            bOpen = true;
        }

        if (bOpen)
        {
            UIEventNewsPop.active.ActivePop();
            UIEventNewsPop.active.SetInfo(bAuto);
        }
    }
}
