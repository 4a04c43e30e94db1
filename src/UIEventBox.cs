/*
 * Slide-out lobby menu of event entries. Daily bonus and wheel of bonus open only when
 * IsJudgementday is set or the user is on Facebook; otherwise the Facebook alert opens. The event
 * news, daily bonus and wheel buttons then play the close animation.
 */
using UnityEngine;

public class UIEventBox : MonoBehaviour
{
	public Animator anim;

	public GameObject goTimeBonusBtn;

	/// <summary>
	/// Shows the time bonus button only to Facebook users, checked once at Start.
	/// </summary>
	private void Start()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			this.goTimeBonusBtn.SetActive(true);
		}
		else
		{
			this.goTimeBonusBtn.SetActive(false);
		}
	}

	public void OnEventNewsBtn()
	{
		UIMainLobbyView.active.ActiveEventNewsPop(false);
		this.CloseEventBox();
	}

	public void OnDailyBonusBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			UIDailyBonusPop.active.ActivePop();
			UIDailyBonusPop.active.SetInfo(false);
		}
		else
		{
			UIFacebookAlertPop.active.ActivePop();
		}
		this.CloseEventBox();
	}

	public void OnWheelOfBonusBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			UIBaseScene.active.SendToServer_ReqWheelInfo();
		}
		else
		{
			UIFacebookAlertPop.active.ActivePop();
		}
		this.CloseEventBox();
	}

	public void OnTimeBonusBtn()
	{
	}

	public void CloseEventBox()
	{
		this.anim.SetTrigger("close");
	}

	public void OnCloseBtn()
	{
		CloseEventBox();
	}

	/// <summary>
	/// Deactivates the box; the close trigger only starts the animation.
	/// </summary>
	public void OnCloseAniFinished()
	{
		base.gameObject.SetActive(false);
	}
}
