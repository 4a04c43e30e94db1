/*
 * Shows a player's profile header from a FriendInfo: nickname, level, VIP rank, account id, login
 * type, friend and like counts, portrait and VIP line. It also sends button presses to the
 * nickname, photo, help and sign-out actions. SetInfo fills every field, or uses placeholders when
 * the friend is null. Edit buttons appear only for Facebook users, and sign-out appears only in
 * the main scene. OnPhotoChanged and SetNickname refresh a single field without a full SetInfo
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Facebook.Unity;

public class UIPlayerInfoPan : MonoBehaviour {

    private FriendInfo friendInfo;

    // left top profile
    public Image imgPortrait;
    public Image imgVipline;

    public Text txtNickname;
    public Text txtLevel;
    public Text txtRank;
    public Text txtUserId;
    public Text txtLoginWith;
    public Text txtFriendsCount;
    public Text txtLikesCount;

    public Button btnEditNickname;
    public Button btnEditPhoto;

    public Button btnSignOut;

    public void SetInfo(FriendInfo frInfo)
    {
        friendInfo = frInfo;

        imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

        if (frInfo != null)
        {
            txtNickname.text = frInfo.nick;
            // For example, level 5, exp 120 and exp_max 300 give "Lv.5 (120/300)".
            txtLevel.text = string.Format("Lv.{0} ({1}/{2})", frInfo.level, frInfo.exp, frInfo.exp_max);
            txtRank.text = BQUtil.GetVipRankString(frInfo.vip_level);
            txtUserId.text = frInfo.account;

            // Facebook users get the editable nickname and photo plus the "FACEBOOK" label; every
            // other account is labeled "GUEST" with both edit buttons hidden.
            if (frInfo.IsFacebookUser())
            {
                txtLoginWith.text = "FACEBOOK";

                if (btnEditNickname != null)
                {
                    btnEditNickname.gameObject.SetActive(true);
                }

                if (btnEditPhoto != null)
                {
                    btnEditPhoto.gameObject.SetActive(true);
                }
            }
            else
            {
                txtLoginWith.text = "GUEST";

                if (btnEditNickname != null)
                {
                    btnEditNickname.gameObject.SetActive(false);
                }

                if (btnEditPhoto != null)
                {
                    btnEditPhoto.gameObject.SetActive(false);
                }
            }

            txtFriendsCount.text = frInfo.friend_count.ToString("#,##0");
            txtLikesCount.text = frInfo.like_count.ToString("#,##0");

            // vip_level indexes profileline directly, so it must be within that array's bounds.
            imgVipline.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[frInfo.vip_level];

            BQSingleton<BQDataManager>.Instance.SetPortraitImage(frInfo.account, frInfo.IsFacebookUser(), frInfo.custom_photo_url
            , ref imgPortrait);

            // Unlike the edit buttons, btnSignOut is not null-checked, so it must be assigned
            // whenever SetInfo is called with a friend.
            if (!BQSingleton<BQSceneManager>.Instance.IsMainScene())
            {
                btnSignOut.gameObject.SetActive(false);
            }
            else
            {
                btnSignOut.gameObject.SetActive(true);
            }
        }
        else
        {
            // The null branch leaves txtRank, the portrait and the button states as they were.
            txtNickname.text = string.Empty;
            txtLevel.text = "Lv.??/??";
            txtUserId.text = "??";
            txtLoginWith.text = "??";
            txtFriendsCount.text = "??";
            txtLikesCount.text = "??";

            imgVipline.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
        }
    }

    public void OnPhotoChanged()
    {
        BQSingleton<BQDataManager>.Instance.SetPortraitImage(BQSingleton<BQDataManager>.Instance.myUserInfo.user_account, BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser(), BQSingleton<BQDataManager>.Instance.myUserInfo.custom_photo_url
        , ref imgPortrait);
    }

    public void SetNickname(string strNickname)
    {
        // Only the label changes; the stored FriendInfo keeps its old nick.
        txtNickname.text = strNickname;
    }

    public void OnNicknameEditBtn()
    {
        UIEditNickPop.active.ActivePop();
        // The popup is activated before SetInfo is called on it, matching the order used for the
        // photo popup.
        UIEditNickPop.active.SetInfo();
    }

    public void OnPhotoEditBtn()
    {
        UIChangePhotoPop.active.ActivePop();
        UIChangePhotoPop.active.SetInfo(imgPortrait.sprite, imgVipline.sprite);
    }

    public void OnLevelRankInfoBtn()
    {
        UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("MembershipHelp.Warning"), null);
    }

    public void OnSignOutBtn()
    {
        #region Clean up Room
        // Data manager state is reset before the stored account key is removed, Facebook is logged
        // out and the Intro scene is loaded.
        BQSingleton<BQDataManager>.Instance.InitData();
        #endregion

        PlayerPrefs.DeleteKey("bq_account");
        FB.LogOut( );

        BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
    }
}
