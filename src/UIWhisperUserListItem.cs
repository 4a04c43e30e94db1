using UnityEngine;
using UnityEngine.UI;

public class UIWhisperUserListItem : MonoBehaviour {
	private UserInfo userInfo = null;

	public Text txtName;
    public Image imgPortrait;
    public Image imgVipLine;

	public void SetInfo(UserInfo usrInfo)
	{
		userInfo = usrInfo;
        if(usrInfo != null) {
		    txtName.text = usrInfo.nickname;

            BQSingleton<BQDataManager>.Instance.SetPortraitImage(userInfo.user_account, userInfo.IsFacebookUser(), userInfo.custom_photo_url, ref imgPortrait);
            imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
        }
	}

	public void OnBtn()
	{
		BQPlugin.ShowEditText ("@" + txtName.text + " ");
	}
}
