using UnityEngine;
using System.Collections.Generic;

public class UIWhisperContents : MonoBehaviour {

    public GameObject goContents;
    public UIWhisperUserListItem uiWhisperUserListItem;

    public void SetInfo() {

        BQUtil.RemoveAllChildren(goContents);
		if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null){
	        List<UserInfo> userInfoList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfoList();
	        if (userInfoList != null) {
	            for (int i = 0; i < userInfoList.Count; i++) {
	                if (!userInfoList[i].IsItMe) {
	                    UIWhisperUserListItem listItem = Instantiate(uiWhisperUserListItem);
	                    listItem.transform.SetParent(goContents.transform, false);
	                    listItem.transform.localScale = Vector3.one;
	                    listItem.SetInfo(userInfoList[i]);
	                }
	            }
	        }
		}

    }

    public void OnBackBtn() {
        UIHudView.active.uiChatBox.ShowPublicChat();
    }
}
