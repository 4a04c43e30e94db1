/*
 * Builds the chip shop list from BQDataManager's normal chip list, one item per frame, behind a
 * progress indicator. bListing drops any request that arrives while a listing is running.
 * OnDisable clears both the flag and the items, so the next SetInfo starts fresh.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 게이머 상점 화면 스크립트
/// </summary>
public class UIShopChipList : MonoBehaviour
{
	public GameObject goSellList;
	public UIShopChipListItem uiShopChipListItem;

	bool bListing = false;

	void OnDisable()
	{
		bListing = false;
		BQUtil.RemoveAllChildren(goSellList);
	}

	public void SetInfo()
	{
		StartCoroutine(_SetInfo());
	}

	IEnumerator _SetInfo()
	{
		BQPlugin.ShowProgress(true, string.Empty);
		yield return 0;

		StartCoroutine(UpdateSellListbox());

		BQPlugin.ShowProgress(false, string.Empty);
	}

	IEnumerator UpdateSellListbox()
	{
		if (bListing)
		{
			yield break;
		}

		bListing = true;

		BQUtil.RemoveAllChildren(goSellList);

		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.normalShopChipList.Count; ++i)
		{
			UIShopChipListItem listItem = Instantiate(uiShopChipListItem);
			listItem.transform.SetParent(goSellList.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.normalShopChipList[i]);

			yield return 0;
		}

		bListing = false;
	}
}
