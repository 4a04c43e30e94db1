/*
 * Row type that UIBoxItemList instantiates and calls SetInfo on, without passing data.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxItemListItem : MonoBehaviour
{
	
	#region CORE

	public void SetInfo(){

	}

	#endregion
	
}
