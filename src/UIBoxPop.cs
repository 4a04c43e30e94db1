/*
 * Mailbox popup with three tabs: messages, gifts and items. Each tab is a list component that is
 * shown and filled when its toggle turns on and hidden when it turns off. SetInfo waits for the
 * popup tween to end. It then turns on the message tab if no tab is on, or otherwise refreshes
 * whichever tab is on, checking messages, then gifts, then items. DeleteBoxInfo passes a deposit
 * id to the visible tab's list. MoveIcon flies a cloned gift icon to the matching currency counter
 * and plays a sound when it arrives; AllGiftReceived shows a message, re-enables claim-all and
 * clears the gift rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class UIBoxPop : UIBasePop
{
	public static UIBoxPop active;
	
	public UIBoxMessageList uiMessageList;
	public UIBoxGiftList uiGiftList;
	public UIBoxItemList uiItemList;

	public Toggle tglMessage;
	public Toggle tglGift;
	public Toggle tglItem;

	public Transform trTopTicket;
	public Transform trTopDiamond;
	public Transform trTopChip;

	#region CORE FUNCTIONS

	public override void Awake(){
		base.Awake();
		active = this;
	}
	
	public void SetInfo(){
		StartCoroutine(_SetInfo());
	}
	
	private IEnumerator _SetInfo(){
		// Checks isTweening each frame and continues only once it is false.
		while(isTweening){
			yield return null;
		}

		if(!tglMessage.isOn && !tglGift.isOn && !tglItem.isOn){
			// Only the toggle is set in this branch. Filling the message list then depends on the
			// toggle's value-changed handler.
			tglMessage.isOn = true;
		}
		else if(tglMessage.isOn){
			ShowMessageList();
		}
		else if(tglGift.isOn){
			ShowGiftList();
		}
		else if(tglItem.isOn){
			ShowItemList();
		}
	}

	#endregion

	#region TOGGLES
	
	private void ShowMessageList(){
		uiMessageList.gameObject.SetActive(true);
		uiMessageList.SetInfo();
	}
	
	public void OnMessageValueChanged(bool bOn){
		if(bOn){
			ShowMessageList();
		}
		else{
			uiMessageList.gameObject.SetActive(false);
		}
	}
	
	private void ShowGiftList(){
		uiGiftList.gameObject.SetActive(true);
		uiGiftList.SetInfo();
	}
	
	public void OnGiftValueChanged(bool bOn){
		if(bOn){
			ShowGiftList();
		}
		else{
			uiGiftList.gameObject.SetActive(false);
		}
	}
	
	private void ShowItemList(){
		uiItemList.gameObject.SetActive(true);
		uiItemList.SetInfo();
	}
	
	public void OnItemValueChanged(bool bOn){
		if(bOn){
			ShowItemList();
		}
		else{
			uiItemList.gameObject.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// Only the first tab that is on is used, in message, gift, item order.
	/// </summary>
	public void DeleteBoxInfo(long nDepoId){
		if(tglMessage.isOn) {
			uiMessageList.DeleteListItem(nDepoId);
		}
		else if(tglGift.isOn) {
			uiGiftList.DeleteListItem(nDepoId);
		}
		else if(tglItem.isOn) {
			uiItemList.DeleteListItem(nDepoId);
		}
	}

	public void MoveIcon(Image imgClone){
		if(imgClone == null) return;

		Vector3 vecTarget = Vector3.zero;
		string strSfxName = string.Empty;
		// Sprite names map to destinations: "box_ch" goes to chips, "box_c" to diamonds and
		// "box_t" to tickets. Any other name leaves vecTarget at zero, so no tween runs.
		if(imgClone.sprite.name == "box_ch"){
			vecTarget = trTopChip.position;
			strSfxName = "gift_get_chip";
		}
		else if(imgClone.sprite.name == "box_c"){
			vecTarget = trTopDiamond.position;
			strSfxName = "gift_get_dia";
		}
		else if(imgClone.sprite.name == "box_t"){
			vecTarget = trTopTicket.position;
			strSfxName = "gift_get_ticket";
		}

		if(vecTarget != Vector3.zero){
			// The clone is created without a parent, so it is placed under the popup to be drawn
			// in its canvas. Its scale is reset after reparenting.
			imgClone.transform.SetParent(transform);
			imgClone.transform.localScale = Vector3.one;
			// A 0.5 s linear move. setDestroyOnComplete removes the clone on arrival, and the
			// sound plays in the completion callback.
			LeanTween.move(imgClone.gameObject, vecTarget, 0.5f)
			.setEase(LeanTweenType.linear)
			.setDestroyOnComplete(true)
			.setOnComplete(()=>{
				if(!string.IsNullOrEmpty(strSfxName)){
					BQSingleton<BQSoundManager>.Instance.PlaySfx(strSfxName, false);
				}
			});
		}
	}

	public void AllGiftReceived(){
		UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("BoxGiftList.AllGiftReceived"), null, true, string.Empty);
		// Re-enables the button that OnGetAllBtn disabled.
		uiGiftList.btnGetAll.interactable = true;
		uiGiftList.DeleteAllListItem();
	}

	#region CLICKS

	public void OnCloseBtn(){
		ClearPop();
	}
	#endregion
}
