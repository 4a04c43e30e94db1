/*
 * Detail popup for one message. SetInfo resets the photo fields and shows the default portrait.
 * For negative sender ids it shows a fixed portrait, a green name and no reply button. For other
 * senders it sends a "photo_info" SmartFox extension request with the sender's db_id. The response
 * arrives in OnResponsePhotoInfo, which loads the portrait when an account name is present. Reply
 * opens the send-message popup with "[Re]" put before the title.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Sfs2X.Requests;

public class UIBoxMessagePop : UIBasePop
{
	public static UIBoxMessagePop active;

	public Image imgSenderPortrait;

	public Text txtSender;
	public Text txtSendAgo;
	public Text txtTitle;
	public Text txtBody;
	public Button btnReply;

	private BoxContentInfo boxContentInfo = null;

	private string strCustomPhotoUrl    = string.Empty;
	private string strAccount           = string.Empty;
	
	#region CORE FUNCTIONS

	public override void Awake(){
		base.Awake();
		active = this;
	}

	public void SetInfo(BoxContentInfo bci){
		boxContentInfo = bci;

		// Cleared first so a previous message's photo data does not carry over if no response
		// arrives.
		strCustomPhotoUrl = string.Empty;
		strAccount = string.Empty;
		if(bci != null){
			imgSenderPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
			if(bci.sender_id < 0){
				imgSenderPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.ddqPortrait;
			}
			else{
				RequestPhotoInfo();
			}

			if(bci.sender_id < 0){
				txtSender.text = "<color=#86FF00FF>" + bci.sender_name + "</color>";
				btnReply.gameObject.SetActive(false);
			}
			else{
				txtSender.text = bci.sender_name;
				btnReply.gameObject.SetActive(true);
			}
			txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);
			txtTitle.text = bci.GetTitleText();
			txtBody.text = bci.GetBodyText();
		}
	}
	
	private void RequestPhotoInfo(){
		if(boxContentInfo != null) {
			ISFSObject obj = new SFSObject();
			obj.PutLong("db_id", boxContentInfo.sender_id);
			
			// Passing a null room sends the request at zone level.
			BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("photo_info", obj, null));	
		}
	}
	
	public void OnResponsePhotoInfo(string strUrl, string strAcc){
		strCustomPhotoUrl = strUrl;
		strAccount = strAcc;
		
		// An empty account leaves the default portrait in place.
		if(!string.IsNullOrEmpty(strAccount)) {
			BQSingleton<BQDataManager>.Instance.SetPortraitImage(strAccount, true, strCustomPhotoUrl, ref imgSenderPortrait);
		}
	}
	#endregion

	#region CLICKS	

	public void OnReplyBtn(){
		if(boxContentInfo != null){
			// For example, the title "Hello" becomes "[Re]Hello", with no space.
			UIBaseScene.active.ActiveSendMessagePop(boxContentInfo, "[Re]"+boxContentInfo.GetTitleText());
		}
	}

	public void OnCloseBtn(){
		ClearPop();
	}
	#endregion
}
