using UnityEngine;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Util;
using SmartLocalization;
using System;

public class UIIntroScene : UIBaseScene {
	SmartFox sfs;

    private string strUserId;
    private string strNickname;
    private string strFbToken;

    public override void Awake(){
        base.Awake();

        if (BQSingleton<BQNetManager>.Instance.smartFox != null)
        {
            BQSingleton<BQNetManager>.Instance.smartFox.Disconnect();
        }
    }

	// Use this for initialization
	public override void Start () {
        base.Start();

        BQSingleton<BQDataManager>.Instance.invitableFBFriendList.Clear();

        UILoginView.active.SetCurView ();
	}

	public override void SignUp(string strNick, string strToken)
	{
        strNickname = strNick;
        strFbToken = strToken;

		base.SignUp (strNick, strToken);
		
        ConfigData cfg = BQSingleton<BQNetManager>.Instance.GetSignupConfigData();
						
		sfs = new SmartFox();
		
		// Set ThreadSafeMode explicitly, or Windows Store builds will get a wrong default value (false)
        sfs.ThreadSafeMode = true;
		
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnectionForSignup);
		sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLostForSignup);

        sfs.AddEventListener(SFSEvent.LOGIN, OnSignup);
		sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnSignupError);
		sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		
		// connect to SFS2X
		sfs.Connect(cfg);
	}

	
	private void OnConnectionForSignup(BaseEvent evt){
        BQPlugin.ShowProgress(false);
		
		if ((bool)evt.Params["success"])
		{
            ISFSObject param = new SFSObject();
            param.PutUtfString("loginOs", BQUtil.GetOSString());
            param.PutUtfString("version", BQSingleton<BQDataManager>.Instance.configData.clientVersion);

			// 회원가입 필요
            // 일반유저
            if (string.IsNullOrEmpty(strFbToken))
            {
                param.PutUtfString("type_account", "guest");
                param.PutUtfString("nick", strNickname);
                string strDeviceId = BQPlugin.GetDeviceID();
                param.PutUtfString("device_id", strDeviceId);
                if (!string.IsNullOrEmpty(strDeviceId))
                {
                    // Send login request passing the selected zone name
                    sfs.Send(new Sfs2X.Requests.LoginRequest("", "", "BQSignup", param));
                }
            }
            // 페이스북유저
            else
            {
                param.PutUtfString("type_account", "facebook");
                param.PutUtfString("fb_token", strFbToken);

                if (!string.IsNullOrEmpty(strFbToken))
                {
                    // Send login request passing the selected zone name
                    sfs.Send(new Sfs2X.Requests.LoginRequest("", "", "BQSignup", param));
                }
            }
			
		}
		else
		{	
			// Remove SFS2X listeners and re-enable interface
			sfs.RemoveAllEventListeners();
			sfs.Disconnect ();
            sfs = null;

            ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Network.ConnectionFail"), null, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
            UILoginView.active.ShowManualLogin ();
		}
	}
	
	private void OnConnectionLostForSignup(BaseEvent evt)
	{		
		BQPlugin.ShowProgress(false);
		
		// Remove SFS2X listeners and reset the GUI
		sfs.RemoveAllEventListeners();
								
		// Show error message
		string reason = (string)evt.Params["reason"];
		
		if (reason != ClientDisconnectionReason.MANUAL)
		{
            ActiveOneBtnMessagePop ("Connection was lost; reason is: " + reason, null, true);
		}

        UILoginView.active.ShowManualLogin ();
	}
	
	private void OnSignup(BaseEvent evt)
	{
        sfs.Send(new ExtensionRequest("sign_up", new SFSObject()));
	}
	
	private void OnSignupError(BaseEvent evt)
	{
        BQPlugin.ShowProgress(false);
		
		// Disconnect
		sfs.Disconnect ();

		// Remove SFS2X listeners
		sfs.RemoveAllEventListeners ();
        sfs = null;

        ActiveOneBtnMessagePop ("Signup failed: " + (string)evt.Params["errorMessage"], null, true);
        UILoginView.active.ShowManualLogin ();
	}

	public override void Login(string strAddr, int nPort, string strId, string strToken)
	{
		base.Login (strAddr, nPort, strId, strToken);

        strUserId = strId;
        strFbToken = strToken;

		ConfigData cfg = BQSingleton<BQNetManager>.Instance.GetLoginConfigData(strAddr, nPort);
						
		// Initializes the SmartFox client
		sfs = new SmartFox ();
		
		// Set ThreadSafeMode just in case iOS is in the build
		sfs.ThreadSafeMode = true;
		
		sfs.AddEventListener (SFSEvent.CONNECTION, OnConnectionForLogin);
		sfs.AddEventListener (SFSEvent.CONNECTION_LOST, OnConnectionLostForLogin);
		sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetryForLogin);
		sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResumeForLogin);

		sfs.AddEventListener (SFSEvent.LOGIN, OnLogin);
		sfs.AddEventListener (SFSEvent.LOGIN_ERROR, OnLoginError);

        sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		
		// connect to SFS2X
        sfs.Connect(cfg);

        BQPlugin.ShowProgress(true, LanguageManager.Instance.GetTextValue("Network.Connecting"));
	}

	private void OnConnectionForLogin(BaseEvent evt)
	{
        BQPlugin.ShowProgress(false);
		
		if ((bool)evt.Params["success"])
		{
            // 여기서 닉네임 없이 로그인 시킨다.
            ISFSObject param = new SFSObject();
            param.PutUtfString("loginOs", BQUtil.GetOSString());
            param.PutUtfString("device_id", BQPlugin.GetDeviceID());
            // 일반유저
            if (string.IsNullOrEmpty(strFbToken))
            {
                param.PutUtfString("type_account", "guest");
            }
            // 페이스북유저
            else
            {
                param.PutUtfString("type_account", "facebook");
                param.PutUtfString("fb_token", strFbToken);
            }

			sfs.Send (new Sfs2X.Requests.LoginRequest(strUserId, null, "BQServer", param));
		}
		else
		{	
			// Remove SFS2X listeners and re-enable interface
			sfs.RemoveAllEventListeners();
			sfs.Disconnect ();
            sfs = null;

            ActiveOneBtnMessagePop (LanguageManager.Instance.GetTextValue("Network.ConnectionFail"), null, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
            UILoginView.active.ShowManualLogin ();
		}
	}
	
	private void OnConnectionLostForLogin(BaseEvent evt)
	{		
		BQPlugin.ShowProgress(false);
		
		// Remove SFS2X listeners and reset the GUI
		sfs.RemoveAllEventListeners();
								
		// Show error message
		string reason = (string)evt.Params["reason"];
		
		if (reason != ClientDisconnectionReason.MANUAL)
		{
            ActiveOneBtnMessagePop ("Connection was lost; reason is: " + reason, null, true);
		}

        UILoginView.active.ShowManualLogin ();
	}

	private void OnConnectionRetryForLogin(BaseEvent evt)
	{
		// 부드러운 UI 표현을 위해 Restore를 여기서 풀지 않는다.
	}

	private void OnConnectionResumeForLogin(BaseEvent evt)
	{
		// 부드러운 UI 표현을 위해 Restore를 여기서 풀지 않는다.

        BQPlugin.ShowProgress(false);

		BQUtil.DebugLog("Connection resume");
        
        BQPlugin.ShowProgress(false);

	}

	private void OnLogin(BaseEvent evt)
	{
        BQSingleton<BQNetManager>.Instance.smartFox = this.sfs;
	}

	private void OnLobbyNotFoundOkBtn()
	{
		Application.Quit();
	}

    // 실패시 재로그인가능하도록
    private void OnLoginError(BaseEvent evt)
    {
        sfs.Disconnect ();
        
        // Remove SFS2X listeners
        sfs.RemoveAllEventListeners ();
        sfs = null;

        // 매뉴얼로그인
        UILoginView.active.ShowManualLogin ();
    }

    public override void OnUserVarUpdate(BaseEvent evt)
    {
        base.OnUserVarUpdate(evt);

        User theUser = (User)evt.Params["user"];
        if (theUser.IsItMe)
        {
            
			BQSingleton<BQDataManager>.Instance.myUserInfo = new UserInfo(BQSingleton<BQNetManager>.Instance.smartFox.MySelf);
			TapjoyUnity.Tapjoy.SetUserID(BQSingleton<BQDataManager>.Instance.myUserInfo.user_account);
			TapjoyUnity.Tapjoy.SetUserLevel(BQSingleton<BQDataManager>.Instance.myUserInfo.level);
        }
    }

    public override void OnExtensionResponse(BaseEvent evt)
    {
        base.OnExtensionResponse(evt);

        try
        {
            String cmd = (String)evt.Params["cmd"];
            ISFSObject dt = (SFSObject)evt.Params["params"];
            if (dt == null)
            {
                return;
            }

            if (dt.ContainsKey("error_obj"))
            {
                return;
            }

            if (cmd == "sign_up") {

                // Disconnect 
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
                sfs = null;

				BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("Login");

                string strVersionStatus = dt.GetUtfString("version_status");
                if (strVersionStatus == "update_available")
                {
                    // 업데이트 팝업
                    UIUpdateClientWarningPop.active.ActivePop();
                    UIUpdateClientWarningPop.active.SetInfo(false, dt);
                }
                else if (strVersionStatus == "must_update")
                {
                    // 강제업데이트 팝업
                    UIUpdateClientWarningPop.active.ActivePop();
                    UIUpdateClientWarningPop.active.SetInfo(true, dt);
                }
                else
                {
                    Login(dt);
                }
                    
            }
            else if (cmd == "welcome_to_domino_99") {

                BQSingleton<BQDataManager>.Instance.HasWelcomeBonus = dt.GetBool("has_welcomebonus");
				BQSingleton<BQDataManager>.Instance.is_tutorial_done = dt.GetBool("is_tutorial_done");
                BQSingleton<BQDataManager>.Instance.IsFirstLogin = dt.GetBool("is_first_login");
				BQSingleton<BQDataManager>.Instance.IsJudgementday = dt.GetBool("is_judgementday");
                BQSingleton<BQDataManager>.Instance.IsXimpayOn = dt.GetBool("ximpay");	// 해당 정보는 login CCU 를 상승시키는 로직인 ximpay_url 을 호출하기 때문에 ximpay 사용 여부를 별도로 미리 판단해서 아래 url을 셋팅한다. 
				BQSingleton<BQNetManager>.Instance.strXimpayUrl = dt.GetUtfString("ximpay_url");
				BQSingleton<BQNetManager>.Instance.strEventNewsUrl = dt.GetUtfString("eventnews_url");

				BQSingleton<BQDataManager>.Instance.nChangeNickCost = dt.GetInt("change_nickname_cost");
				BQSingleton<BQDataManager>.Instance.nChangePhotoCost = dt.GetInt("change_photo_cost");

                BQSingleton<BQDataManager>.Instance.nMaxFriendCount = 200;
                if (dt.ContainsKey("max_friend")) {
                    BQSingleton<BQDataManager>.Instance.nMaxFriendCount = dt.GetInt("max_friend");
                }

                int nIdleCheckMsec = dt.GetInt("inroom_idle_check_client_term");
                BQSingleton<BQNetManager>.Instance.fPingInterval = nIdleCheckMsec / 1000f;

                BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");
            }
        }
        catch (Exception e) {
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    public override void Login(ISFSObject dt)
    {
        base.Login(dt);

        if(dt != null) {
            // ****** set and save
            PlayerPrefs.SetString("bq_account", dt.GetUtfString("account"));
            PlayerPrefs.SetString("bq_acc_type", dt.GetUtfString("type_account"));

            string strAddr = dt.GetUtfString("gameserver_ip");
            int nPort = dt.GetInt("gameserver_port");
            int nOrgPort = dt.GetInt("gameserver_port");
            Login(strAddr, nPort, dt.GetUtfString("account"), strFbToken);
        }
    }

    public override void Update()
    {
        base.Update();

		if (sfs != null)
		{
            sfs.ProcessEvents();
		}
    }
}
