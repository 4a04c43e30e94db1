using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIMyInfoScalePop : UIBasePop
{
    public static UIMyInfoScalePop active = null;
    public Toggle tglPlayerInfo;
    public Toggle tglPlayRecord;
    public UIPlayerInfoPan uiPlayerInfoPan;
    public UIPlayRecordPan uiPlayRecordPan;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }

    public void SetInfo(FriendInfo frInfo, PlayRecordInfo prInfo) {

        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterMyProfile");

        uiPlayerInfoPan.SetInfo(frInfo);
        uiPlayRecordPan.SetInfo(frInfo, prInfo);

        tglPlayerInfo.isOn = false;
        tglPlayRecord.isOn = true;
    }

    public void OnPlayerInfoValueChanged(bool bOn)
    {
        if (bOn)
        {
            uiPlayerInfoPan.gameObject.SetActive(true);
        }
        else
        {
            uiPlayerInfoPan.gameObject.SetActive(false);
        }
    }

    public void OnPlayRecordValueChanged (bool bOn)
    {
        if (bOn)
        {
            uiPlayRecordPan.gameObject.SetActive(true);
        }
        else
        {
            uiPlayRecordPan.gameObject.SetActive(false);
        }
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }
}
