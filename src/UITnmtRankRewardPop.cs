using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Container with four tabs: rank, rewards, last week and rules. Each tab panel reads its league
/// from GetCurLeagueInfo.
/// </summary>
public class UITnmtRankRewardPop : UIBasePop {
	public enum eRankRewardType {
		RRT_RANK = 0,
		RRT_REWARD,
		RRT_LASTWEEK,
		RRT_RULE,
		MAX
	}
	public static UITnmtRankRewardPop active = null;
	private TnmtLeagueInfo tnmtLeagueInfo;

	public Toggle tglRank;
	public Toggle tglRewards;
	public Toggle tglLastweek;
	public Toggle tglRule;

	public UITnmtRankPan uiTnmtRankPan;				// 시즌 랭킹순위 표시하는 팝업
	public UITnmtRewardsPan uiTnmtRewardsPan;		// 시즌 보상표 표시하는 팝업
	public UITnmtLastweekPan uiTnmtLastweekPan;		// 직전 시즌 결과 표시하는 팝업
	public UITnmtRulePan uiTnmtRulePan;				// 규칙 설명서 표시하는 팝업

	public Text txtLeagueName;
	public Text txtSeason;
	public Text txtPeriod;

	[HideInInspector]
	public bool bRequesting;

	public override void Awake() {
		base.Awake();
		active = this;
	}

	// 리그 랭킹 팝업이 처음 호출됐을 때
	public void SetInfo(int nLeagueId) {
		StartCoroutine(_SetInfo(nLeagueId));
	}

	IEnumerator _SetInfo(int nLeagueId) {
		// Waits for the open tween to finish before filling the popup and turning on panels.
		while(isTweening) {
			yield return null;
		}

		if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(nLeagueId)) {
			tnmtLeagueInfo = BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId];
		} else {
			// An unknown id leaves the header texts unchanged, and the panels then send no
			// requests because the league info is null.
			tnmtLeagueInfo = null;
		}

		if(tnmtLeagueInfo != null) {
			txtLeagueName.text = LanguageManager.Instance.GetTextValue("LeagueName_" + nLeagueId);
			txtSeason.text = LanguageManager.Instance.GetTextValue("TournamentLeague.Season") + " " + tnmtLeagueInfo.season_id;
			txtPeriod.text = "(" + BQUtil.GetPeriodString(tnmtLeagueInfo.season_start_date, tnmtLeagueInfo.season_end_date) + ")";
		}

		// If no toggle is on, turning on tglRank fires its value-changed handler, which shows the
		// panel. Otherwise the tab that is already on is shown again.
		if(tglRank.isOn == false && tglRewards.isOn == false && tglLastweek.isOn == false && tglRule.isOn == false) {
			tglRank.isOn = true;
		} else {
			if(tglRank.isOn) {
				ShowRankPan();
			} else if(tglRewards.isOn) {
				ShowRewardsPan();
			} else if(tglLastweek.isOn) {
				ShowLastweekPan();
			} else if(tglRule.isOn) {
				ShowRulePan();
			}
		}
	}

	// 현재 리그 정보 받아오기
	public TnmtLeagueInfo GetCurLeagueInfo() {
		return tnmtLeagueInfo;
	}

	// 시즌 랭킹 팝업 보여줌
	public void ShowRankPan() {
		uiTnmtRankPan.gameObject.SetActive(true);
	}

	// 시즌 보상표 팝업 보여줌
	public void ShowRewardsPan() {
		uiTnmtRewardsPan.gameObject.SetActive(true);
	}

	// 직전 시즌 결과 팝업 띄우기
	private void ShowLastweekPan() {
		uiTnmtLastweekPan.gameObject.SetActive(true);
	}

	// 규칙 설명서 팝업 띄우기
	private void ShowRulePan() {
		// The rule panel is the only one that needs an explicit SetInfo; the others load data in
		// OnEnable.
		uiTnmtRulePan.gameObject.SetActive(true);
		uiTnmtRulePan.SetInfo();
	}

	// 시즌 랭킹 팝업 보여주기/숨기기
	public void OnRankValueChanged(bool bOn) {
		if(bOn) {
			ShowRankPan();
		} else {
			uiTnmtRankPan.gameObject.SetActive(false);
		}
	}

	// 시즌 보상표 팝업 보여주기/숨기기
	public void OnRewardsValueChanged(bool bOn) {
		if(bOn) {
			ShowRewardsPan();
		} else {
			uiTnmtRewardsPan.gameObject.SetActive(false);
		}
	}

	// 직전 시즌 결과 팝업 보여주기/숨기기
	public void OnLastweekValueChanged(bool bOn) {
		if(bOn) {
			ShowLastweekPan();
		} else {
			uiTnmtLastweekPan.gameObject.SetActive(false);
		}
	}

	// 규칙 설명서 팝업 보여주기/숨기기
	public void OnRuleValueChanged(bool bOn) {
		if(bOn) {
			ShowRulePan();
		} else {
			uiTnmtRulePan.gameObject.SetActive(false);
		}
	}

	// 팝업 종료됨
	public override void ClearPop() {
		base.ClearPop();

		// Turning every toggle off makes the next SetInfo reopen on the rank tab.
		tglRank.isOn = false;
		tglRewards.isOn = false;
		tglLastweek.isOn = false;
		tglRule.isOn = false;
	}

	public void OnCloseBtn() {
		ClearPop();
	}
}
