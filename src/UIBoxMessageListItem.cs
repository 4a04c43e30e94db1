/*
 * Message row. SetInfo formats the text according to the sender, shows either the unread or the
 * read button, and fades the row in. Reading opens UIBoxMessagePop with the message and, only
 * while the unread button is active, asks the server to mark it read; SetReadCheck later swaps the
 * buttons and sets the cached flag. Deleting disables the button and sends a claim for the deposit
 * id; PlayDeleteAni and OnDeleteAniFinished then remove the row.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxMessageListItem : MonoBehaviour
{
	BoxContentInfo boxContentInfo = null;

	public Text txtContents;
	public Text txtSendAgo;

	public Button btnRead_NotYet;
	public Button btnRead_Done;
	public Button btnDelete;

	public Animator animDelete;
	
	#region CORE

	public void SetInfo(BoxContentInfo bci, bool bAnn){
		boxContentInfo = bci;
		txtContents.text = bci.GetTitleText();
		// Negative sender ids are non-user senders. Title type "custom" shows the sender name in
		// green with the quoted title, and "system" shows the bare title. Any other title type
		// keeps the plain title set above.
		if(bci.sender_id < 0){
			// ANNOUNCEMENT OR DDZ
			if(bci.title_type == "custom"){
				// ANNOUNCEMENT
				txtContents.text = string.Format("<color=#86FF00FF><b>{0}</b></color> : <color=#FFFFFFFF><b>\"{1}\"</b></color>", bci.sender_name, bci.GetTitleText());
			}
			else if(bci.title_type == "system"){
				// DDZ
				txtContents.text = bci.GetTitleText();
			}
		}
		else{
			// Messages from users read as the bold sender name, the localized "sent you a message"
			// text, then the quoted title.
			txtContents.text = string.Format("<color=#FFFFFFFF><b>{0}</b></color> {1} <color=#FFFFFFFF><b>\"{2}\"</b></color>", bci.sender_name, LanguageManager.Instance.GetTextValue("BoxMessageListItem.SentYouMessage") ,bci.GetTitleText());
		}

		txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);

		if(bci.read_check){
			btnRead_NotYet.gameObject.SetActive(false);
			btnRead_Done.gameObject.SetActive(true);
		}
		else{
			btnRead_NotYet.gameObject.SetActive(true);
			btnRead_Done.gameObject.SetActive(false);
		}

		BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1f, 0.5f, false);
	}

	public BoxContentInfo GetBoxContentInfo(){
		return boxContentInfo;
	}
	
	#endregion
	#region CLICKS

	public void OnReadBtn(){
		if(boxContentInfo != null){
			// The row's visible read state decides this, so a message already shown as read sends
			// no request but still opens.
			if(btnRead_NotYet.gameObject.activeInHierarchy){
				UIBaseScene.active.SendToServer_ReqSetReadCheck(boxContentInfo.depo_id);
			}
			UIBoxMessagePop.active.ActivePop();
			UIBoxMessagePop.active.SetInfo(boxContentInfo);
		}
	}

	public void OnDeleteBtn(){
		if(boxContentInfo != null){
			// Disabled so the same deposit cannot be claimed twice from this row while the request
			// is pending.
			btnDelete.interactable = false;
			UIBaseScene.active.SendToServer_ReqClaimDepo(boxContentInfo.depo_id);
		}
	}

	public void PlayDeleteAni(){
		animDelete.enabled = true;
	}

	public void OnDeleteAniFinished(){
		Destroy(gameObject);
	}

	public void SetReadCheck(){
		btnRead_NotYet.gameObject.SetActive(false);
		btnRead_Done.gameObject.SetActive(true);
		if(boxContentInfo != null){
			boxContentInfo.read_check = true;
		}
	}

	#endregion
}
