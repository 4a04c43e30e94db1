/*
 * One row of last season's tournament ranking. It shows the rank, nickname, score and crown, and
 * on press loads the ranked player's profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtLastweekListItem : MonoBehaviour
{
	public Text txtRank;
	public Text txtNickname;
	public Text txtScore;

	public GameObject goCrown;
	public Image imgCrown;

	private TnmtSeasonRankInfo rankInfo;

	public void SetInfo(TnmtSeasonRankInfo sri)
	{
		rankInfo = sri;

		txtRank.text = sri.rank.ToString();
		txtNickname.text = sri.nick;
		txtScore.text = "$"+sri.score.ToString("#,##0");
		
		imgCrown.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtCrownSprite (sri.prize_crown);
		
		// The crown object is only hidden here, never shown, so when a sprite exists it stays as
		// the prefab set it.
		if (imgCrown.sprite == null) 
		{
			goCrown.SetActive(false);
		}
	}
	
	public void OnBtn()
	{
		// Only positive friend ids are requested. The profile popup opens right after sending,
		// before any reply arrives.
		if (rankInfo != null && rankInfo.friend_id > 0) 
		{
			// Server에 Request 날림 - 마지막 주 Rank 리스트 아이템
			
			UIBaseScene.active.SendToServer_ReqProfileByFriendId (rankInfo.friend_id);
			
			UIOtherUserInfoPop.active.ActivePop ();
		}
	}
}
