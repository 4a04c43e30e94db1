/*
 * Fills goSellList with one UIShopDiamondListItem per cashShopList entry whose product_type is 1,
 * building one row per frame. bListing keeps a second fill from starting while one runs. OnDisable
 * clears both the flag and the children, so the next enable starts fresh. ContinuePurchase finds a
 * built row by cash-shop id and replays its purchase button.
 */
using UnityEngine;
using System.Collections;

public class UIShopDiamondList : MonoBehaviour
{
	public GameObject goSellList;
	public UIShopDiamondListItem uiShopDiamondListItem;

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
		// Waiting one frame lets the progress indicator appear before building starts. It is
		// hidden as soon as the listing coroutine is started.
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

		BQUtil.RemoveAllChildren (goSellList);
		
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.cashShopList.Count; i++) 
		{
			if (BQSingleton<BQDataManager>.Instance.cashShopList[i].product_type == 1)
			{
				UIShopDiamondListItem listItem = GameObject.Instantiate<UIShopDiamondListItem>(uiShopDiamondListItem);

				listItem.transform.SetParent(goSellList.transform, false);
				listItem.transform.localScale = Vector3.one;

				listItem.SetInfo(BQSingleton<BQDataManager>.Instance.cashShopList[i]);
			
				// Yielding after each matching row spreads instantiation over frames, one row per
				// frame.
				yield return null;
			}
		}

		bListing = false;
	}

	public void ContinuePurchase(string strCashshopId)
	{
		UIShopDiamondListItem[] uiListItem = goSellList.GetComponentsInChildren<UIShopDiamondListItem>();

		if (uiListItem != null) 
		{
			for (int i = 0 ; i < uiListItem.Length ; ++i)
			{
				// Only the first matching row is triggered; if no row matches, nothing happens.
				if (uiListItem[i].GetCashshopInfoId() == strCashshopId)
				{
					uiListItem[i].OnPurchaseBtn();
					break;
				}
			}
		}
	}
}
