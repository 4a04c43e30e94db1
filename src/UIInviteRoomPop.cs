/*
 * Shows a banner that slides down when a friend invites the player to a room, counts down
 * nDuration seconds, then slides back up. SetInfo fills the banner and starts a bounce tween to
 * posTarget. When that tween ends, ShowComplete enables the buttons and starts WaitingTick once
 * per second, which updates the seconds text and calls Hide when the count reaches nDuration. Hide
 * stops the tick and tweens back to posOrg, and only HideComplete clears bWorking, so new invites
 * are ignored from slide-in until the banner is fully away. Accept stores the room in the data
 * manager and switches to the "Game" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIInviteRoomPop : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the instance that woke most recently, giving other code one global handle
    /// to the banner.
    /// </summary>
    public static UIInviteRoomPop active;

    public RectTransform    rtFrame;

    /// <summary>
    /// Length of the countdown in whole seconds, because WaitingTick runs once per second. With 15,
    /// the banner hides about 15 seconds after the slide-in finishes.
    /// </summary>
    public int              nDuration = 15;

    public Image            imgPortrait;
    public Image            imgPortraitFrame;

    public Text             txtLevel;
    public Text             txtTitle;
    public Text             txtRoomInfo;
    public Text             txtSecs;

    public Button           btnAccept;
    public Button           btnRefuse;

    FriendInfo              friendInfo;
    RoomInfo                roomInfo;
    
    /// <summary>
    /// True from a successful SetInfo until HideComplete. While it is set, SetInfo returns at once,
    /// so an invite that arrives during display is dropped, not queued.
    /// </summary>
    bool                    bWorking        = false;

    Vector3                 posOrg;
    Vector3                 posTarget;
    int                     nElapsedTime;

    /////////////////////////////////////////////////////////////////////
    void Awake()
    {
        active              = this;

        // The anchored positions are captured once, so every hide tween returns to the same
        // resting place.
        posOrg          = rtFrame.anchoredPosition3D;
        // The target sits one frame height plus 5 units below the rest position. For example, a
        // frame 120 high moves 125 units down.
        posTarget       = rtFrame.anchoredPosition3D - new Vector3(0, rtFrame.sizeDelta.y + 5, 0);
    }

    /////////////////////////////////////////////////////////////////////
    public void SetInfo(FriendInfo frInfo, RoomInfo rmInfo)
    {
        if(bWorking == true)
            return;

        // Both values are stored before the null check. A call with a null argument therefore
        // still replaces the room that OnAcceptBtn uses, even though nothing is shown.
        friendInfo      = frInfo;
        roomInfo        = rmInfo;

        if(frInfo != null && rmInfo != null)
        {
            // The default portrait is assigned first. SetPortraitImage may then replace it through
            // the ref parameter.
            imgPortrait.sprite  = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
            BQSingleton<BQDataManager>.Instance.SetPortraitImage(frInfo.account, frInfo.IsFacebookUser(), frInfo.custom_photo_url, ref imgPortrait);
            // vip_level is used directly as the index into profileline.
            imgPortraitFrame.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[frInfo.vip_level];

            // The localized title is a format string that receives the friend's nick as its first
            // argument.
            txtTitle.text       = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("InviteRoomPop.Title"), frInfo.nick);
            txtSecs.text        = nDuration.ToString() + "s";
            txtLevel.text       = "Lv." + frInfo.level.ToString();
            txtRoomInfo.text    = BQUtil.GetSimpleRoomInfoString(rmInfo);

            // The buttons stay disabled during the slide-in so Accept or Refuse can't fire
            // mid-tween. ShowComplete re-enables them.
            ActiveButtons(false);

            nElapsedTime        = 0;
            bWorking            = true;
                        
            // 0.5-second bounce tween. The countdown only starts in ShowComplete, after the banner
            // has arrived.
            LeanTween.move(rtFrame, posTarget, 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowComplete);
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_top_small_message", false);
        }
    }

    void ActiveButtons(bool bFlag)
    {
        btnAccept.interactable      = bFlag;
        btnRefuse.interactable      = bFlag;
    }

    public void ShowComplete()
    {
        ActiveButtons(true);
        // The method is named by string and must match WaitingTick exactly. The first tick comes
        // one second after the banner lands.
        InvokeRepeating("WaitingTick", 1.0f, 1.0f);
    }

    void WaitingTick()
    {
        nElapsedTime++;

        // With nDuration 15, the third tick shows "12s".
        txtSecs.text                = (nDuration - nElapsedTime).ToString() + "s";

        // When the count reaches nDuration, Hide cancels the repeating invoke, so the display
        // stops at "0s".
        if(nElapsedTime == nDuration)
            Hide();
    }

    public void Hide()
    {
        // Cancelling here lets Refuse hide the banner early without a later tick calling Hide a
        // second time.
        CancelInvoke("WaitingTick");
        ActiveButtons(false);

        LeanTween.move(rtFrame, posOrg, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(HideComplete);
    }

    public void HideComplete()
    {
        // Reopens SetInfo for the next invite.
        bWorking    = false;
    }

    /////////////////////////////////////////////////////////////////////
    public void OnAcceptBtn()
    {
        if(roomInfo != null)
        {
            // These flags mark the scene change as joining an existing room as a regular player,
            // not creating a room, spectating or entering a tournament.
            BQSingleton<BQDataManager>.Instance.bMakeGameRoom       = false;
            BQSingleton<BQDataManager>.Instance.curGameRoomInfo     = roomInfo;
            BQSingleton<BQDataManager>.Instance.bAsSpectator        = false;
            BQSingleton<BQDataManager>.Instance.bTnmt               = false;

            BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
        }
        else
        {
            // The empty label makes the one-button popup use its localized OK text, and true
            // closes it when OK is pressed.
            UIBaseScene.active.ActiveOneBtnMessagePop("You can not enter the room.", null, true, string.Empty);
        }
    }

    public void OnRefuseBtn()
    {
        // Refusing only hides the banner. Nothing is sent for the refusal here.
        Hide();
    }
    /////////////////////////////////////////////////////////////////////
}
