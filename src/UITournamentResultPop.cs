/*
 * Shows the tournament results and offers to continue or go to the lobby. SetInfo fills the fixed
 * rows from the results list and picks the trophy for the current league. Continue checks the
 * league's buy-in and ticket cost against the user's holdings, then either prompts a trip to the
 * shop through the lobby or closes and rejoins the tournament queue.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;

public class UITournamentResultPop : UIBasePop {
	public static UITournamentResultPop active = null;
	
	public Animator anim;
	public Color32 colorMyRank;
	public Color32 colorOtherRank;
	public Image imgTrophy;
    public UITnmtResultListItem[] resultList;

    public override void Awake() {
        base.Awake();
        active = this;
    }

    public void SetInfo(List<sTnmtResult> results) {
        anim.enabled = true;

        imgTrophy.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtTrophySprite(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id);

        if(resultList != null) {
            // Every row is hidden first, and then only the first results.Count rows are filled.
            // Results beyond the number of rows are not shown.
            for(int i = 0; i < resultList.Length; i++) {
                resultList[i].Hide();
                if(i < results.Count) {
                    resultList[i].SetInfo(results[i]);
                }
            }
        }
        BQSingleton<BQSoundManager>.Instance.PlaySfx("win_4", false);
    }

    public void OnContinueBtn() {
        // If the current league is not in TnmtLeagueList, the button does nothing.
        if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList.ContainsKey(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id)) {
            // Chips are checked before tickets, so a user short of both is sent to the chip shop.
            if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id].buyin > BQSingleton<BQDataManager>.Instance.myUserInfo.chip) {
                UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.Body")
                , NotEnoughChipCallback
                , true
                , LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.GoToShop"));
            }
            else if(BQSingleton<BQDataManager>.Instance.TnmtLeagueList[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id].ticket > BQSingleton<BQDataManager>.Instance.myUserInfo.ticket) {
                UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.Body")
                , NotEnoughTicketCallback
                , true
                , LanguageManager.Instance.GetTextValue("TournamentMatchPop.Short.GoToShop"));
            }
            else {
                // The popup closes before the queue request is sent.
                ClearPop();
                UIBaseScene.active.SendToServer_ReqJoinTournamentQueue(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id);
            }
        }
    }

    void NotEnoughChipCallback() {
        // These flags tell the lobby which shop to open, and exactly one is set true.
        BQSingleton<BQDataManager>.Instance.bChipShop = true;
        BQSingleton<BQDataManager>.Instance.bTicketShop = false;
        UIBaseScene.active.GoToLobby();
    }
    
    void NotEnoughTicketCallback() {
        BQSingleton<BQDataManager>.Instance.bChipShop = false;
        BQSingleton<BQDataManager>.Instance.bTicketShop = true;
        UIBaseScene.active.GoToLobby();
    }

    public void OnToLobbyBtn() {
        UIBaseScene.active.GoToLobby();
    }
}
