/*
 * Tournament lobby popup holding three league cards in a horizontal snap scroll. Each frame, it
 * scales every card by its distance from the frame center. SetInfo fills every card and jumps the
 * scroll to the first page once the scroll is ready. OnPageChanged starts the current card's
 * animations, shows the user's rank and score for that league, and records its id for the rank and
 * reward popup.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.UI.Extensions;
using System.Collections;

public class UITournamentPop : UIBasePop {
	public static UITournamentPop active = null;

	public HorizontalScrollSnap horScrollSnap;

	public Text txtMyRank;
	public Text txtMyScore;

	public UITnmtLeaguePan[] leagues = new UITnmtLeaguePan[3];

	private int nCurLeagueId = -1;

	public override void Awake() {
		base.Awake();
		active = this;
	}

	void Update() {
		for(int i=0; i<leagues.Length; i++) {
			float fDist = Vector3.Distance(goPopupFrame.transform.position, leagues[i].gameObject.transform.position);

			if(fDist < 10f) {
				// Distance 0 gives scale 1, distance 5 gives 0.9, and distance 10 or more gives
				// 0.8.
				leagues[i].transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.8f, 0.8f, 0.8f), fDist/10f);
			} else {
				leagues[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
		}
	}

	// 팝업이 처음 갱신될 때(보일 때)
	public void SetInfo() {
		// Until a page change sets it, the rank button passes -1. No league matches that id, so
		// the rank and reward popup gets no league and sends no requests.
		nCurLeagueId = -1;
		StartCoroutine(InitCityPosition());

		for(int i=0; i<leagues.Length; i++) {
			leagues[i].SetInfo();
		}
	}

	IEnumerator InitCityPosition() {
		while(!horScrollSnap.isInit()) {
			yield return null;
		}

		// Jumps to the first page, then again 0.1 seconds later.
		horScrollSnap.GoToScreen(0);

		yield return new WaitForSeconds(0.1f);
		horScrollSnap.GoToScreen(0);
	}

	public void OnPageChanged(int nCurPage) {
		txtMyRank.text = "??";
		txtMyScore.text = "??";

		for(int i=0; i<leagues.Length; i++) {
			if(i == nCurPage) {
				leagues[i].ShowAnim(true);
			} else {
				leagues[i].ShowAnim(false);

				// Rank and score stay "??", and nCurLeagueId keeps its last value, unless the
				// current page's league is in the list.
				int nLeagueId = leagues[nCurPage].nLeagueId;
				if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(nLeagueId)) {
					txtMyRank.text = BQUtil.ConvertRankString(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].my_rank);
					txtMyScore.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].my_score);
					nCurLeagueId = nLeagueId;
				}
			}
		}
	}

	public void OnRankRewardBtn() {
		UITnmtRankRewardPop.active.ActivePop();
		UITnmtRankRewardPop.active.SetInfo(nCurLeagueId);
	}

	public void OnCloseBtn() {
		ClearPop();
	}
}
