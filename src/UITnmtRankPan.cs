/*
 * Season ranking panel. Enabling it clears the list and requests the current league's ranking from
 * the server. SetInfo then builds one row per frame and shows the user's own rank and score.
 * bListing stays true while rows are being built, so a request made during that time is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class UITnmtRankPan : MonoBehaviour {
	public UITnmtRankListItem uiTnmtRankListItem;
	public Text txtMyRank;
	public Text txtMyScore;

	public GameObject goContents;

	[HideInInspector]
	public bool bListing = false;

	private void ReqRank() {
		if(UITnmtRankRewardPop.active.GetCurLeagueInfo() != null) {
			if(bListing == false) {
				ClearInfo();

				SFSObject oData = new SFSObject();
				oData.PutInt("league_id", UITnmtRankRewardPop.active.GetCurLeagueInfo().league_id);
				BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("season_rank_list", oData));
			}
		}
	}

	public void OnEnable() {
		ReqRank();
	}

	/// <summary>
	/// Unity stops coroutines when the object is disabled, so bListing is reset here; otherwise a
	/// list left half-built would block every later request.
	/// </summary>
	public void OnDisable() {
		bListing = false;
		ClearInfo();
	}

	private void ClearInfo() {
		BQUtil.RemoveAllChildren(goContents);

		txtMyRank.text = string.Empty;
		txtMyScore.text = string.Empty;
	}

	public void SetInfo(List<TnmtSeasonRankInfo> rankList) {
		// A response that arrives while the panel is inactive is dropped.
		if(gameObject.activeInHierarchy) {
			StartCoroutine(_SetInfo(rankList));
		}
	}

	IEnumerator _SetInfo(List<TnmtSeasonRankInfo> rankList) {
		bListing = true;

		if(UITnmtRankRewardPop.active.GetCurLeagueInfo() != null) {
			// For example, a rank of 12 with rank_pct 5 gives the rank string for 12 followed by "
			// (Top 5%)".
			txtMyRank.text = string.Format("{0} (Top {1}%)", BQUtil.ConvertRankString(UITnmtRankRewardPop.active.GetCurLeagueInfo().my_rank), UITnmtRankRewardPop.active.GetCurLeagueInfo().rank_pct);
			txtMyScore.text = "$" + UITnmtRankRewardPop.active.GetCurLeagueInfo().my_score.ToString("#,##0");

			for(int i=0; i<rankList.Count; i++) {
				var listItem = Instantiate(uiTnmtRankListItem);
				listItem.transform.SetParent(goContents.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(rankList[i]);

				yield return null;
			}
		}

		bListing = false;
	}
}
