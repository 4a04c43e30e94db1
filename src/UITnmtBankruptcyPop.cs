/*
 * Shows a tournament bankruptcy popup in one of two modes: a refill offer with the room's buy-in,
 * a diamond amount and a countdown, or a message saying why a refill is not possible. The refill
 * mode starts a once-per-second repeating call that updates the timer text and closes the popup
 * when the count runs out. ClearPop cancels that repeat, so closing by button or by timeout both
 * stop it. The refill button only sends a request to the server and leaves the popup open.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UITnmtBankruptcyPop : UIBasePop {
	public static UITnmtBankruptcyPop active = null;

	public Text txtBuyin;
	public Text txtDiamond;
	public Text txtRemainTime;		// 카운터 표시용

	public GameObject goCanRefill;
	public GameObject goCanNotRefill;
	public Text txtCanNotRefill;

	private float fRemainTime = 5f;

	public override void Awake() {
		base.Awake();
		active = this;
	}

	public void SetInfo(int nDia) {
		goCanRefill.SetActive(true);
		goCanNotRefill.SetActive(false);

		txtBuyin.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.buy_in);
		txtDiamond.text = nDia.ToString("#,##0");

		// The first tick runs at once, so the text shows 5, 4, 3, 2, 1, 0 over six ticks, and the
		// seventh tick sees -1 and closes the popup.
		fRemainTime = 5f;
		InvokeRepeating("CheckRemainTime", 0f, 1f);
	}

	public void SetInfo(string strReason) {
		goCanRefill.SetActive(false);
		goCanNotRefill.SetActive(true);

		if(strReason == "diamond") {
			txtCanNotRefill.text = LanguageManager.Instance.GetTextValue("TournamentGame.Bankrupt.NoDia");
		} else if(strReason == "chip") {
			txtCanNotRefill.text = LanguageManager.Instance.GetTextValue("TournamentGame.Bankrupt.NoChip");
		} else {
			// Any reason other than these two shows a placeholder.
			txtCanNotRefill.text = "??";
		}
	}

	private void CheckRemainTime() {
		if(fRemainTime >= 0f) {
			txtRemainTime.text = string.Format(LanguageManager.Instance.GetTextValue("TournamentGame.Bankrupt.Timer"), (int)fRemainTime);
			fRemainTime--;
		} else {
			ClearPop();
		}
	}

	public override void ClearPop() {
		base.ClearPop();
		CancelInvoke("CheckRemainTime");
	}

	public void OnLeaveBtn() {
		ClearPop();
	}

	public void OnRefillBtn() {
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new Sfs2X.Requests.ExtensionRequest("refill_tournament_buyin", new Sfs2X.Entities.Data.SFSObject()));
	}
}
