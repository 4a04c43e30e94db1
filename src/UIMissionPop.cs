/*
 * Drives a mission popup with four category tabs, Play, Money, Social and Others, each a radio
 * toggle paired with a UIMissionList. SetInfo waits for the popup's tween to finish, then opens
 * the tab named by strStartCategory or refreshes the one already on. The toggle handlers either
 * activate a list and have it load its category, or deactivate it. Mission updates from outside
 * arrive through the static active reference and go to whichever list is showing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

public class UIMissionPop : UIBasePop
{
	/// <summary>
	/// PLAY 미션 목록
	/// </summary>
	public UIMissionList uiMissionPlayList;

	/// <summary>
	/// MONEY 미션 목록
	/// </summary>
	public UIMissionList uiMissionMoneyList;

	/// <summary>
	/// SOCIAL 미션 목록
	/// </summary>
	public UIMissionList uiMissionSocialList;

	/// <summary>
	/// OTHERS 미션 목록
	/// </summary>
	public UIMissionList uiMissionOthersList;

	/// <summary>
	/// PLAY 미션 Radio Toggle
	/// </summary>
	public Toggle tglPlay;

	/// <summary>
	/// MONEY 미션 Radio Toggle
	/// </summary>
	public Toggle tglMoney;

	/// <summary>
	/// SOCIAL 미션 Radio Toggle
	/// </summary>
	public Toggle tglSocial;

	/// <summary>
	/// OTHERS 미션 Radio Toggle
	/// </summary>
	public Toggle tglOthers;
	
	/// <summary>
	/// Matched against "play", "money", "social" and "other"; any other value, null included, keeps
	/// the current tab or falls back to Play.
	/// </summary>
	public string strStartCategory;

	/// <summary>
	/// Set in Awake so other code can reach the most recently awakened popup.
	/// </summary>
	public static UIMissionPop active = null;

	public override void Awake ()
	{
		base.Awake ();

		active = this;
	}
	
	public void SetInfo()
	{
		StartCoroutine (_SetInfo ());
	}
	
	IEnumerator _SetInfo()
	{
		// Polls once per frame until the inherited isTweening flag clears, so the tab is chosen
		// only after the open animation.
		while (this.isTweening == true)
			yield return null;
		
		
		switch(this.strStartCategory)
		{
		case "play":
			// A Toggle raises onValueChanged only when isOn actually changes, so an already-on tab
			// is refreshed by calling its Show method directly; otherwise turning it on leaves the
			// refresh to the change event. The other three cases follow the same pattern.
			if(tglPlay.isOn == true)
			{
				ShowPlayList();
			}
			else
				tglPlay.isOn = true;
			break;
		case "money":
			if(tglMoney.isOn == true)
			{
				ShowMoneyList();
			}
			else
				tglMoney.isOn = true;
			break;
		case "social":
			if(tglSocial.isOn == true)
			{
				ShowSocialList();
			}
			else
				tglSocial.isOn = true;
			break;
		case "other":
			if(tglOthers.isOn == true)
			{
				ShowOthersList();
			}
			else
				tglOthers.isOn = true;
			break;
		default:
			// With no tab on, Play is turned on; otherwise the first tab found on, in Play, Money,
			// Social, Others order, is reloaded.
			if(tglPlay.isOn ==false && tglMoney.isOn == false && tglSocial.isOn == false && tglOthers.isOn == false)
			{
				tglPlay.isOn = true;
			}
			else if(tglPlay.isOn)
			{
				ShowPlayList();
			}
			else if(tglMoney.isOn)
			{
				ShowMoneyList();
			}
			else if(tglSocial.isOn)
			{
				ShowSocialList();
			}
			else if(tglOthers.isOn)
			{
				ShowOthersList();
			}
			break;
		}

		
	}


	void ShowPlayList()
	{
		uiMissionPlayList.gameObject.SetActive(true);
		uiMissionPlayList.SetInfo("play");
	}
	public void OnPlayValueChanged(bool bOn)
	{
		if(bOn)
		{
			ShowPlayList();
		}
		else
			uiMissionPlayList.gameObject.SetActive(false);
	}

	void ShowMoneyList()
	{
		uiMissionMoneyList.gameObject.SetActive(true);
		uiMissionMoneyList.SetInfo("money");
	}
	public void OnMoneyValueChanged(bool bOn)
	{
		if(bOn)
		{
			ShowMoneyList();
		}
		else
			uiMissionMoneyList.gameObject.SetActive(false);
	}

	void ShowSocialList()
	{
		uiMissionSocialList.gameObject.SetActive(true);
		uiMissionSocialList.SetInfo("social");
	}
	public void OnSocialValueChanged(bool bOn)
	{
		if(bOn)
		{
			ShowSocialList();
		}
		else
			uiMissionSocialList.gameObject.SetActive(false);
	}

	void ShowOthersList()
	{
		uiMissionOthersList.gameObject.SetActive(true);
		// The Others list is loaded with "other", the same key the start category uses.
		uiMissionOthersList.SetInfo("other");
	}
	public void OnOthersValueChanged(bool bOn)
	{
		if(bOn)
		{
			ShowOthersList();
		}
		else
			uiMissionOthersList.gameObject.SetActive(false);
	}

	public void SetMissionItemToComplete(int nMissionId)
	{
		// Only the first list whose GameObject is active in the hierarchy gets the update, checked
		// in Play, Money, Social, Others order. If none is active, as when the popup itself is
		// hidden, nothing happens. SetMissionItemToNextMission routes the same way.
		if(uiMissionPlayList.gameObject.activeInHierarchy)
		{
			uiMissionPlayList.SetMissionItemToComplete(nMissionId);
		}
		else if(uiMissionMoneyList.gameObject.activeInHierarchy)
		{
			uiMissionMoneyList.SetMissionItemToComplete(nMissionId);
		}
		else if(uiMissionSocialList.gameObject.activeInHierarchy)
		{
			uiMissionSocialList.SetMissionItemToComplete(nMissionId);
		}
		else if(uiMissionOthersList.gameObject.activeInHierarchy)
		{
			uiMissionOthersList.SetMissionItemToComplete(nMissionId);
		}
	}

	public void SetMissionItemToNextMission(int nMissionId, MissionInfo nextMissionInfo)
	{
		if(uiMissionPlayList.gameObject.activeInHierarchy)
		{
			uiMissionPlayList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
		}
		else if(uiMissionMoneyList.gameObject.activeInHierarchy)
		{
			uiMissionMoneyList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
		}
		else if(uiMissionSocialList.gameObject.activeInHierarchy)
		{
			uiMissionSocialList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
		}
		else if(uiMissionOthersList.gameObject.activeInHierarchy)
		{
			uiMissionOthersList.SetMissionItemToNextMission(nMissionId, nextMissionInfo);
		}
	}
	public void OnCloseBtn()
	{
		ClearPop ();
	}
}
