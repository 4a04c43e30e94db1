/*
 * Fills the player-info tab of another user's profile from a FriendInfo and sends its button
 * actions to the server through UIBaseScene.active. SetInfo writes the nickname, level, VIP rank,
 * account, counts, friend, block and like states and the portrait, or "??" placeholders when given
 * null. UpdateFriendStatus relabels the add button when friendship changes. Each action button
 * first checks that the local user is a Facebook user and otherwise asks UIOtherUserInfoPop.active
 * to show an alert at the button's height. The add button also checks the viewed user.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UIOtherPlayerInfoPan : MonoBehaviour
{
    public Image    imgPortrait;
    public Image    imgVipLine;

    public Text     txtNickname;
    public Text     txtLevel;
    public Text     txtRank;
    public Text     txtUserId;
    public Text     txtFriendsCount;
    public Text     txtLikesCount;

    public Text     txtAddBtn;
    public Text     txtBlockBtn;

    public Button   btnAdd;
    public Button   btnLike;
    public Button   btnWrite;
    public Button   btnBlock;
    public Button   btnReport;

    public GameObject   goContentsList;

    FriendInfo          friendInfo;
    /// <summary>
    /// Copied from is_blocked in SetInfo and used to choose between a block and an unblock request.
    /// It is only set in SetInfo.
    /// </summary>
    bool                bBlocked        = false;

    ///////////////////////////////////////////////////////////////////////////////
    public void SetInfo(FriendInfo frInfo)
    {
        friendInfo              = frInfo;

        // The default portrait is set before the null check, so the null case also resets the
        // image.
        imgPortrait.sprite      = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;

        if(frInfo != null)
        {
            txtNickname.text    = frInfo.nick;
            txtLevel.text       = "Lv." + frInfo.level.ToString();
            txtRank.text        = BQUtil.GetVipRankString(frInfo.vip_level);

            txtUserId.text      = frInfo.account;
            // For example, 12345 shows as "12,345" in cultures that use a comma as the group
            // separator.
            txtFriendsCount.text= frInfo.friend_count.ToString("#,##0");
            txtLikesCount.text  = frInfo.like_count.ToString("#,##0");

            // This relies on friendInfo having been assigned above, because UpdateFriendStatus
            // reads and writes through the field.
            UpdateFriendStatus(frInfo.is_friend);

            if(frInfo.is_blocked == false)
            {
                txtBlockBtn.text= SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.BlockButton");
                bBlocked        = false;
            }
            else
            {
                txtBlockBtn.text= SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.UnblockButton");
                bBlocked        = true;
            }

            if(frInfo.is_likeable == false)
                btnLike.interactable    = false;
            else
                btnLike.interactable    = true;

            // vip_level indexes profileline directly.
            imgVipLine.sprite       = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[frInfo.vip_level];

            BQSingleton<BQDataManager>.Instance.SetPortraitImage(frInfo.account, frInfo.IsFacebookUser(), frInfo.custom_photo_url, ref imgPortrait);
        }
        else
        {
            // With no info, the button labels, the like state and bBlocked keep whatever an
            // earlier call set. The action handlers do nothing for a null friendInfo beyond the
            // Facebook alert.
            txtNickname.text    = "??";
            txtLevel.text       = "Lv.??/??";
            txtRank.text        = "??";
            txtUserId.text      = "??";
            txtFriendsCount.text= "??";
            txtLikesCount.text  = "??";

            // Index 0 gives the base frame when no VIP level is known.
            imgVipLine.sprite   = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
        }
        
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void SetProfilePhoto(Sprite sprPhoto)
    {
        imgPortrait.sprite          = sprPhoto;
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void UpdateFriendStatus(bool bFriend)
    {
        // The button is re-enabled first, and only the pending-request case disables it again.
        btnAdd.interactable         = true;

        if(friendInfo != null)
        {
            // Writing back into the shared FriendInfo lets OnAddBtn and OnUnfriendOk see the new
            // state.
            friendInfo.is_friend    = bFriend;
            if(bFriend == true)
            {
                txtAddBtn.text      = SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.UnfriendButton");
            }
            else
            {
                // An outgoing request is pending, so the button shows "requesting" and is locked
                // against sending a duplicate request.
                if(friendInfo.i_sent_request == true)
                {
                    txtAddBtn.text      = SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.FriendRequesting");
                    btnAdd.interactable = false;
                        
                }
                else
                    txtAddBtn.text      = SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.AddFriendButton");
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void OnAddBtn()
    {
        // Decision order: a guest user gets the guest alert, a non-Facebook target gets the other
        // alert, a friend gets an unfriend confirmation, a pending incoming request gets a notice,
        // and otherwise a friend request is sent.
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(friendInfo != null)
            {
                if(friendInfo.IsFacebookUser() == true)
                {
                    if(friendInfo.is_friend == true)
                    {
                        string strMessage   = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.ConfirmUnfriend"), friendInfo.nick);
                        // OnUnfriendOk runs when the confirmation is accepted, and true closes
                        // that popup.
                        UIBaseScene.active.ActiveTwoBtnMessagePop(strMessage, OnUnfriendOk, true, string.Empty);
                    }
                    else
                    {
                        if(friendInfo.i_got_request == true)
                        {
                            UIBaseScene.active.ActiveOneBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.FriendRequestReceived"), null, true, string.Empty);
                        }
                        else
                        {
                            UIBaseScene.active.SendToServer_ReqFriendReq(friendInfo.account);
                            // After sending the request, the whole profile popup is closed.
                            UIOtherUserInfoPop.active.ClearPop();
                        }
                    }
                }
                else
                    UIOtherUserInfoPop.active.ShowFacebookAlert(btnAdd.gameObject.GetComponent<RectTransform>().position.y, false);
            }
        }
        else
            UIOtherUserInfoPop.active.ShowFacebookAlert(btnAdd.gameObject.GetComponent<RectTransform>().position.y, true);
        
    }

    public void OnUnfriendOk()
    {
        // is_friend is checked again because UpdateFriendStatus may have changed it while the
        // confirmation was open. Unfriending is keyed by uuid, not friend_id.
        if(friendInfo != null && friendInfo.is_friend == true)
            UIBaseScene.active.SendToServer_ReqUnfriend(friendInfo.uuid);
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void OnLikeBtn()
    {
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(friendInfo != null)
            {
                // The button is disabled before sending so one tap sends only one like. Only a
                // later SetInfo with is_likeable re-enables it.
                btnLike.interactable    = false;    // Disable this button.

                    UIBaseScene.active.SendToServer_ReqLikeUserByFriendId(friendInfo.friend_id);
            }
        }
        else
            UIOtherUserInfoPop.active.ShowFacebookAlert(btnLike.gameObject.GetComponent<RectTransform>().position.y, true);
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void OnWriteBtn()
    {
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(friendInfo != null)
                UIBaseScene.active.ActiveSendMessagePop(friendInfo);
        }
        else
            UIOtherUserInfoPop.active.ShowFacebookAlert(btnWrite.gameObject.GetComponent<RectTransform>().position.y, true);
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void OnBlockBtn()
    {
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {
            if(friendInfo != null)
            {
                // Neither branch flips bBlocked or the label here, so the panel keeps its old
                // state until SetInfo runs again.
                if(bBlocked == true)
                {
                    UIBaseScene.active.SendToServer_ReqUnblock(friendInfo.friend_id);
                }
                else
                {
                    UIBaseScene.active.SendToServer_ReqBlock(friendInfo.friend_id);
                }
            }
        }
        else
            UIOtherUserInfoPop.active.ShowFacebookAlert(btnBlock.gameObject.GetComponent<RectTransform>().position.y, true);
    }

    ///////////////////////////////////////////////////////////////////////////////
    public void OnReportBtn()
    {
        if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() == true)
        {

        }
        else
            UIOtherUserInfoPop.active.ShowFacebookAlert(btnReport.gameObject.GetComponent<RectTransform>().position.y, true);
    }
    ///////////////////////////////////////////////////////////////////////////////
}
