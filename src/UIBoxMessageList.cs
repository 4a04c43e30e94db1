/*
 * Lists the data manager's messages as UIBoxMessageListItem rows, one per frame. The bListing
 * guard makes a new build exit while one is already running. While the object is enabled, a 0.1 s
 * poll shows the "no message" text when the container has no children; disabling stops the poll,
 * clears the rows and resets the guard. DeleteListItem and SetReadCheck find rows by deposit id
 * among the current children and pass the call on to that row's delete animation or read marker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxMessageList : MonoBehaviour
{
	public GameObject goMessageList;
	public UIBoxMessageListItem uiBoxMessageListItem;

	bool bListing = false;
	
	public Text txtNoMessage;

	#region CORE

	public void SetInfo(){
		StartCoroutine (_SetInfo());
	}
	
	void OnEnable(){
		InvokeRepeating("CheckListCount", 0f, 0.1f);
	}
	
	void OnDisable(){
		bListing = false;
		BQUtil.RemoveAllChildren(goMessageList);
		CancelInvoke("CheckListCount");
	}
	
	void CheckListCount(){
		if(goMessageList.transform.childCount == 0){
			txtNoMessage.gameObject.SetActive(true);
		}
		else{
			txtNoMessage.gameObject.SetActive(false);
		}
	}
	
	IEnumerator _SetInfo(){
		// PLAY WITH CAUTION;	
		BQPlugin.ShowProgress(true, string.Empty);
		
		// The progress indicator shows for one frame; it is hidden right after the build coroutine
		// starts.
		yield return null;
		StartCoroutine(UpdateMessageListbox());
		
		BQPlugin.ShowProgress(false, string.Empty);
	}
	
	IEnumerator UpdateMessageListbox(){
		if(bListing) yield break;			
		bListing = true;
		
		BQUtil.RemoveAllChildren(goMessageList);
		
		for(int i=0; i<BQSingleton<BQDataManager>.Instance.myMessageList.Count; i++){
			UIBoxMessageListItem listItem = Instantiate(uiBoxMessageListItem);
			listItem.transform.SetParent(goMessageList.transform, false);
			listItem.transform.localScale = Vector3.one;
			// Every row is built with bAnn false.
			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.myMessageList[i], false);
			yield return null;
		}

		bListing = false;		
	}
	#endregion

	public void DeleteListItem(long nDepoId){
		// GetComponentsInChildren skips inactive children by default, so only active rows are
		// matched. Every row with the id is affected, not just the first.
		UIBoxMessageListItem[] arrList = goMessageList.GetComponentsInChildren<UIBoxMessageListItem>();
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

	/// <summary>
	/// Marks every active row with a matching deposit id as read, updating both its buttons and its
	/// cached read_check.
	/// </summary>
	public void SetReadCheck(long nDepoId){
		UIBoxMessageListItem[] arrList = goMessageList.GetComponentsInChildren<UIBoxMessageListItem>();
		if(arrList != null && arrList.Length > 0){
			for(int i=0; i<arrList.Length; i++){
				if(arrList[i].GetBoxContentInfo() != null){
					if(arrList[i].GetBoxContentInfo().depo_id == nDepoId){
						arrList[i].SetReadCheck();
					}
				}
			}
		}
	}
	
}
