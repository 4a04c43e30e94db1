/*
 * Shows incoming friend requests from BQDataManager's friendRequestedList, one row per frame, and
 * shows txtNoRequest when no row was built. SetInfo waits one frame with the progress indicator
 * up, then starts the build. A running build is not stopped, so a request made meanwhile ends at
 * the bListing guard.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIFriendRequestedList : MonoBehaviour {

	public GameObject goFriendRequestedList;
	public UIFriendRequestedListItem uiFriendRequestedListItem;

	public Text txtNoRequest;

	bool bListing = false;

	void OnDisable()
	{
		// The flag is cleared here because a build stopped mid-list never resets it.
		bListing = false;
		BQUtil.RemoveAllChildren(goFriendRequestedList);
	}

	public void SetInfo()
	{
		StartCoroutine(_SetInfo());
	}

	IEnumerator _SetInfo()
	{
		BQPlugin.ShowProgress(true, string.Empty);
		yield return null;

		StartCoroutine(UpdateRequestedListbox());

		BQPlugin.ShowProgress(false, string.Empty);
	}

	IEnumerator UpdateRequestedListbox()
	{
		if (bListing)
			yield break;

		bListing = true;

		BQUtil.RemoveAllChildren(goFriendRequestedList);

		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRequestedList.Count; ++i)
		{
			UIFriendRequestedListItem listItem = Instantiate(uiFriendRequestedListItem);
			listItem.transform.SetParent(goFriendRequestedList.transform, false);
			listItem.transform.localScale = Vector3.one;

			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.friendRequestedList[i]);

			yield return null;
		}

		if (goFriendRequestedList.transform.childCount == 0)
		{
			txtNoRequest.gameObject.SetActive(true);
		}
		else
		{
			txtNoRequest.gameObject.SetActive(false);
		}

		bListing = false;
	}
}
