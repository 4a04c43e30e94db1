/*
 * Panel listing last season's ranking for the league currently chosen in UITnmtRankRewardPop.
 * Enabling it clears the panel and sends a "last_season_rank" extension request through SmartFox
 * with the league id. SetInfo takes the ranking data and builds one row per frame, along with the
 * player's own rank and score. bListing marks a build in progress and blocks new requests
 * meanwhile; it is reset on disable together with the content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine.UI;
using SmartLocalization;

public class UITnmtLastweekPan : MonoBehaviour
{
	public UITnmtLastweekListItem uiTnmtLastweekListItem;
	public Text txtMyRank;
	public Text txtMyScore;
	
	public GameObject goContents;

	[HideInInspector]
	public bool bListing = false;

	private void ReqLastweek()
	{
		// No request is sent without a current league, or while rows are still being built.
		if (UITnmtRankRewardPop.active.GetCurLeagueInfo() != null && !bListing)
		{
			ClearInfo ();

			SFSObject sendObj = new SFSObject ();
			sendObj.PutInt ("league_id", UITnmtRankRewardPop.active.GetCurLeagueInfo().league_id);
			BQSingleton<BQNetManager>.Instance.smartFox.Send (new ExtensionRequest ("last_season_rank", sendObj));
		}
	}

	public void OnEnable()
	{
		ReqLastweek ();
	}

	public void OnDisable()
	{
		bListing = false;
		ClearInfo ();
	}

	private void ClearInfo()
	{
		BQUtil.RemoveAllChildren (goContents);

		txtMyRank.text = string.Empty;
		txtMyScore.text = string.Empty;
	}
	
	public void SetInfo(List<TnmtSeasonRankInfo> rankList, int nMyRank, long nMyScore, int nRankPct)
	{
		// StartCoroutine needs an active object, so ranking data that arrives while the panel is
		// hidden is dropped.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine((_SetInfo(rankList, nMyRank, nMyScore, nRankPct)));
		}
	}
	
	private IEnumerator _SetInfo(List<TnmtSeasonRankInfo> rankList, int nMyRank, long nMyScore, int nRankPct)
	{
		bListing = true;

		// Rows are built only if a league is still selected; otherwise bListing just flips on and
		// back off.
		if (UITnmtRankRewardPop.active.GetCurLeagueInfo() != null)
		{
			// E.g. a 5 percent ranking reads as the converted rank followed by "(Top 5%)".
			txtMyRank.text = string.Format("{0} (Top {1}%)", 
			                BQUtil.ConvertRankString(nMyRank),
			                nRankPct);
			txtMyScore.text = "$"+nMyScore.ToString("#,##0");

			for (int i = 0; i < rankList.Count; i++)
			{
				UITnmtLastweekListItem listItem = GameObject.Instantiate<UITnmtLastweekListItem>(uiTnmtLastweekListItem);
				listItem.transform.SetParent(goContents.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(rankList[i]);
				
				yield return null;
			}
		}
		
		bListing = false;
	}
}
