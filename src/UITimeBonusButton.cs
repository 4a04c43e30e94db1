/*
 * Time-bonus button that polls time_bonus_resets_in once a second. With imgTime assigned, it shows
 * a countdown and a progress fill and swaps to btnTimesUp when time runs out. Without imgTime, the
 * label turns to "GET" and the button becomes clickable. OnTimesUpBtn stops polling and requests
 * the claim; ShowClaimResult animates the reward and restarts polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimeBonusButton : MonoBehaviour
{
	public Text txtTime;
	public Text txtRewardAmount;
	public Image imgTime;
	public Button btnTimesUp;

	public float fRewardMoveDistance;
	public string strButtonType;

	private Vector3 orgPosReward;
	
	void Start()
	{
		// Saved once, so each ShowClaimResult can reset the reward text to this position before
		// moving it up again.
		orgPosReward = txtRewardAmount.rectTransform.anchoredPosition3D;
	}
	
	void OnEnable()
	{
		StartRefreshInfo ();
	}
	
	void OnDisable()
	{
		CancelInvoke ("RefreshInfo");
	}

	public void StartRefreshInfo()
	{
		// Cancelling first keeps a single repeating RefreshInfo when this runs again from OnEnable
		// or ShowClaimResult.
		CancelInvoke ("RefreshInfo");
		InvokeRepeating ("RefreshInfo", 0, 1.0f);
	}
	
	private void RefreshInfo()
	{
		txtTime.text = BQUtil.GetTimeString(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in);

		if (imgTime != null)
		{
			// 시간 걸리는 것
			if (BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in >= 0)
			{
				txtTime.gameObject.SetActive(true);
				imgTime.gameObject.SetActive(true);
				btnTimesUp.gameObject.SetActive(false);
			}
			// Reward!!
			else 
			{
				txtTime.gameObject.SetActive(false);
				imgTime.gameObject.SetActive(false);
				btnTimesUp.gameObject.SetActive(true);
			}
			
			if (BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max > 0)
			{
				// The fill is elapsed time over the term, e.g. a term of 3600 with 900 left gives
				// 0.75. A term of zero or less gives 0 instead of dividing.
				imgTime.fillAmount = (float)(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max 
				                             - BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in)
					/ (float)(BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max);
			}
			else
			{
				imgTime.fillAmount = 0.0f;
			}
		}
		else
		{
			// Zero counts as ready here, while the imgTime branch shows the claim button only
			// below zero.
			if (BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in <= 0)
			{
				txtTime.text = "GET";
				btnTimesUp.interactable = true;
			}
			else
			{
				btnTimesUp.interactable = false;
			}
		}
	}
	
	public void OnTimesUpBtn()
	{
		CancelInvoke ("RefreshInfo");
		
		BQSingleton<BQDataManager>.Instance.strTimeBonusClaimBtn = strButtonType;
		
		UIBaseScene.active.SendToServer_ReqClaimTimeBonus ();
		
		// Only the "left" button type hides its button immediately.
		if (strButtonType == "left") 
		{
			btnTimesUp.gameObject.SetActive(false);
		}
	}

	public void ShowClaimResult(long nRewardAmount)
	{
		txtRewardAmount.rectTransform.anchoredPosition3D = orgPosReward;
		txtRewardAmount.text = BQUtil.ConvertGoldstring(nRewardAmount, true);
		// Cancelling running tweens on the label keeps an earlier float-up from overlapping the
		// new one.
		LeanTween.cancel (txtRewardAmount.gameObject);

		CanvasGroup cg = txtRewardAmount.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 1.0f;
		// The label rises by fRewardMoveDistance over 1 s, then fades out over another 1 s. The
		// reward text must carry a CanvasGroup.
		LeanTween.moveY(txtRewardAmount.rectTransform, txtRewardAmount.rectTransform.anchoredPosition3D.y + fRewardMoveDistance, 1.0f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=> { LeanTween.alphaCanvas(cg, 0.0f, 1.0f); });

		StartRefreshInfo ();
	}
}
