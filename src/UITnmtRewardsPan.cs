/*
 * Season reward panel. Enabling it clears the list and requests the current league's prize board.
 * SetInfo then adds one row per frame while bListing is true, and requests made during that time
 * are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class UITnmtRewardsPan : MonoBehaviour {
	public UITnmtRewardsListItem uiTnmtRewardsListItem;

	public GameObject goContents;

	[HideInInspector]
	public bool bListing = false;

	private void ReqRewards() {
		if(UITnmtRankRewardPop.active.GetCurLeagueInfo() != null) {
			if(bListing == false) {
				BQUtil.RemoveAllChildren(goContents);

				SFSObject oData = new SFSObject();
				oData.PutInt("league_id", UITnmtRankRewardPop.active.GetCurLeagueInfo().league_id);
				BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("season_prize_board", oData));
			}
		}
	}

	public void OnEnable() {
		ReqRewards();
	}

	/// <summary>
	/// The reset is needed because disabling stops the building coroutine, which then never clears
	/// bListing itself.
	/// </summary>
	public void OnDisable() {
		bListing = false;
		BQUtil.RemoveAllChildren(goContents);
	}

	public void SetInfo(List<TnmtRewardsInfo> rewardList) {
		// A response that arrives while the panel is inactive is dropped.
		if(gameObject.activeInHierarchy) {
			StartCoroutine(_SetInfo(rewardList));
		}
	}

	IEnumerator _SetInfo(List<TnmtRewardsInfo> rewardList) {
		bListing = true;

		for(int i=0; i<rewardList.Count; i++) {
			var listItem = Instantiate(uiTnmtRewardsListItem);
			listItem.transform.SetParent(goContents.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo(rewardList[i]);

			yield return null;
		}

		bListing = false;
	}
}
