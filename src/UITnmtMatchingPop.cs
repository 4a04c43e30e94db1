/*
 * Tournament matching indicator. After a one-second delay, it polls every 0.1 seconds and shows
 * the matching state, with queue size and league player count, while the user is matching, and
 * hides itself otherwise. ShowMoving stops that polling so the moving state is not replaced.
 * Cancel asks the server to leave the queue.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Requests;
using SmartLocalization;

public class UITnmtMatchingPop : MonoBehaviour {
	public static UITnmtMatchingPop active = null;
	private int nCurQueueCount;		// 현재 대기 인원
	private int nMaxQueueCount;		// 최대 대기 인원

	public GameObject goMatching;
	public GameObject goMoving;

	public Text txtMatching;		// 현재 보여줄 매칭 문구

	void Awake () {
		active = this;
	}

	void Start () {
		Hide();
		InvokeRepeating("CheckMatching", 1f, 0.1f);
	}

	private void CheckMatching() {
		if(BQSingleton<BQDataManager>.Instance.myUserInfo != null) {
			if(BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching) {
				ShowMatching();

				// If the user's league is not in the list, the previous text stays.
				if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(BQSingleton<BQDataManager>.Instance.myUserInfo.league_id))
					txtMatching.text = string.Format(LanguageManager.Instance.GetTextValue("TournamentMatch.Matching"),
													BQSingleton<BQDataManager>.Instance.nTnmtMatchingQueueSize,
													BQSingleton<BQDataManager>.Instance.TnmtLeagueList[BQSingleton<BQDataManager>.Instance.myUserInfo.league_id].players);
			} else {
				Hide();
			}
		} else {
			Hide();
		}
	}

	public void ShowMatching() {
		gameObject.SetActive(true);

		goMatching.SetActive(true);
		goMoving.SetActive(false);
	}

	public void ShowMoving() {
		// Without this cancel, the next poll would switch back to the matching view or hide.
		CancelInvoke("CheckMatching");
		gameObject.SetActive(true);

		goMatching.SetActive(false);
		goMoving.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void OnCancelBtn() {
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name);
	}
}
