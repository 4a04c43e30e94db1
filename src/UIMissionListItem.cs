/*
 * Shows one mission row: its name, its description, the rewards with non-zero amounts, and one of
 * a progress bar, a claim button or a completed badge. The row's mission data is looked up by
 * quest id in the mission table. OnClaimBtn sends the reward request, and SetToComplete and
 * SetToNextMission fire animator triggers. OnNextMissionByAni then rebuilds the row from the
 * stored next mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionListItem : MonoBehaviour
{
    private string                      strMissionCategory;
    private MissionInfo                 missionInfo;
    /// <summary>
    /// Held until OnNextMissionByAni applies it, and cleared by SetInfo.
    /// </summary>
    private MissionInfo                 nextMissionInfo;
    public Text                         txtSubject;
    public Text                         txtComment;
    public GameObject                   goCompleted;

    public GameObject                   goReward;

    public GameObject                   goRewardTicket;
    public Text                         txtRewardTicket;

    public GameObject                   goRewardDiamond;
    public Text                         txtRewardDiamond;

    public GameObject                   goRewardChips;
    public Text                         txtRewardChips;

    public GameObject                   goRewardExp;
    public Text                         txtRewardExp;

    public GameObject                   goProgress;
    public Image                        imgProgress;
    public Text                         txtProgress;

    public Button                       btnClaim;

    public Animator                     anim;

    /// <summary>
    /// Rewarded missions show only the badge; completed but unrewarded ones show the claim button;
    /// all others show progress.
    /// </summary>
    public void SetInfo(string strCategory, MissionInfo mi)
    {
        missionInfo = mi;
        nextMissionInfo = null;
        strMissionCategory = strCategory;

        Xl_mission.Data missionData = BQSingleton<BQDataManager>.Instance.xlMission.GetData(mi.quest_id);
        if (missionData != null)
        {
            txtSubject.text = BQSingleton<BQLangManager>.Instance.GetMissionName(mi.quest_id);
            txtComment.text = BQSingleton<BQLangManager>.Instance.GetMissionDescription(mi.quest_id);

            if (mi.is_rewarded == true)
            {
                goCompleted.SetActive(true);
                goReward.SetActive(false);
            }
            else
            {
                goCompleted.SetActive(false);
                goReward.SetActive(true);

                // All four reward icons start hidden, so a refilled row keeps no icons from its
                // previous mission.
                goRewardTicket.SetActive(false);
                goRewardDiamond.SetActive(false);
                goRewardChips.SetActive(false);
                goRewardExp.SetActive(false);

                if (missionData.ticket > 0)
                {
                    goRewardTicket.SetActive(true);
                    txtRewardTicket.text = missionData.ticket.ToString();
                }

                if (missionData.dia > 0)
                {
                    goRewardDiamond.SetActive(true);
                    txtRewardDiamond.text = missionData.dia.ToString();
                }

                if (missionData.chip > 0)
                {
                    goRewardChips.SetActive(true);
                    txtRewardChips.text = BQUtil.ConvertGoldstring(missionData.chip, false);
                }

                if (missionData.exp > 0)
                {
                    goRewardExp.SetActive(true);
                    txtRewardExp.text = BQUtil.ConvertGoldstring(missionData.exp, false);
                }

                if (mi.is_completed == false)
                {
                    goProgress.SetActive(true);
                    btnClaim.gameObject.SetActive(false);

                    // Float division, so 3 of 10 fills 0.3 instead of truncating to 0.
                    imgProgress.fillAmount = (float)mi.achv_count / missionData.goal;
                    // Money goals go through ConvertGoldstring, and other categories show plain
                    // counts such as "3/10".
                    if (strCategory == "money")
                    {
                        txtProgress.text = BQUtil.ConvertGoldstring(mi.achv_count, true) + "/" + BQUtil.ConvertGoldstring(missionData.goal, true);
                    }
                    else
                    {
                        txtProgress.text = mi.achv_count.ToString() + "/" + missionData.goal.ToString();
                    }
                }
                else
                {
                    goProgress.SetActive(false);
                    btnClaim.gameObject.SetActive(true);
                    btnClaim.interactable = true;
                }
            }
        }
        else
        {
            // With no table row the texts show "??", and the badge, reward and button objects keep
            // their previous state.
            txtSubject.text = "??";
            txtComment.text = "??";
            txtRewardTicket.text = "??";
            txtRewardDiamond.text = "??";
            txtRewardChips.text = "??";
            imgProgress.fillAmount = 0;
            txtProgress.text = "??";
        }

        // Fades every UI child in from transparent over half a second, each time the row is
        // filled.
        BQUtil.SetAlphaAllUIChildren(this.gameObject, 0);
        BQUtil.CrossFadeAlphaAllUIChildren(this.gameObject, 1.0f, 0.5f, false);
    }

    // claim
    public void OnClaimBtn()
    {
        if (missionInfo != null)
        {
            // The request names the mission by quest_uuid, while UIMissionList matches rows by
            // quest_id.
            UIBaseScene.active.SendToServer_ReqMissionReward(strMissionCategory, missionInfo.quest_uuid);
            // Disabled after sending so the reward is not requested twice; SetInfo turns it back
            // on for the next mission.
            btnClaim.interactable = false;
        }
    }

    public MissionInfo GetMissionInfo()
    {
        return missionInfo;
    }

    /// <summary>
    /// Changes only the visuals; the flags in missionInfo stay as they were.
    /// </summary>
    public void SetToComplete()
    {
        goCompleted.SetActive(true);
        anim.SetTrigger("Completed");
    }

    public void SetToNextMission(MissionInfo nextMi)
    {
        nextMissionInfo = nextMi;
        anim.SetTrigger("Refresh");
    }

    /// <summary>
    /// Does nothing unless SetToNextMission stored a mission. SetInfo clears that field, so this
    /// acts once per update.
    /// </summary>
    public void OnNextMissionByAni()
    {
        if (nextMissionInfo != null)
        {
            SetInfo(strMissionCategory, nextMissionInfo);
        }
    }
}
