using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UINonInputWarningPop : UIBasePop
{
    public static UINonInputWarningPop active = null;

    public Text txtWarning;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }

    public void SetInfo()
    {
        RefreshWarning();
    }

    private void RefreshWarning()
    {
        txtWarning.text = string.Format(LanguageManager.Instance.GetTextValue("NonInputPopup.Body"));
    }

    public void OnCloseBtn()
    {

		UIBaseScene.active.SendToServer_ReqResetIdle ();
    }

    public override void ClearPop()
    {
        base.ClearPop();
    }
}
