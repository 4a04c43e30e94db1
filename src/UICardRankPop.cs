/*
 * A ranking popup that registers itself as the static active instance; its scroll view stays
 * disabled while the popup frame is tweening, then re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UICardRankPop : UIBasePop
{
	public static UICardRankPop active;
	public ScrollRect scrollRect;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}

	void Update()
	{
		if (scrollRect != null)
		{
			if(LeanTween.isTweening(goPopupFrame))
			{
				scrollRect.enabled = false;
			}
			else
			{
				scrollRect.enabled = true;
			}
		}
	}
}
