/*
 * Fills a container with one UIMissionListItem per mission in a category, adding one row per
 * frame. It passes completion and next-mission updates to the matching row. SetInfo records the
 * category and starts the build behind a progress indicator, and OnDisable clears the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionList : MonoBehaviour
{
    public GameObject goMissionList;
    public UIMissionListItem uiMissionListItem;
    private string strMissionCategory;
    private bool bListing;

    /// <summary>
    /// Deactivating the object stops a build in progress, so bListing is reset here; otherwise
    /// later builds would be skipped.
    /// </summary>
    private void OnDisable()
    {
        bListing = false;
        BQUtil.RemoveAllChildren(goMissionList);
    }

    public void SetInfo(string strCategory)
    {
        strMissionCategory = strCategory;
        StartCoroutine(_SetInfo());
    }
    /// <summary>
    /// The progress indicator is hidden as soon as the build starts, because the build coroutine is
    /// not waited on.
    /// </summary>
    private IEnumerator _SetInfo()
    {
        BQPlugin.ShowProgress(true, string.Empty);
        yield return null;

        StartCoroutine(UpdateMissionListbox());

        BQPlugin.ShowProgress(false, string.Empty);
    }

    private IEnumerator UpdateMissionListbox()
    {
        // A request that arrives while a build is running is dropped, not queued.
        if (bListing)
        {
            yield break;
        }
        bListing = true;

        List<MissionInfo> missionList = null;
        switch (strMissionCategory)
        {
            case "play":
                missionList = BQSingleton<BQDataManager>.Instance.missionPlayList;
                break;
            case "money":
                missionList = BQSingleton<BQDataManager>.Instance.missionMoneyList;
                break;
            case "social":
                missionList = BQSingleton<BQDataManager>.Instance.missionSocialList;
                break;
            case "other":
                missionList = BQSingleton<BQDataManager>.Instance.missionOthersList;
                break;
        }

        // Old rows are cleared before the new category's rows are added.
        BQUtil.RemoveAllChildren(goMissionList);

        int i = 0;
        while (i < missionList.Count)
        {
            // Creating one row per frame spreads out the work, and each row fades itself in
            // through its SetInfo.
            UIMissionListItem listItem = Instantiate(uiMissionListItem);
            listItem.transform.SetParent(goMissionList.transform, false);
            listItem.transform.localScale = Vector3.one;
            listItem.SetInfo(strMissionCategory, missionList[i]);
            yield return null;
            ++i;
        }
        bListing = false;
    }

    /// <summary>
    /// Only the first row with a matching quest id is changed. GetComponentsInChildren skips
    /// inactive rows.
    /// </summary>
    public void SetMissionItemToComplete(int nMissionId)
    {
        UIMissionListItem[] listItems = goMissionList.GetComponentsInChildren<UIMissionListItem>();
        if (listItems != null && listItems.Length > 0)
        {
            for (int i = 0; i < listItems.Length; ++i)
            {
                if (listItems[i].GetMissionInfo() != null && listItems[i].GetMissionInfo().quest_id == nMissionId)
                {
                    listItems[i].SetToComplete();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as above. The row keeps the next mission until its own OnNextMissionByAni
    /// applies it.
    /// </summary>
    public void SetMissionItemToNextMission(int nMissionId, MissionInfo nextMissionInfo)
    {
        UIMissionListItem[] listItems = goMissionList.GetComponentsInChildren<UIMissionListItem>();
        if (listItems != null && listItems.Length > 0)
        {
            for (int i = 0; i < listItems.Length; ++i)
            {
                if (listItems[i].GetMissionInfo() != null && listItems[i].GetMissionInfo().quest_id == nMissionId)
                {
                    listItems[i].SetToNextMission(nextMissionInfo);
                    break;
                }
            }
        }
    }
}
