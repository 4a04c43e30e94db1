/*
 * Fills a profile record panel from a FriendInfo and a PlayRecordInfo. It writes formatted numbers
 * into text fields and picks portrait, VIP line and best-hand sprites from the shared
 * BQDataManager sprite set. SetInfo treats each argument on its own, so a null friend or a null
 * record only fills its own half with "??" placeholders. OnPhotoChanged reloads the portrait from
 * the local user's data. OnPhotoEditBtn opens the photo popup, passing it the sprites that SetInfo
 * last assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIPlayRecordPan : MonoBehaviour {

    private FriendInfo friendInfo;

    // left info
    public Text txtChips;
    public Text txtTotalHandsPlayed;
    public Text txtTournamentWins;
    public Text txtWinningRate;
    public Text txtHighestBuyinPlayed;
    public Text txtBiggestPotWon;
    public Text txtBestHand;
    public Text txtBetFrequency;
    public Text txtFoldedDuring;

    // right info
    public Image imgBestHand;

    // user portrait and vip line
    public Image imgPortrait;
    public Image imgVipLine;
    public Button btnEditPhoto;

    // scroll
    public GameObject goContentsList;


    public void SetInfo(FriendInfo frInfo, PlayRecordInfo playRecordInfo)
    {
        friendInfo = frInfo;

        // The default portrait is set before any branch, so the null-friend path still has a
        // portrait even though it never calls SetPortraitImage.
        imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

        if (frInfo != null) {

            // "#,##0" groups thousands with no decimals, so 1234567 becomes "$1,234,567" (the
            // separator follows the current culture).
            txtChips.text = "$" + frInfo.chip.ToString("#,##0");

            imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

            // The edit-photo button is shown only for Facebook users. The null checks let this
            // panel be placed in layouts that have no such button.
            if (frInfo.IsFacebookUser())
            {
                if (btnEditPhoto != null)
                {
                    btnEditPhoto.gameObject.SetActive(true);
                }
            }
            else
            {
                if (btnEditPhoto != null)
                {
                    btnEditPhoto.gameObject.SetActive(false);
                }
            }

            // vip_level is used directly as an index into profileline, so it must lie within that
            // array's bounds.
            imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[frInfo.vip_level];

            // imgPortrait is passed by ref, so SetPortraitImage can assign the displayed image
            // itself.
            BQSingleton<BQDataManager>.Instance.SetPortraitImage(frInfo.account, frInfo.IsFacebookUser(), frInfo.custom_photo_url, ref imgPortrait);
        }
        else {
            txtChips.text = "??";

            // With no friend data, entry 0 of profileline is the fallback line.
            imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
        }

        if (playRecordInfo != null)
        {
            txtTotalHandsPlayed.text = playRecordInfo.hand_count.ToString("#,##0");
            txtTournamentWins.text = playRecordInfo.tournament_won.ToString("#,##0");
            // Losses are derived as hand_count minus win_count, while win_rate is shown exactly as
            // received. For example, 120 hands, 45 wins and win_rate 37 give "37% (45W / 75L)".
            txtWinningRate.text = playRecordInfo.win_rate.ToString() + "% (" + playRecordInfo.win_count.ToString("#,##0") + "W / " + (playRecordInfo.hand_count - playRecordInfo.win_count).ToString("#,##0") + "L)";
            txtHighestBuyinPlayed.text = BQUtil.ConvertGoldstring(playRecordInfo.top_buy_in, true);
            txtBiggestPotWon.text = BQUtil.ConvertGoldstring(playRecordInfo.top_won_pot, true);

            // best_hand 0 hides both the text and the image. A nonzero value that matches none of
            // the case labels shows both objects but keeps whatever text and sprite they held
            // before.
            if (playRecordInfo.best_hand == 0)
            {
                txtBestHand.gameObject.SetActive(false);
                imgBestHand.gameObject.SetActive(false);
            }
            else
            {
                txtBestHand.gameObject.SetActive(true);
                imgBestHand.gameObject.SetActive(true);

                switch (playRecordInfo.best_hand)
                {
                    case 9:
                        txtBestHand.text = "DOUBLE";
                        imgBestHand.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite("rankdouble");
                        break;
                    case 200:
                        txtBestHand.text = "BIG";
                        imgBestHand.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite("rankbig");
                        break;
                    case 300:
                        txtBestHand.text = "SMALL";
                        imgBestHand.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite("ranksmall");
                        break;
                    case 400:
                        txtBestHand.text = "TWINS";
                        imgBestHand.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite("ranktwins");
                        break;
                    case 500:
                        txtBestHand.text = "SIX DEVIL";
                        imgBestHand.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite("ranksixdevil");
                        break;
                }
            }

            // These percentages are appended as raw ToString output, with no rounding or grouping.
            txtBetFrequency.text = playRecordInfo.raise_freq.ToString() + "%";
            txtFoldedDuring.text = "3 Card " + playRecordInfo.fold_at_3_pct.ToString() + "%, 4 Card " + playRecordInfo.fold_at_4_pct.ToString() + "%";
        }
        else
        {
            // In this branch the best-hand objects keep their previous active state; only the
            // texts are replaced.
            txtTotalHandsPlayed.text = "??";
            txtTournamentWins.text = "??";
            txtWinningRate.text = "??";
            txtHighestBuyinPlayed.text = "??";
            txtBiggestPotWon.text = "??";
            txtBestHand.text = "??";
            txtBetFrequency.text = "??";
            txtFoldedDuring.text = "??";
        }
    }

    public void OnPhotoChanged()
    {
        // This reads myUserInfo (user_account), not the friend given to SetInfo, so it always
        // shows the local user's portrait.
        BQSingleton<BQDataManager>.Instance.SetPortraitImage(BQSingleton<BQDataManager>.Instance.myUserInfo.user_account, BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser(), BQSingleton<BQDataManager>.Instance.myUserInfo.custom_photo_url
        , ref imgPortrait);
    }

    public void OnPhotoEditBtn()
    {
        // The popup is activated first, then seeded with the portrait and VIP line sprites this
        // panel currently shows.
        UIChangePhotoPop.active.ActivePop();
        UIChangePhotoPop.active.SetInfo(imgPortrait.sprite, imgVipLine.sprite);
    }
}
