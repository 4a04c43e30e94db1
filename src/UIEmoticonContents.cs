/*
 * Builds the emoticon panel: on start both list containers are emptied, one item per thumbnail
 * sprite from the data manager's sprite set is added to the normal list, and the normal tab is
 * selected. The special list is left empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEmoticonContents : MonoBehaviour 
{
	public GameObject goNormalPan;
	public GameObject goSpecialPan;
	public GameObject goNormalContents;
	public GameObject goSpecialContents;
	public UIEmoticonListItem uiEmoticonListItem;
	public Toggle tglNormal;
	public Toggle tglSpecial;

	void Start() 
	{
		BQUtil.RemoveAllChildren(goNormalContents);
		BQUtil.RemoveAllChildren(goSpecialContents);

		BindEmoticonList(goNormalContents.transform, BQSingleton<BQDataManager>.Instance.spriteSet.emoticonThumb);

		tglNormal.isOn = true;
	}

	void BindEmoticonList(Transform parentTransform, Sprite[] sprList)
	{
		// A null or empty sprite array adds no items.
		if(sprList != null && 0 < sprList.Length)
		{
			for (int i=0; i<sprList.Length; i++) 
			{
				UIEmoticonListItem listItem = Instantiate( uiEmoticonListItem );
				listItem.transform.SetParent( parentTransform, false );
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(sprList[i]);
			}
		}
	}

	/// <summary>
	/// Only a toggle turning on switches panels; off events are ignored.
	/// </summary>
	public void OnToggleNormalChanged(bool bOn)
	{
		if(bOn)
		{
			goNormalPan.SetActive(true);
			goSpecialPan.SetActive(false);
		}
	}

	public void OnToggleSpecialChanged(bool bOn)
	{
		if(bOn)
		{
			goNormalPan.SetActive(false);
			goSpecialPan.SetActive(true);
		}
	}
}
