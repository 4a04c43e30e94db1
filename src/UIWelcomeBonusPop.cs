/*
 * Welcome bonus popup. When it was opened with SetInfo(true), closing it goes on to the lobby's
 * daily bonus check.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWelcomeBonusPop : UIBasePop {
	public static UIWelcomeBonusPop active = null;
	private bool bAutoShow;

	public override void Awake() {
		base.Awake();
		active = this;
	}

	public void SetInfo(bool bAuto) {
		bAutoShow = bAuto;
	}

	public override void ClearPop() {
		base.ClearPop();

		if(bAutoShow) {
			UIMainLobbyView.active.CheckDailyBonus();
		}
	}

	public void OnOkBtn() {
		ClearPop();
	}
}
