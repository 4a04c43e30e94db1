/*
 * A timed toast popup. SetInfo makes the frame fully opaque, sets the text and schedules HidePop
 * after fDuration seconds. HidePop fades every UI child to transparent over fFadeTime and then
 * runs ClearPop, which scales the popup down after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessagePop : UIBasePop
{
    public Text         txtMessage;

    public float        fFadeTime = 0.5f;

    /////////////////////////////////////////////////////////////////////
    public void SetInfo(string strMsg, float fDuration)
    {
        bUserTweenAni       = false;

        // Alpha must be reset to 1 because a previous HidePop leaves the children faded to 0.
        BQUtil.SetAlphaAllUIChildren(goPopupFrame, 1);
        txtMessage.text     = strMsg;
        Invoke("HidePop", fDuration);
    }

    /////////////////////////////////////////////////////////////////////
    void HidePop()
    {
        BQUtil.CrossFadeAlphaAllUIChildren(goPopupFrame, 0, fFadeTime, false);
        // The clear is delayed by the fade time so the popup disappears only after the fade has
        // finished.
        Invoke("ClearPop", fFadeTime);
    }

    /////////////////////////////////////////////////////////////////////
    public override void ClearPop()
    {
        base.ClearPop();
        ScaleDown();
    }
}
