/*
 * Shows the event news page in a native web view laid over the popup frame. SetInfo restores the
 * don't-show-today toggle from PlayerPrefs and opens the view; the toggle writes 1 or 0 back.
 * Closing stores today's date and closes the web view. When the popup was opened automatically, it
 * then continues to the lobby's Facebook invite check.
 */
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
		int nDontShowToday = PlayerPrefs.GetInt("event_news_dont_show_today", 0);
		if (nDontShowToday == 0)
		{
			this.tglDontShowToday.isOn = false;
		}
		else
		{
			this.tglDontShowToday.isOn = true;
		}
		// The screen rectangles of the dim and the frame give the view's position and its right
		// and top gaps from the dim's edges.
		RectTransform rtDim = this.goBackDim.GetComponent<RectTransform>();
		RectTransform rtFrame = this.goPopupFrame.GetComponent<RectTransform>();
		Rect rectDim = BQUtil.GetScreenRect(rtDim, base.gameObject.GetComponentInParent<Canvas>());
		Rect rectFrame = BQUtil.GetScreenRect(rtFrame, base.gameObject.GetComponentInParent<Canvas>());
		UIBaseScene.active.OpenWebView(BQSingleton<BQNetManager>.Instance.strEventNewsUrl, (int)rectDim.xMax, (int)rectDim.yMax, (int)rectFrame.xMin, (int)rectFrame.yMin, (int)(rectDim.xMax - rectFrame.xMax), (int)(rectDim.yMax - rectFrame.yMax));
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
		PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());
		UIBaseScene.active.CloseWebView();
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
