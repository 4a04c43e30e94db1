using SmartLocalization;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIInvitePlayerPan : MonoBehaviour {
    public GameObject goLobbyField;
    public GameObject goFriendsField;
    public GameObject goLobbyContents;
    public GameObject goFriendsContents;
    public UIInvitePlayerListItem uiInvitePlayerListItem;
    public Toggle tglLobby;
    public Toggle tglFriends;

	public void Show()
	{
		gameObject.SetActive (true);

        tglLobby.isOn = true;
	}

	public void Hide()
	{
		gameObject.SetActive (false);
        tglLobby.isOn = false;
        tglFriends.isOn = false;
	}

    public void OnToggleLobbyChanged(bool bOn){
        if(bOn){
            goLobbyField.SetActive(true);
            goFriendsField.SetActive(false);

            BQUtil.RemoveAllChildren(goLobbyContents);
            UIBaseScene.active.SendToServer_ReqLobbyInvitees();
        }
    }

    public void OnToggleFriendsChanged(bool bOn){
        if(bOn){
            goLobbyField.SetActive(false);
            goFriendsField.SetActive(true);

            BQUtil.RemoveAllChildren(goFriendsContents);
            UIBaseScene.active.SendToServer_ReqOnlineFriendInvitees();
        }
    }

    public void BindInvieeListView(List<InviteeInfo> inviteeList) {
        GameObject goParent;
        if(goLobbyField.activeInHierarchy){
            goParent = goLobbyContents;
        }else if(goFriendsField.activeInHierarchy){
            goParent = goFriendsContents;
        }else{
            return;
        }

        if (inviteeList.Count > 0) {
            for (int i = 0; i < inviteeList.Count; i++) {
                UIInvitePlayerListItem uiIpli = Instantiate (uiInvitePlayerListItem);
                uiIpli.transform.SetParent (goParent.transform, false);
                uiIpli.transform.localScale = Vector3.one;
                uiIpli.SetInfo(inviteeList[i]);
            }
        }
    }

	public void OnCloseBtn()
	{
		Hide ();
	}
}
