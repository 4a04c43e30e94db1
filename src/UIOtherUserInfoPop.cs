/*
 * A profile popup for another user with two toggled tabs, player info and play record. Awake
 * registers the static handle and hides the photo group and both content lists until SetInfo.
 * Start reparents the toggles so the tab selected by default in the current scene sits in the
 * upper box. SetInfo fills both panels, shows the referral button when can_set_inviter is set, and
 * selects player info on the main scene and play record elsewhere. The popup also hosts the
 * Facebook alert used by the info panel and sends "set_as_inviter" after a confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UIOtherUserInfoPop : UIBasePop
{
    /// <summary>
    /// Set in Awake. UIOtherPlayerInfoPan calls ShowFacebookAlert and ClearPop through it.
    /// </summary>
    public static UIOtherUserInfoPop    active;

    FriendInfo      friendInfo;

    public Toggle               tglPlayerInfo;
    public Toggle               tglPlayRecord;

    public UIOtherPlayerInfoPan uiOtherPlayerInfoPan;
    public UIPlayRecordPan      uiPlayRecordPan;

    public RectTransform        rtFacebookAlert;
    public Text                 txtFacebookAlert;

    public GameObject           goPhotoGroup;

    public RectTransform        rtToggleUpper;      // Top toggle box
    public RectTransform        rtToggleLower;      // Bottom toggle box
    public Button               btnReferral;

    /////////////////////////////////////////////////////////////////////
    public override void Awake()
    {
        base.Awake();

        active                      = this;

        goPhotoGroup.SetActive(false);

        uiOtherPlayerInfoPan.goContentsList.SetActive(false);
        uiPlayRecordPan.goContentsList.SetActive(false);        
    }

    void Start()
    {
        RectTransform rtPlayerInfo  = tglPlayerInfo.GetComponent<RectTransform>();
        RectTransform rtPlayRecord  = tglPlayRecord.GetComponent<RectTransform>();

        // On the main scene, player info goes in the upper box, matching the tab that SetInfo
        // selects there.
        if(BQSingleton<BQSceneManager>.Instance.IsMainScene() == true)
        {
            rtPlayerInfo.SetParent(rtToggleUpper);
            rtPlayRecord.SetParent(rtToggleLower);
        }
        else
        {
            rtPlayerInfo.SetParent(rtToggleLower);
            rtPlayRecord.SetParent(rtToggleUpper);
        }
        
        // Zero offsets make the toggle's edges match its anchors inside the new parent, dropping
        // the offsets it had before.
        rtPlayerInfo.offsetMin      = Vector2.zero;
        rtPlayerInfo.offsetMax      = Vector2.zero;

        rtPlayRecord.offsetMin      = Vector2.zero;
        rtPlayRecord.offsetMax      = Vector2.zero;
        
    }

    /////////////////////////////////////////////////////////////////////
    public void SetInfo(FriendInfo frInfo, PlayRecordInfo prInfo)
    {
        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterOtherProfile");
        goPhotoGroup.SetActive(true);

        friendInfo                      = frInfo;
        
        // btnReferral may be unassigned, so every use is null-checked.
        if(btnReferral != null)
        {
            if(frInfo != null && frInfo.can_set_inviter == true)
            {
                btnReferral.gameObject.SetActive(true);
            }
            else
            {
                btnReferral.gameObject.SetActive(false);
            }
        }

        // The content lists are shown before the panels are filled, and ClearPop hides them again.
        uiOtherPlayerInfoPan.goContentsList.SetActive(true);
        uiPlayRecordPan.goContentsList.SetActive(true);

        uiOtherPlayerInfoPan.SetInfo(frInfo);
        uiPlayRecordPan.SetInfo(frInfo, prInfo);

        if(BQSingleton<BQSceneManager>.Instance.IsMainScene() == true)
        {
            tglPlayerInfo.isOn              = true;
            tglPlayRecord.isOn              = false;
        }
        else
        {
            tglPlayerInfo.isOn              = false;
            tglPlayRecord.isOn              = true;
        }

        // Hides any alert left over from an earlier display.
        rtFacebookAlert.gameObject.SetActive(false);        
    }

    /////////////////////////////////////////////////////////////////////
    public void UpdateFriendStatus(bool bFriend)
    {
        uiOtherPlayerInfoPan.UpdateFriendStatus(bFriend);
    }

    /////////////////////////////////////////////////////////////////////
    public void OnPlayerInfoValueChanged(bool bOn)
    {
        if(bOn == true)
            uiOtherPlayerInfoPan.gameObject.SetActive(true);
        else
            uiOtherPlayerInfoPan.gameObject.SetActive(false);
    }

    /////////////////////////////////////////////////////////////////////
    public void OnPlayRecordValueChanged(bool bOn)
    {
        Text            txtPlayRecord;

        txtPlayRecord   = tglPlayRecord.gameObject.GetComponentInChildren<Text>();

        if(bOn == true)
        {
            uiPlayRecordPan.gameObject.SetActive(true);
        }
        else
        {
            uiPlayRecordPan.gameObject.SetActive(false);
        }
    }

    /////////////////////////////////////////////////////////////////////
    public void ShowFacebookAlert(float fPosY, bool bIAmGuest)
    {
        // The alert is placed 0.3 world units above the button. A button at y 1.2 puts the alert
        // at 1.5.
        float       fOffsetY    = 0.3f;

        // Cancelling the running fade lets repeated taps restart it. Without this, the old tween's
        // completion could hide the new alert.
        LeanTween.cancel(rtFacebookAlert.gameObject);
        rtFacebookAlert.gameObject.SetActive(true);

        if(bIAmGuest == true)
            txtFacebookAlert.text               = SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.FBAlert1");
        else
            txtFacebookAlert.text               = SmartLocalization.LanguageManager.Instance.GetTextValue("OtherPlayerInfoPan.FBAlert2");

        CanvasGroup     cg                  = rtFacebookAlert.gameObject.GetComponent<CanvasGroup>();
        cg.alpha                            = 1.0f;

        rtFacebookAlert.position            = new Vector3(rtFacebookAlert.position.x, fPosY + fOffsetY, rtFacebookAlert.position.z);

        // Waits 1 second, fades to transparent over 1 second, then deactivates the alert, about 2
        // seconds in total.
        LeanTween.alphaCanvas(cg, 0, 1.0f).setDelay(1).setOnComplete(()=> {rtFacebookAlert.gameObject.SetActive(false);} );
    }
    public void OnReferralBtn()
    {
        if(friendInfo!=null)
        {
            // The localized confirmation receives the nick as its first argument. OnOkCallback
            // runs if the user accepts.
            UIBaseScene.active.ActiveTwoBtnMessagePop(string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Referral.Confirm.Message"),friendInfo.nick),OnOkCallback, true, string.Empty);
        }
    }
    private void OnOkCallback()
    {
        if(friendInfo!=null)
        {
            // The extension request carries the friend's friend_id as a long and the nick as a UTF
            // string.
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutLong("friend_id", friendInfo.friend_id);
            sfsObj.PutUtfString("nick", friendInfo.nick);
            BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("set_as_inviter", sfsObj, null));
        }
    }
    public void HideReffalBtn()
    {
        if(btnReferral != null)
        {
            btnReferral.gameObject.SetActive(false);
        }
    }
    public override void ClearPop()
    {
        // The base cleanup runs first, then the profile content is hidden until the next SetInfo.
        base.ClearPop();

        goPhotoGroup.SetActive(false);
        
        uiOtherPlayerInfoPan.goContentsList.SetActive(false);
        uiPlayRecordPan.goContentsList.SetActive(false);
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
    /////////////////////////////////////////////////////////////////////
}
