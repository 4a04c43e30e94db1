/*
 * Lists the player's friends under three filter toggles (online, active, all), building rows from
 * BQDataManager's friendList one per frame, and filters the built rows by a nickname search.
 * SetInfo and the toggle handlers all go through _SetInfo, which stops any rebuild in progress
 * before starting a new one. The bListing flag ties _SetInfo, the rebuild coroutine and OnDisable
 * together. Ticket-sendable changes arrive through SetSendableTicket and are applied to the
 * matching row.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class UIFriendList : MonoBehaviour {

	public GameObject goFriendList;
	public UIFriendListItem uiFriendListItem;

	public Toggle tglOnline;
	public Toggle tglActive;
	public Toggle tglAll;

	public Text txtOnlineCount;
	public Text txtActiveCount;
	public Text txtAllCount;
	public Text txtNoFriends;
	public InputField ifSearch;

	bool bListing = false;
	Coroutine coListing = null;

	void OnDisable()
	{
		// A rebuild stopped mid-list never reaches its last line, so the flag is cleared here, or
		// every later rebuild would stop at its guard.
		bListing = false;
		BQUtil.RemoveAllChildren(goFriendList);
	}

	public void SetInfo()
	{
		// With no filter on, only tglAll is switched on. Setting isOn raises the toggle's
		// value-changed event, so this branch does not start the listing directly.
		if (!tglOnline.isOn && !tglActive.isOn && !tglAll.isOn)
		{
			tglAll.isOn = true;
		}
		else
		{
			StartCoroutine(_SetInfo());
		}
		UpdateFriendCount();
	}

	void UpdateFriendCount()
	{
		txtOnlineCount.text = string.Format("Online ({0})", BQSingleton<BQDataManager>.Instance.GetOnlineFriendCount());
		txtActiveCount.text = string.Format("Active ({0})", BQSingleton<BQDataManager>.Instance.GetActiveFriendCount());
		txtAllCount.text = string.Format("All ({0}/{1})", BQSingleton<BQDataManager>.Instance.friendList.Count, BQSingleton<BQDataManager>.Instance.nMaxFriendCount);
	}

	public void OnOnlineValueChanged(bool bOn)
	{
		if (bOn)
		{
			StartCoroutine(_SetInfo());
		}
	}

	public void OnActiveValueChanged(bool bOn)
	{
		if (bOn)
		{
			StartCoroutine(_SetInfo());
		}
	}

	public void OnAllValueChanged(bool bOn)
	{
		if (bOn)
		{
			StartCoroutine(_SetInfo());
		}
	}

	IEnumerator _SetInfo()
	{
		BQPlugin.ShowProgress(true, string.Empty);
		// Waiting one frame lets the progress indicator appear. The indicator is hidden once the
		// new rebuild has run to its first yield, while the remaining rows keep arriving in later
		// frames.
		yield return null;

		if (bListing)
		{
			StopCoroutine(coListing);
			// The flag must be cleared after StopCoroutine because the stopped run never resets
			// it.
			bListing = false;
		}
		coListing = StartCoroutine(UpdateFriendListbox());

		BQPlugin.ShowProgress(false, string.Empty);
	}

	IEnumerator UpdateFriendListbox()
	{
		// Guards against a second rebuild while one is yielding per row; _SetInfo stops a running
		// one first, so the newest request builds the rows.
		if (bListing)
			yield break;

		bListing = true;

		BQUtil.RemoveAllChildren(goFriendList);

		foreach (var item in BQSingleton<BQDataManager>.Instance.friendList)
		{
			// Filters combine by OR. Active means offline with last_login_ago at most 60*60*24*30
			// = 2,592,000, the seconds in thirty days. An online friend therefore appears only
			// under Online or All.
			if ((tglOnline.isOn && item.Value.is_online) ||
				(tglActive.isOn && item.Value.last_login_ago <= 60 * 60 * 24 * 30 && !item.Value.is_online) ||
				tglAll.isOn)
			{
				UIFriendListItem listItem = Instantiate(uiFriendListItem);
				listItem.transform.SetParent(goFriendList.transform, false);
				listItem.transform.localScale = Vector3.one;

				listItem.SetInfo(item.Value);

				yield return null;
			}
		}

		if (goFriendList.transform.childCount == 0)
		{
			txtNoFriends.gameObject.SetActive(true);
		}
		else
		{
			txtNoFriends.gameObject.SetActive(false);
		}

		UpdateFriendCount();

		bListing = false;
	}

	public void OnSearchBtn()
	{
		// The minimum length counts the untrimmed input, while matching compares the trimmed,
		// lower-cased text against each nickname. Inactive rows are included, so a new search can
		// bring back rows that an earlier one hid.
		if (ifSearch.text.Length >= UIFriendsPop.active.nSearchWordLength)
		{
			int nResult = 0;
			UIFriendListItem[] listItems = goFriendList.GetComponentsInChildren<UIFriendListItem>(true);
			if (listItems != null && listItems.Length > 0)
			{
				for (int i = 0; i < listItems.Length; ++i)
				{
					if (listItems[i].GetNickname().ToLower().Contains(ifSearch.text.ToLower().Trim()))
					{
						listItems[i].gameObject.SetActive(true);
						++nResult;
					}
					else
					{
						listItems[i].gameObject.SetActive(false);
					}
				}
				UIBaseScene.active.ActiveMessagePop(
					string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.Search.Result"), nResult),
					1.0f);
			}
		}
		else
		{
			UIBaseScene.active.ActiveOneBtnMessagePop(
				string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.Search.Warning"), UIFriendsPop.active.nSearchWordLength),
				null, true);
		}
	}

	public void SetSendableTicket(string strAccount, bool bFlag)
	{
		UIFriendListItem[] listItems = goFriendList.GetComponentsInChildren<UIFriendListItem>(true);
		if (listItems != null && listItems.Length > 0)
		{
			for (int i = 0; i < listItems.Length; ++i)
			{
				if (listItems[i].GetAccount() == strAccount)
				{
					listItems[i].SetSendableTicket(bFlag);
					break;
				}
			}
		}
	}
}
