/*
 * Startup logo step. It loads the "Intro" scene when BQPlugin.CheckPermission returns true, and
 * otherwise shows an Android dialog with a localized title, body and two buttons. A YES result
 * quits the app. A NO result opens the Android settings through BQPlugin, and no scene load
 * follows from this script.
 */
using UnionAssets.FLE;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILogoView : MonoBehaviour
{
	void Start(){
		bool bPermitted = BQPlugin.CheckPermission();
		if(bPermitted){
			SceneManager.LoadScene("Intro");
		}
		else{
			AndroidDialog dialog = AndroidDialog.Create (SmartLocalization.LanguageManager.Instance.GetTextValue("PermissionWarning.Title"), 
				SmartLocalization.LanguageManager.Instance.GetTextValue("PermissionWarning.Body"),
				SmartLocalization.LanguageManager.Instance.GetTextValue("PermissionWarning.CloseButton"),
				SmartLocalization.LanguageManager.Instance.GetTextValue("PermissionWarning.SettingButton"));
			dialog.addEventListener ("complete", OnDialogClose);
		}
	}

	private void OnDialogClose (CEvent e){
		(e.dispatcher as AndroidDialog).removeEventListener("complete", OnDialogClose);
		switch ((AndroidDialogResult)e.data){
			case AndroidDialogResult.YES:
			// Exit App
			Application.Quit();
			break;
			case AndroidDialogResult.NO:
			BQPlugin.ShowAndroidSetting();
			break;
		}
	}

	void GoToLoginView(){
	}
}
