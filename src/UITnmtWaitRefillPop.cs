/*
 * Counts down from 5 once a second with a localized timer text, then hides itself. Show displays
 * 5, 4, 3, 2, 1 and 0 on successive ticks, and the seventh tick, about 6 seconds in, calls Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtWaitRefillPop : MonoBehaviour
{
	public static UITnmtWaitRefillPop active;
	
	public Text txtRemainTime;
	
	float fRemainTime;
	
	void Awake()
	{
		active = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		fRemainTime = 5.0f;
		// A zero delay makes the first tick show 5 at once. Hide cancels this repeat so a later
		// Show starts fresh.
		InvokeRepeating("CheckRemainTime", 0.0f, 1.0f);
	}
	
	void CheckRemainTime()
	{
		if(fRemainTime >= 0.0f)
		{
			txtRemainTime.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentGame.Bankrupt.Timer"), (int)fRemainTime);
			fRemainTime--;
		}
		else
		{
			Hide();
		}
	}
	
	void Hide()
	{
		CancelInvoke("CheckRemainTime");
		gameObject.SetActive(false);
	}
}
