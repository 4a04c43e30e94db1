/*
 * Builds one UIShopTicketListItem per normalShopTicketList entry under goSellList, one per frame,
 * with no filtering. SetInfo shows progress, waits a frame and starts the build. bListing makes a
 * repeated build a no-op while one is running, and OnDisable resets it and removes the rows.
 */
using UnityEngine;
using System.Collections;

public class UIShopTicketList : MonoBehaviour
{
	public GameObject goSellList;
	public UIShopTicketListItem uiShopTicketListItem;
	
	private bool bListing;
	
	
	
	void OnDisable()
	{
		bListing = false;
		
		BQUtil.RemoveAllChildren (goSellList);
	}
	
	public void SetInfo()
	{
		StartCoroutine(_SetInfo ());
	}
	
	IEnumerator _SetInfo()
	{
		BQPlugin.ShowProgress(true);
		yield return null;
		
		StartCoroutine (UpdateSellListbox ());
		
		BQPlugin.ShowProgress(false);
	}
	
	IEnumerator UpdateSellListbox()
	{
		if (bListing) 
		{
			yield break;
		}
		
		bListing = true;
		
		// Old rows are removed before rebuilding, so repeated SetInfo calls do not duplicate
		// entries.
		BQUtil.RemoveAllChildren (goSellList);
		
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.normalShopTicketList.Count; i++) 
		{
			UIShopTicketListItem listItem = GameObject.Instantiate<UIShopTicketListItem>(uiShopTicketListItem);
			
			listItem.transform.SetParent(goSellList.transform, false);
			listItem.transform.localScale = Vector3.one;
			
			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.normalShopTicketList[i]);
			
			yield return null;
		}
		
		bListing = false;
	}
}
