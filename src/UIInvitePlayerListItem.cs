/*
 * Represents one row of the invite panel. SetInfo fills the portrait, VIP frame, name and level
 * from an InviteeInfo and keeps that InviteeInfo. OnBtn sends one room invite for that account and
 * marks the row as sent.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIInvitePlayerListItem : MonoBehaviour
{
	public Image imgPortrait;
	public Image imgFrame;
	public Text txtName;
	public Text txtLevel;
    public GameObject goSent;

	private InviteeInfo inviteeInfo;


	// ========================================= CUSTOM FUNCTIONS =========================================

	public void SetInfo( InviteeInfo iInfo )
	{
        inviteeInfo = iInfo;

		BQSingleton<BQDataManager>.Instance.SetPortraitImage(iInfo.account, iInfo.IsFacebookUser(), iInfo.custom_photo_url, ref imgPortrait);

		imgFrame.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[iInfo.vip_level];

		txtName.text = iInfo.nick;
		txtLevel.text = "Lv." + iInfo.level.ToString();

        // Each SetInfo resets the row to unsent, so a reused row can invite again.
        goSent.SetActive(false);
	}

    public void OnBtn()
    {
        // Taps after the first invite are ignored until SetInfo resets the marker.
        if(goSent.activeInHierarchy)
            return;

        if(inviteeInfo != null)
        {
            UIBaseScene.active.SendToServer_ReqInviteRoom(inviteeInfo.account);
            goSent.SetActive(true);

            UIBaseScene.active.ActiveMessagePop(string.Format(LanguageManager.Instance.GetTextValue("HudView.InviteMsg"), inviteeInfo.nick), 1f);
        }
    }
}
