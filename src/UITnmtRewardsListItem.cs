/*
 * One row of the season reward table, showing the rank label, chip prize, crown and event prize.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtRewardsListItem : MonoBehaviour {
	public Text txtRank;
	public Text txtRankPostfix;
	public Text txtChipPrize;
	public GameObject goCrown;
	public Image imgCrown;
	public Text txtEventPrize;

	public void SetInfo(TnmtRewardsInfo ri) {
		// A label ending in "%" is shown whole. Any other label is split before its last two
		// characters, so "12th" shows "12" with the postfix "th".
		if(ri.rank_string.EndsWith("%")) {
			txtRank.text = ri.rank_string;
			txtRankPostfix.gameObject.SetActive(false);
		} else {
			txtRank.text = ri.rank_string.Substring(0, ri.rank_string.Length-2);
			txtRankPostfix.text = ri.rank_string.Substring(ri.rank_string.Length-2);
		}
		txtChipPrize.text = "$" + ri.prize.ToString("#,##0");

		imgCrown.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtCrownSprite(ri.prize_crown);
		// A null sprite hides the crown object.
		if(imgCrown.sprite == null) {
			goCrown.SetActive(false);
		}

		txtEventPrize.text = ri.event_prize;
	}
}
