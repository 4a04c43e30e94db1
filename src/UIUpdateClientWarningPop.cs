/*
 * Update prompt that holds on to the sign-up response so login can continue. SetInfo picks the
 * required or the optional message. Forced mode hides the later button and centres the update
 * button horizontally; optional mode puts it back at the original position recorded in Awake. The
 * later button resumes login with the stored response and closes the popup; the update button
 * opens the store page.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIUpdateClientWarningPop : UIBasePop
{
	public static UIUpdateClientWarningPop active;
	
	public Text txtMessage;
	public Button btnLater;
	public RectTransform rtUpdateBtn;

	private Vector3 posOrg;

	private ISFSObject signupResponse;

	public override void Awake(){
		base.Awake();
		active = this;
		// Captured once so later SetInfo calls can restore the layout after centring.
		posOrg = rtUpdateBtn.anchoredPosition3D;
	}

	public void SetInfo(bool bForceUpdate, ISFSObject dt){
		signupResponse = dt;
		if(bForceUpdate){
			txtMessage.text = LanguageManager.Instance.GetTextValue("Update.Required");
			btnLater.gameObject.SetActive(false);
			// An x of 0 centres the button relative to its anchors while keeping the original y
			// and z.
			rtUpdateBtn.anchoredPosition3D = new Vector3(0f, posOrg.y, posOrg.z);
		}
		else{
			txtMessage.text = LanguageManager.Instance.GetTextValue("Update.Select");
			btnLater.gameObject.SetActive(true);
			rtUpdateBtn.anchoredPosition3D = posOrg;
		}
	}

	#region CLICKS

	public void OnLaterBtn(){
		UIBaseScene.active.Login(signupResponse);
		ClearPop();
		return;
	}

	public void OnUpdateBtn(){
		Application.OpenURL("market://details?id=com.tordania.dominoqq");
	}
	
	#endregion
}
