/*
 * Fills one league card from the shared league list, keyed by nLeagueId, with prizes, buy-in,
 * ticket cost, player count, season period and season number. A gift image is downloaded in the
 * background and shown only if the download succeeds. The enter button checks in order whether the
 * user is already matching, short of chips, or short of tickets, and opens a two-button message
 * for the first case that applies. When none applies, it sends the join-queue request. Its
 * callbacks either leave the current queue or open the shop on the chip or ticket tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using SmartLocalization;

public class UITnmtLeaguePan : MonoBehaviour {
	public int nLeagueId;
	public Text txtMatchPrize;		// 획득 상금
	public Text txtSeasonPrize;		// 최대 상금
	public Text txtBuyin;			// 참가비
	public Text txtTicket;			// 필요 티켓
	public Text txtPlayerCount;		// 신청자 수
	public Text txtPeirod;			// 참석 기간
	public Image img10digit;		// 시즌 10의 자리 숫자
	public Image img1digit;			// 시즌 1의 자리 숫자
	public GameObject goGift;		// 상품
	public Image imgGift;			// 상품 이미지
	public Animator animTitle;
	public Animator animCrown;
	public Animator animGift;

	public void SetInfo() {
		// The gift stays hidden unless GetGiftImage completes without error.
		goGift.SetActive(false);

		if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(nLeagueId)) {
			txtMatchPrize.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].match_prize);
			txtSeasonPrize.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].season_prize);
			txtBuyin.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].buyin);
			txtTicket.text = BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].ticket.ToString();
			txtPlayerCount.text = BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].enroll_players.ToString("#,##0");
			txtPeirod.text = BQUtil.GetPeriodString(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].season_start_date, BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].season_end_date);

			BQSingleton<BQDataManager>.Instance.spriteSet.SetSeasonDigit(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].season_id, img10digit, img1digit);

			// A path of one character or less loads no image.
			if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].event_img_path.Length > 1) {
				StartCoroutine(GetGiftImage(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].event_img_path));
			}
		} else {
			// A league missing from the list shows placeholders and hides the season digits.
			txtMatchPrize.text = "??";
			txtSeasonPrize.text = "??";
			txtBuyin.text = "??";
			txtTicket.text = "??";
			txtPlayerCount.text = "??";
			txtPeirod.text = "??";
			img10digit.gameObject.SetActive(false);
			img1digit.gameObject.SetActive(false);
		}
	}

	public void ShowAnim(bool bFlag) {
		animTitle.enabled = bFlag;
		animCrown.enabled = bFlag;
		animGift.enabled = bFlag;
	}

	/// <summary>
	/// For example, a buy-in of 1000 with 500 chips shows the chip shortage message and never
	/// reaches the ticket check.
	/// </summary>
	public void OnEnterBtn() {
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching) {
			UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"),
													  ContinueCallback,
													  true,
													  LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
		} else if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(nLeagueId)) {
			// A league id missing from the list, which SetInfo shows as "??", does nothing.
			if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].buyin > BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
				UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.Body"),
														  NotEnoughChipCallback,
														  true,
														  LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.GoToShop"));
			} else {
				if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[nLeagueId].ticket > BQSingleton<BQDataManager>.Instance.myUserInfo.ticket) {
					UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.Body"),
															  NotEnoughTicketCallback,
															  true,
															  LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.GoToShop"));
				} else {
					UIBaseScene.active.SendToServer_ReqJoinTournamentQueue(nLeagueId);
				}
			}
		}
	}

	/// <summary>
	/// Runs when the user confirms the already-matching message, and asks the server to leave the
	/// tournament queue, passing this class name and the league id.
	/// </summary>
	private void ContinueCallback() {
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name, nLeagueId.ToString());
	}

	private void NotEnoughChipCallback() {
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_CHIP);
	}

	private void NotEnoughTicketCallback() {
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_TICKET);
	}

	/// <summary>
	/// A random GUID without dashes is added as a query value, so every request URL is distinct.
	/// </summary>
	IEnumerator GetGiftImage(string strUrl) {
		WWW www = new WWW(strUrl + "?p=" + System.Guid.NewGuid().ToString().Replace("-", string.Empty));
		yield return www;

		// On a download error, the coroutine ends and the gift stays hidden.
		if(!string.IsNullOrEmpty(www.error))
			yield break;

		goGift.SetActive(true);
		// A zero Vector2 pivot places the sprite's pivot at its bottom-left corner.
		imgGift.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2());
		www.Dispose();
	}
}
