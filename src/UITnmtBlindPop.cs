/*
 * Shows a message at full opacity for fDuration seconds, then fades the frame out over fFadeTime
 * seconds and clears and scales the popup down when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtBlindPop : UIBasePop {
	public static UITnmtBlindPop active = null;
	public Text txtMessage;

	public float fFadeTime = 0.5f;

	public override void Awake() {
		base.Awake();
		active = this;
	}

	public void SetInfo(string strMsg, float fDuration) {
		bUserTweenAni = false;
		// Resets opacity to 1 so a frame left at 0 by an earlier fade is visible again.
		BQUtil.SetAlphaAllUIChildren(goPopupFrame, 1f);
		txtMessage.text = strMsg;

		Invoke("HidePop", fDuration);
	}

	private void HidePop() {
		BQUtil.CrossFadeAlphaAllUIChildren(goPopupFrame, 0f, fFadeTime, false);
		Invoke("ClearPop", fFadeTime);
	}

	public override void ClearPop() {
		base.ClearPop();
		ScaleDown();
	}
}
