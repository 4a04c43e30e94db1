/*
 * Runs the friends popup's four tabs: each toggle shows its list, and only the list on screen is
 * refreshed. SetInfo makes sure one tab is on, shows or hides each list to match, and refreshes
 * the first list that is on. The tab handlers turn every other toggle off before refreshing. Awake
 * publishes the instance as active for other code to reach.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends popup: a tab each for the friends, the recommended players, the requests and the
/// Facebook invites. SetInfo refreshes the tab that is on.
/// </summary>
public class UIFriendsPop : UIBasePop
{
	public static UIFriendsPop active;

	/// <summary>The fewest letters a search may have.</summary>
	public int nSearchWordLength = 2;

	public Toggle tglFriend;
	public Toggle tglRecommend;
	public Toggle tglRequested;
	public Toggle tglInvite;

	public UIFriendList uiFriendList;
	public UIFriendRecommendList uiFriendRecommendList;
	public UIFriendRequestedList uiFriendRequestedList;
	public UIFriendInviteList uiFriendInviteList;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	public void SetInfo()
	{
		// With no tab on, as on first opening, the friends tab is chosen.
		if (!tglFriend.isOn && !tglRecommend.isOn && !tglRequested.isOn && !tglInvite.isOn)
			tglFriend.isOn = true;

		ShowTab(uiFriendList.gameObject, tglFriend.isOn);
		ShowTab(uiFriendRecommendList.gameObject, tglRecommend.isOn);
		ShowTab(uiFriendRequestedList.gameObject, tglRequested.isOn);
		ShowTab(uiFriendInviteList.gameObject, tglInvite.isOn);

		// Only one list is refreshed, in this order, so hidden tabs keep their old contents until
		// shown.
		if (tglFriend.isOn) uiFriendList.SetInfo();
		else if (tglRecommend.isOn) uiFriendRecommendList.SetInfo();
		else if (tglRequested.isOn) uiFriendRequestedList.SetInfo();
		else uiFriendInviteList.SetInfo();
	}

	void ShowTab(GameObject goTab, bool bOn)
	{
		goTab.SetActive(bOn);
	}

	/// <summary>
	/// A false value is ignored, so a tab being switched off triggers no refresh.
	/// </summary>
	public void OnFriendTab(bool bOn) { if (bOn) SelectTab(tglFriend); }
	public void OnRecommendTab(bool bOn) { if (bOn) SelectTab(tglRecommend); }
	public void OnRequestedTab(bool bOn) { if (bOn) SelectTab(tglRequested); }
	public void OnInviteTab(bool bOn) { if (bOn) SelectTab(tglInvite); }

	void SelectTab(Toggle tgl)
	{
		foreach (Toggle other in new Toggle[] { tglFriend, tglRecommend, tglRequested, tglInvite })
			other.isOn = other == tgl;
		SetInfo();
	}

	public void SetSendableTicket(string strAccount, bool bFlag)
	{
		// Only the friends list holds the send-ticket state, so the change is forwarded there.
		uiFriendList.SetSendableTicket(strAccount, bFlag);
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
