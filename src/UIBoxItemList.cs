/*
 * Builds one UIBoxItemListItem for each entry in the data manager's item list, one per frame,
 * after clearing the container. The bListing guard makes a build started while another is running
 * exit at once. Rows receive no data from their entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxItemList : MonoBehaviour
{
	public GameObject goItemList;
	public UIBoxItemListItem uiBoxItemListItem;

	bool bListing = false;

	#region CORE

	/// <summary>
	/// Clearing on disable means every later SetInfo rebuilds from current data.
	/// </summary>
	void OnDisable(){
		bListing = false;
		BQUtil.RemoveAllChildren(goItemList);
	}

	public void SetInfo(){
		StartCoroutine (_SetInfo());
	}
	
	IEnumerator _SetInfo(){
		// PLAY WITH CAUTION;	
		BQPlugin.ShowProgress(true, string.Empty);
		
		// The progress indicator shows for one frame only; it is hidden right after the build
		// coroutine starts.
		yield return null;
		StartCoroutine(UpdateItemListbox());
		
		BQPlugin.ShowProgress(false, string.Empty);
	}
	
	IEnumerator UpdateItemListbox(){
		if(bListing) yield break;			
		bListing = true;
		
		BQUtil.RemoveAllChildren(goItemList);
		
		for(int i=0; i<BQSingleton<BQDataManager>.Instance.myItemList.Count; i++){
			UIBoxItemListItem listItem = Instantiate(uiBoxItemListItem);
			listItem.transform.SetParent(goItemList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo();
			yield return null;
		}
		
		bListing = false;		
	}
	#endregion

	public void DeleteListItem(long nDepoId){

	}
	
}
