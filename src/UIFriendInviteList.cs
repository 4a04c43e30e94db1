/*
 * Friend invite tab with reward tiers, a progress bar and a list of Facebook friends to invite.
 * For Facebook users, SetInfo sets the bar and starts two coroutines that build the reward list
 * and up to nMaxLimit preselected friend rows, one per frame. It also polls every 0.1 s to enable
 * the invite button; other users see only the Facebook alert. Inviting sends a Facebook app
 * request to the checked friends' ids, and a successful reply records the checked names locally
 * and reports their count to the server. OnDisable resets the listing state, hides the progress
 * indicator and stops the polling.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendInviteList : MonoBehaviour
{
	public GameObject goFriendRewardList;

	public UIFriendRewardListItem uiFriendRewardListItem;

	public GameObject goFriendInviteList;

	public UIFriendInviteListItem uiFriendInviteListItem;

	public Slider slInvite;

	public Text txtTotalInviteCount;

	public GameObject goFacebookAlert;

	public Button btnInvite;

	public Text txtSelectAllBtn;

	/// <summary>
	/// Tracks whether the last bulk action selected every row; starts true because listing selects
	/// each row.
	/// </summary>
	private bool bSelectedAll;

	/// <summary>
	/// Blocks a second listing coroutine while one is still filling the list.
	/// </summary>
	private bool bRewardListing;

	private bool bInviteListing;

	private int nMaxLimit = 50;

	/// <summary>
	/// Resets the guards and hides the progress indicator, so a listing cut short here does not
	/// block or hang the next SetInfo.
	/// </summary>
	private void OnDisable()
	{
		BQPlugin.ShowProgress(false, string.Empty);
		this.bRewardListing = false;
		this.bInviteListing = false;
		BQUtil.RemoveAllChildren(this.goFriendRewardList);
		BQUtil.RemoveAllChildren(this.goFriendInviteList);
		base.CancelInvoke("UpdateInviteBtnStatus");
	}

	public void SetInfo()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			this.goFacebookAlert.SetActive(false);
			this.SetInviteStatus();
			base.StartCoroutine(this.UpdateRewardListbox());
			base.StartCoroutine(this.UpdateInviteListbox());
			this.bSelectedAll = true;
			this.txtSelectAllBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.SelectNone");
			base.InvokeRepeating("UpdateInviteBtnStatus", 0f, 0.1f);
		}
		else
		{
			this.goFacebookAlert.SetActive(true);
		}
	}

	public void SetInviteStatus()
	{
		// Starting at 1 avoids dividing by zero. With tiers 5, 10 and 20 and 8 invites, the bar
		// reads 0.4.
		int nMaxInvite = 1;
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count; i++)
		{
			if (BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i].invite > nMaxInvite)
			{
				nMaxInvite = BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i].invite;
			}
		}
		this.slInvite.value = (float)BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total / (float)nMaxInvite;
		this.txtTotalInviteCount.text = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total.ToString("#,##0");
	}

	public void UpdateRewardButtonStatus()
	{
		UIFriendRewardListItem[] listItems = this.goFriendRewardList.GetComponentsInChildren<UIFriendRewardListItem>();
		if (listItems != null)
		{
			for (int i = 0; i < listItems.Length; i++)
			{
				listItems[i].UpdateReceiveStatus();
			}
		}
	}

	private IEnumerator UpdateRewardListbox()
	{
		if (!this.bRewardListing)
		{
			this.bRewardListing = true;
			BQUtil.RemoveAllChildren(this.goFriendRewardList);
			// Iterates from the last record, so that record becomes the first child; rows spawn
			// one frame apart.
			for (int i = BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count - 1; i >= 0; i--)
			{
				UIFriendRewardListItem listItem = UnityEngine.Object.Instantiate<UIFriendRewardListItem>(this.uiFriendRewardListItem);
				listItem.transform.SetParent(this.goFriendRewardList.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i]);
				yield return null;
			}
			this.bRewardListing = false;
		}
		yield break;
	}

	private IEnumerator UpdateInviteListbox()
	{
		if (!this.bInviteListing)
		{
			BQPlugin.ShowProgress(true, string.Empty);
			this.bInviteListing = true;
			BQUtil.RemoveAllChildren(this.goFriendInviteList);
			int nCount = 0;
			foreach (KeyValuePair<string, FBUser> kv in BQSingleton<BQDataManager>.Instance.invitableFBFriendList)
			{
				UIFriendInviteListItem listItem = UnityEngine.Object.Instantiate<UIFriendInviteListItem>(this.uiFriendInviteListItem);
				listItem.transform.SetParent(this.goFriendInviteList.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(kv.Value);
				listItem.Select();
				nCount++;
				// The limit is checked before yielding, so the 50th row ends the loop in the same
				// frame and the indicator is hidden without another frame.
				if (nCount >= this.nMaxLimit)
				{
					break;
				}
				yield return null;
			}
			this.bInviteListing = false;
			BQPlugin.ShowProgress(false, string.Empty);
		}
		yield break;
	}

	/// <summary>
	/// Invoked repeatedly from SetInfo. Enables the invite button when any row is checked and
	/// disables it for an empty list.
	/// </summary>
	private void UpdateInviteBtnStatus()
	{
		bool interactable = false;
		UIFriendInviteListItem[] listItems = this.goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
		if (listItems != null)
		{
			for (int i = 0; i < listItems.Length; i++)
			{
				if (listItems[i].tglCheck.isOn)
				{
					interactable = true;
					break;
				}
			}
		}
		this.btnInvite.interactable = interactable;
	}

	/// <summary>
	/// Collects the ids of checked rows and skips rows without an id.
	/// </summary>
	private List<string> GetInviteTargets()
	{
		List<string> inviteTargets = new List<string>();
		UIFriendInviteListItem[] listItems = this.goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
		if (listItems != null)
		{
			for (int i = 0; i < listItems.Length; i++)
			{
				if (listItems[i].tglCheck.isOn)
				{
					string id = listItems[i].GetId();
					if (!string.IsNullOrEmpty(id))
					{
						inviteTargets.Add(id);
					}
				}
			}
		}
		return inviteTargets;
	}

	private void SelectAllInviteList()
	{
		UIFriendInviteListItem[] listItems = this.goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
		if (listItems != null)
		{
			for (int i = 0; i < listItems.Length; i++)
			{
				listItems[i].Select();
			}
		}
	}

	private void UnselectAllInviteList()
	{
		UIFriendInviteListItem[] listItems = this.goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
		if (listItems != null)
		{
			for (int i = 0; i < listItems.Length; i++)
			{
				listItems[i].Unselect();
			}
		}
	}

	/// <summary>
	/// The label names the opposite action; after deselecting, it offers Select All.
	/// </summary>
	public void OnSelectAllBtn()
	{
		if (this.bSelectedAll)
		{
			this.UnselectAllInviteList();
			this.bSelectedAll = false;
			this.txtSelectAllBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.SelectAll");
		}
		else
		{
			this.SelectAllInviteList();
			this.bSelectedAll = true;
			this.txtSelectAllBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.SelectNone");
		}
	}

	public void OnInviteBtn()
	{
		// Once today's invites reach the daily maximum, DoInvite runs only from the warning
		// popup's confirm callback.
		if (BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_today >= BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.daily_max_invite)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.InviteDailyLimitWarning"), this.DoInvite, true, string.Empty);
		}
		else
		{
			this.DoInvite();
		}
	}

	private void DoInvite()
	{
		List<string> inviteTargets = this.GetInviteTargets();
		// Nothing is sent when no row is checked.
		if (inviteTargets.Count > 0)
		{
			Facebook.Unity.FB.AppRequest("Come play this great game!", inviteTargets, null, null, null, null, null, new Facebook.Unity.FacebookDelegate<Facebook.Unity.IAppRequestResult>(this.InviteCallback));
		}
	}

	/// <summary>
	/// Only a reply with no error, not cancelled and with non-empty raw text counts as success; the
	/// other cases are only logged.
	/// </summary>
	private void InviteCallback(Facebook.Unity.IResult result)
	{
		if (result == null)
		{
			BQUtil.DebugLog("Null Response");
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			BQUtil.DebugLog(result.Error);
		}
		else if (result.Cancelled)
		{
			BQUtil.DebugLog(result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			BQUtil.DebugLog(result.RawResult);
			// Counts the rows checked when the reply arrives and stores each by name with the
			// current time. It then saves and reports the count, even when the count is 0.
			UIFriendInviteListItem[] listItems = this.goFriendInviteList.GetComponentsInChildren<UIFriendInviteListItem>();
			int nInvited = 0;
			if (listItems != null && listItems.Length > 0)
			{
				for (int i = 0; i < listItems.Length; i++)
				{
					string strDate = DateTime.Now.ToString();
					if (listItems[i].tglCheck.isOn)
					{
						string name = listItems[i].GetName();
						if (!string.IsNullOrEmpty(name))
						{
							BQSingleton<BQDataManager>.Instance.AddInvitedFBFriend(name, strDate);
							nInvited++;
						}
					}
				}
				BQSingleton<BQDataManager>.Instance.SaveInvitedFBFriends();
				UIBaseScene.active.SendToServer_ReqReportFriendInvite(nInvited);
			}
		}
		else
		{
			BQUtil.DebugLog("Empty Response");
		}
	}

	public void OnInviteListScrollbarValueChanged(float fVal)
	{
	}

	public void OnFacebookBtn()
	{
		UIMainLobbyView.active.OnGuestToFacebookBtn();
	}
}
