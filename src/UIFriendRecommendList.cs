/*
 * Builds the friend-recommendation list from two sources chosen by two toggles: recently played
 * users held in BQDataManager, and the player's Facebook friends fetched page by page from the
 * Graph API. Facebook pages are parsed in PlayingFBFriendsCallback, filtered to ids not already in
 * friendList, and built into rows one per frame. Scrolling to the bottom asks for the next page.
 * bFetching and bListing keep a page from being requested during a request or a row build, and the
 * toggles are locked while rows are built.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SFSLitJson;

public class UIFriendRecommendList : MonoBehaviour {

	public GameObject goFriendRecommendList;
	public UIFriendRecommendListItem uiFriendRecommendListItem;
	public Toggle tglRecently;
	public Toggle tglFacebook;

	public Text txtFacebookCount;
	public Text txtRecentCount;

	bool bFetching = false;

    public InputField ifSearch;
	bool bListing = false;

	/// <summary>
	/// The first request is strFirstUrl with ?limit=nMaxLimit appended, e.g. /me/friends?limit=100.
	/// Later pages use the full next link the response returns.
	/// </summary>
	string strFirstUrl = "/me/friends";
	string strNextUrl = string.Empty;
	int nMaxLimit = 100;

	void OnDisable()
	{
		bListing = false;
		BQUtil.RemoveAllChildren(goFriendRecommendList);
	}

	public void SetInfo()
	{
		EnableToggleButton(true);

		// Only Facebook users get a listing. The zero counts below are written after a build has
		// started, so a build with rows overwrites its tab's count when it finishes.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			if (tglRecently.isOn)
            {
                StartCoroutine(UpdateRecentlyListbox());
            }
            else if (tglFacebook.isOn)
            {
                GetPlayingFBFriendListFirstPage();
            }
            else
            {
                tglRecently.isOn = true;
            }
		}

		SetFacebookCount(0);
		SetRecentlyCount(0);
	}

	public void OnRecentlyValueChanged(bool bOn)
	{
		if(bOn)
		{
			StartCoroutine(UpdateRecentlyListbox());
		}
	}

	public void OnFacebookValueChanged(bool bOn)
	{
		if(bOn)
		{
			GetPlayingFBFriendListFirstPage();
		}
	}

	void GetPlayingFBFriendListFirstPage()
	{
		BQPlugin.ShowProgress(true, string.Empty);
		// Old rows are cleared before the request so they are not shown while the first page
		// loads.
		BQUtil.RemoveAllChildren(goFriendRecommendList);

		bFetching = true;

		Facebook.Unity.FB.API(strFirstUrl + "?limit=" + nMaxLimit.ToString(), Facebook.Unity.HttpMethod.GET, PlayingFBFriendsCallback);
	}

	void GetPlayingFBFriendListNextPage()
	{
		if (string.IsNullOrEmpty(strNextUrl))
			return;

		BQPlugin.ShowProgress(true, string.Empty);

		bFetching = true;

		Facebook.Unity.FB.API(strNextUrl, Facebook.Unity.HttpMethod.GET, PlayingFBFriendsCallback);
	}

	void PlayingFBFriendsCallback(Facebook.Unity.IGraphResult result)
	{
		BQUtil.DebugLog(result.RawResult);

		// bFetching is cleared before parsing. When the page has rows, the build started below
		// runs to its first yield at once, so bListing is already true when this callback returns
		// and the scroll handler cannot ask for another page mid-build.
		bFetching = false;

		JsonData root = JsonMapper.ToObject(result.RawResult);

		if (root != null)
		{
			if (root.Keys.Contains("data"))
			{
				System.Collections.Generic.List<FBUser> playingFBFriendList
					= new System.Collections.Generic.List<FBUser>();

				JsonData fbfriendsData = root["data"];

				for (int i = 0; i < fbfriendsData.Count; ++i)
				{
					string strId = string.Empty;
					string strName = string.Empty;

					JsonData fbFriendData = fbfriendsData[i];

					if (fbFriendData.Keys.Contains("id"))
					{
						strId = fbFriendData["id"].ToString();
					}

					if (fbFriendData.Keys.Contains("name"))
					{
						strName = fbFriendData["name"].ToString();
					}

					if (!string.IsNullOrEmpty(strId) && !string.IsNullOrEmpty(strName))
					{
						// Entries lacking an id or a name are skipped, as are ids that are already
						// keys of friendList.
						if (!BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(strId))
						{
							playingFBFriendList.Add(new FBUser(strId, strName));
						}
					}
				}
				StartCoroutine(UpdateFacebookListbox(playingFBFriendList));
			}

			// With no next link, strNextUrl becomes empty and GetPlayingFBFriendListNextPage
			// returns without a request. A response without paging keeps the previous link.
			if (root.Keys.Contains("paging"))
			{
				JsonData pagingData = root["paging"];

				if (pagingData.Keys.Contains("next"))
				{
					strNextUrl = pagingData["next"].ToString();
				}
				else
				{
					strNextUrl = string.Empty;
				}
			}
		}

		BQPlugin.ShowProgress(false, string.Empty);
	}

	IEnumerator UpdateFacebookListbox(System.Collections.Generic.List<FBUser> playingFBFriendList)
	{
		if (bListing)
			yield break;

		bListing = true;
		// The toggles stay locked until the build ends, so the tab cannot switch while this
		// coroutine holds bListing.
		EnableToggleButton(false);

		// Each page replaces the rows of the one before instead of appending, so the Facebook
		// count reflects only the current page.
		BQUtil.RemoveAllChildren(goFriendRecommendList);

		for (int i = 0; i < playingFBFriendList.Count; ++i)
		{
			UIFriendRecommendListItem listItem = Instantiate(uiFriendRecommendListItem);
			listItem.transform.SetParent(goFriendRecommendList.transform, false);
			listItem.transform.localScale = Vector3.one;

			listItem.SetInfo(playingFBFriendList[i]);

			yield return null;
		}

		bListing = false;
		EnableToggleButton(true);

		SetFacebookCount(goFriendRecommendList.transform.childCount);
	}

	IEnumerator UpdateRecentlyListbox()
	{
		if (bListing)
			yield break;

		bListing = true;
		EnableToggleButton(false);

		BQUtil.RemoveAllChildren(goFriendRecommendList);

		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRecentlyList.Count; ++i)
		{
			UIFriendRecommendListItem listItem = Instantiate(uiFriendRecommendListItem);
			listItem.transform.SetParent(goFriendRecommendList.transform, false);
			listItem.transform.localScale = Vector3.one;

			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.friendRecentlyList[i]);

			yield return null;
		}

		SetRecentlyCount(goFriendRecommendList.transform.childCount);

		bListing = false;
		EnableToggleButton(true);
	}

	public void OnRecommendListScrollbarValueChanged(float fVal)
	{
		// A value of 0 is the bottom of a vertical scrollbar, which triggers the next page of the
		// social tab once its rows are built.
		if (!bFetching && !bListing && tglFacebook.isOn && fVal == 0.0f)
		{
			GetPlayingFBFriendListNextPage();
		}
	}

	void SetRecentlyCount(int nCount)
	{
		txtRecentCount.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FriendsPop.RecentlyPlayed"), nCount);
	}

	void SetFacebookCount(int nCount)
	{
		txtFacebookCount.text = string.Format("Facebook ({0})", nCount);
	}

	public void OnSearchBtn()
    {
        // This uses the same search rule as the friend list: minimum length on the untrimmed
        // input, a trimmed case-insensitive match, and inactive rows included.
        if (ifSearch.text.Length >= UIFriendsPop.active.nSearchWordLength)
        {
            int nResult = 0;
			UIFriendRecommendListItem[] listItems = goFriendRecommendList.GetComponentsInChildren<UIFriendRecommendListItem>(true);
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

	void EnableToggleButton(bool bFlag)
	{
		tglRecently.interactable = bFlag;
		tglFacebook.interactable = bFlag;
	}
}
