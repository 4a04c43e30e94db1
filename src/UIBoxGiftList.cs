/*
 * Fills a container with one UIBoxGiftListItem for each entry in the data manager's gift list,
 * adding one row per frame. It shows the "no gift" text whenever the container is empty. While the
 * object is enabled, CheckListCount polls the child count every 0.1 s; disabling stops the poll,
 * clears the rows and resets the bListing guard. DeleteListItem starts the delete animation on
 * rows that match a deposit id. The claim-all button is disabled when pressed and re-enabled by
 * SetInfo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxGiftList : MonoBehaviour
{
	public GameObject goGiftList;
	public UIBoxGiftListItem uiBoxGiftListItem;

	/// <summary>
	/// True while UpdateGiftListbox is building rows; a second build started during that time exits
	/// at once.
	/// </summary>
	bool bListing = false;
	
	public Text txtNoGift;
	public Button btnGetAll;

	#region CORE

	public void SetInfo(){
		StartCoroutine (_SetInfo());
		btnGetAll.interactable = true;
	}
	
	void OnEnable(){
		InvokeRepeating("CheckListCount", 0f, 0.1f);
	}

	void OnDisable(){
		bListing = false;
		BQUtil.RemoveAllChildren(goGiftList);
		CancelInvoke("CheckListCount");
	}

	/// <summary>
	/// Because this polls instead of reacting to events, the empty message also follows rows that
	/// destroy themselves after their delete animation, within 0.1 s.
	/// </summary>
	void CheckListCount(){
		if(goGiftList.transform.childCount == 0){
			txtNoGift.gameObject.SetActive(true);
		}
		else{
			txtNoGift.gameObject.SetActive(false);
		}
	}
	
	IEnumerator _SetInfo(){
		// PLAY WITH CAUTION;	
		BQPlugin.ShowProgress(true, string.Empty);
		
		// The progress indicator is up for only one frame. The build runs as a separate coroutine,
		// and the indicator is hidden right after that coroutine starts, not when it finishes.
		yield return null;
		StartCoroutine(UpdateGiftListbox());
		
		BQPlugin.ShowProgress(false, string.Empty);
	}
	
	IEnumerator UpdateGiftListbox(){
		if(bListing) yield break;			
		bListing = true;
		
		BQUtil.RemoveAllChildren(goGiftList);
		
		for(int i=0; i<BQSingleton<BQDataManager>.Instance.myGiftList.Count; i++){
			UIBoxGiftListItem listItem = Instantiate(uiBoxGiftListItem);
			listItem.transform.SetParent(goGiftList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.myGiftList[i]);
			// Yielding after each row spreads instantiation over frames, one row per frame.
			yield return null;
		}
		
		bListing = false;		
	}
	#endregion

	public void DeleteListItem(long nDepoId){
		UIBoxGiftListItem[] arrList = goGiftList.GetComponentsInChildren<UIBoxGiftListItem>();
		if(arrList != null && arrList.Length > 0){
			for(int i=0; i<arrList.Length; i++){
				if(arrList[i].GetBoxContentInfo() != null){
					if(arrList[i].GetBoxContentInfo().depo_id == nDepoId){
						arrList[i].PlayDeleteAni();;
					}
				}
			}
		}
	}

	public void DeleteAllListItem(){
		BQUtil.RemoveAllChildren(goGiftList);
	}

	#region BUTTON
	public void OnGetAllBtn(){
		// With an empty gift list the press does nothing and the button stays interactable.
		if(BQSingleton<BQDataManager>.Instance.myGiftList.Count > 0){
			btnGetAll.interactable = false;
			UIBaseScene.active.SendToServer_ReqClaimAllDepo();
		}
	}
	#endregion
}
