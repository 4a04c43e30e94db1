/*
 * Login screen that chooses between manual and automatic login. NotifyActive hides both panels,
 * reads the saved account from the PlayerPrefs key "bq_account", polls every 0.1 s until config
 * data exists to show the version, and initializes the Facebook SDK or reuses it. With no saved
 * account the manual panel is shown. Otherwise the auto panel is shown; a saved account type of
 * "guest" signs up as a guest after 2 s, and any other type runs the Facebook login. A Facebook
 * login requests read permissions if needed, stores the access token, then queries the Graph API
 * for name and token_for_business before calling SignUp. Any Facebook failure shows a
 * connection-failure popup and falls back to manual login.
 */
using System.Collections.Generic;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoginView : UIBaseView{
	public static UILoginView active;

	public GameObject goManualLogin;
	public GameObject goAutoLogin;
	public Button btnGuest;
	public Text txtVersion;

	public string strAccount                            = string.Empty;
	public string strFbToken                            = string.Empty;

	private void Awake(){
		active = this;
	}
	
	public override void NotifyActive(){
		base.NotifyActive();
		txtVersion.gameObject.SetActive(false);
		btnGuest.gameObject.SetActive(true);
		// The polling stops itself once configData is non-null.
		InvokeRepeating("RefreshVersion", 0f, 0.1f);

		HideAllLogin();
		strAccount = PlayerPrefs.GetString("bq_account");
		// FB.Init calls FacebookInitCallback when initialization completes. If the SDK is already
		// initialized, the callback is called directly, so both cases follow the same path.
		if(!FB.IsInitialized){
			FB.Init(FacebookInitCallback, OnHideUnity);
		}
		else{
			FB.ActivateApp();
			FacebookInitCallback();
		}
	}
	void RefreshVersion(){
		if(BQSingleton<BQDataManager>.Instance.configData != null){
			CancelInvoke ("RefreshVersion");
			txtVersion.gameObject.SetActive(true);
			txtVersion.text = "Ver "+BQSingleton<BQDataManager>.Instance.configData.clientVersion;
		}
	}
	
	void FacebookInitCallback(){
		if(FB.IsInitialized){
			FB.ActivateApp();
			if(string.IsNullOrEmpty(strAccount)){
				goManualLogin.SetActive(true);
				goAutoLogin.SetActive(false);
			}
			else{
				ShowAutoLogin();
				if(PlayerPrefs.GetString("bq_acc_type") == "guest"){
					// Invoked by name after 2 s. A guest sign-up generates a fresh nickname each
					// time and sends an empty token.
					Invoke("OnGuestLoginBtn", 2f);
				}
				else{
					FacebookLogin();
				}
			}
		}
		else{
			BQUtil.DebugLog("Failed to Initialize the Facebook SDK");
		}
	}
	
	public void OnFacebookLoginBtn(){
		FacebookLogin();
	}
	
	void FacebookLogin(){
		if(FB.IsInitialized){
			if(!FB.IsLoggedIn){
				var permissions = new List<string> (){ "public_profile", "email", "user_friends" };
				FB.LogInWithReadPermissions (permissions, FacebookAuthCallback);
			}
			else{
				FacebookLoginPostProcess();
			}
		}
	}
	
	void FacebookLoginPostProcess(){
		// Both callers check FB.IsLoggedIn before this point, so a current access token is
		// expected here.
		AccessToken accessToken = AccessToken.CurrentAccessToken;
		BQUtil.DebugLog(accessToken.UserId);
		
		// Saved before the API call because FacebookUserNameCallback passes strFbToken to SignUp.
		strFbToken = accessToken.TokenString;
		FB.API("/me?fields=name,token_for_business", HttpMethod.GET, FacebookUserNameCallback);
	}
	
	void FacebookAuthCallback(ILoginResult result){
		if(FB.IsLoggedIn){
			FacebookLoginPostProcess();
		}
		else{
			BQUtil.DebugLog("User cancelled login");
			UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Network.ConnectionFail"), null, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
			ShowManualLogin();
		}
	}
	
	void FacebookUserNameCallback(IResult result){
		if(result.Error == null){
			// token_for_business is stored on the data manager before SignUp runs.
			BQSingleton<BQDataManager>.Instance.myTokenForBusiness = result.ResultDictionary["token_for_business"].ToString();
			UIBaseScene.active.SignUp(result.ResultDictionary["name"].ToString(), strFbToken);
		}
		else{
			BQUtil.DebugLog(result.Error);
			UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Network.ConnectionFail"), null, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
			ShowManualLogin();
		}
	}

	void OnHideUnity(bool isGameShown){
		BQUtil.DebugLog("Is game shown: " + isGameShown );
	}
	
	public void OnGuestLoginBtn(){
		UIBaseScene.active.SignUp(BQUtil.GenerateNickname(), string.Empty);
	}

	public void OnDeleteSettingsBtn(){
		// Clears every PlayerPrefs key, including the saved account and the account type.
		PlayerPrefs.DeleteAll();
	}

	#region UI_CONTROL
	
	public void ShowManualLogin(){
		// Removing the account makes the next NotifyActive start in manual login. Only
		// "bq_account" is removed; "bq_acc_type" stays.
		PlayerPrefs.DeleteKey("bq_account");
		if(FB.IsLoggedIn) FB.LogOut();

		goManualLogin.SetActive(true);
		goAutoLogin.SetActive(false);
	}
	
	public void ShowAutoLogin(){
		goManualLogin.SetActive(false);
		goAutoLogin.SetActive(true);
	}
	
	public void HideAllLogin(){
		goManualLogin.SetActive(false);
		goAutoLogin.SetActive(false);
	}
	
	#endregion
}
