/*
 * One row of the season ranking list, showing rank, nickname, score and a crown. A click opens a
 * profile only when the row has a positive friend_id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtRankListItem : MonoBehaviour {
	public Text txtRank;
	public Text txtNickname;
	public Text txtScore;
	public GameObject goCrown;
	public Image imgCrown;

	private TnmtSeasonRankInfo rankInfo;

	public void SetInfo(TnmtSeasonRankInfo sri) {
		rankInfo = sri;

		txtRank.text = sri.rank.ToString();
		txtNickname.text = sri.nick;
		txtScore.text = "$" + sri.score.ToString("#,##0");

		imgCrown.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtCrownSprite(sri.prize_crown);
		// A null sprite means no crown applies, and the crown object is hidden.
		if(imgCrown.sprite == null) {
			goCrown.SetActive(false);
		}
	}

	public void OnBtn() {
		if(rankInfo != null) {
			// Rows with friend_id 0 or less open nothing.
			if(rankInfo.friend_id > 0) {
				UIBaseScene.active.SendToServer_ReqProfileByFriendId(rankInfo.friend_id);
				UIOtherUserInfoPop.active.ActivePop();
			}
		}
	}
}
