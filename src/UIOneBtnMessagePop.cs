/*
 * A popup with one button. SetInfo sets the message, the button label and the callback, plus
 * whether pressing OK also closes the popup. OnOkBtn runs the callback first and then, when that
 * flag is set, ClearPop, which scales the popup down after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIOneBtnMessagePop : UIBasePop
{
    public Text     txtMessage;
    public Text     txtOkBtn;

    /// <summary>
    /// May be null, in which case OK only closes the popup, or does nothing if bOkAndClear is
    /// false.
    /// </summary>
    Action          OkCallback;
    /// <summary>
    /// When false, the popup stays open after OK and has to be closed by something else.
    /// </summary>
    bool            bOkAndClear     = false;

    /////////////////////////////////////////////////////////////////////
    public void SetInfo(string strMessage, Action callback, bool bOkClear, string strOkBtn)
    {
        txtMessage.text             = strMessage;

        // A null or empty label falls back to the localized "Common.OK" text.
        if(String.IsNullOrEmpty(strOkBtn))
            txtOkBtn.text           = SmartLocalization.LanguageManager.Instance.GetTextValue("Common.OK");
        else
            txtOkBtn.text           = strOkBtn;

        OkCallback                  = callback;
        bOkAndClear                 = bOkClear;
    }

    /////////////////////////////////////////////////////////////////////
    public void OnOkBtn()
    {
        // The callback runs before ClearPop, so it still sees the popup open.
        if(OkCallback != null)
            OkCallback();

        if(bOkAndClear == true)
            ClearPop();
    }

    /////////////////////////////////////////////////////////////////////
    public override void ClearPop()
    {
        base.ClearPop();

        ScaleDown();
    }
}
