using System;
using UnityEngine;
using UnityEngine.UI;

public class UIEventNewsPop : UIBasePop
{
	public static UIEventNewsPop active;

	public Toggle tglDontShowToday;

	private bool bAutoShow;

	public override void Awake()
	{
		base.Awake();
		UIEventNewsPop.active = this;
	}

	public void SetInfo(bool bAuto)
	{
		this.bAutoShow = bAuto;
		int @int = PlayerPrefs.GetInt("event_news_dont_show_today", 0);
		if (@int == 0)
		{
			this.tglDontShowToday.isOn = false;
		}
		else
		{
			this.tglDontShowToday.isOn = true;
		}
		// The web view is placed in screen pixels from the dim and frame rectangles so it sits
		// inside the popup frame.
		RectTransform component = this.goBackDim.GetComponent<RectTransform>();
		RectTransform component2 = this.goPopupFrame.GetComponent<RectTransform>();
		Rect screenRect = BQUtil.GetScreenRect(component, base.gameObject.GetComponentInParent<Canvas>());
		Rect screenRect2 = BQUtil.GetScreenRect(component2, base.gameObject.GetComponentInParent<Canvas>());
		UIBaseScene.active.OpenWebView(BQSingleton<BQNetManager>.Instance.strEventNewsUrl, (int)screenRect.xMax, (int)screenRect.yMax, (int)screenRect2.xMin, (int)screenRect2.yMin, (int)(screenRect.xMax - screenRect2.xMax), (int)(screenRect.yMax - screenRect2.yMax));
	}

	public void OnDontShowTodayValueChanged(bool bOn)
	{
		if (bOn)
		{
			PlayerPrefs.SetInt("event_news_dont_show_today", 1);
		}
		else
		{
			PlayerPrefs.SetInt("event_news_dont_show_today", 0);
		}
	}

	public override void ClearPop()
	{
		base.ClearPop();
		// Stores the close date as a short date string, so its format follows the device culture.
		PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());
		UIBaseScene.active.CloseWebView();
		// On automatic display, closing continues the chain to the Facebook invite check.
		if (this.bAutoShow)
		{
			UIMainLobbyView.active.CheckFBInvite();
		}
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
