/*
 * Popup that shows a payment page in a native web view laid over its frame. SetInfo measures the
 * back dim and the popup frame in screen space and passes their edges and gaps as integer pixels.
 * ClearPop closes the web view together with the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThirdPartyPaymentPop : UIBasePop 
{
	public static UIThirdPartyPaymentPop active = null;
	
	public override void Awake ()
	{
		base.Awake ();
		
		active = this;
	}

	public void SetInfo(string strUrl)
	{
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("ClickPulsa");

		RectTransform rtDim = goBackDim.GetComponent<RectTransform> ();
		RectTransform rtFrame = goPopupFrame.GetComponent<RectTransform> ();

		Canvas myCanvas = gameObject.GetComponentInParent<Canvas> ();
		
		Rect rectDim = BQUtil.GetScreenRect(rtDim, myCanvas);
		Rect rectFrame = BQUtil.GetScreenRect(rtFrame, myCanvas);

		// Passes the dim's xMax and yMax, the frame's xMin and yMin, and the gaps between the
		// frame's and the dim's right and top edges. E.g. a dim ending at 1080, 1920 with a frame
		// spanning 100..980 by 200..1700 gives 1080, 1920, 100, 200, 100, 220.
		UIBaseScene.active.OpenWebView(strUrl, (int)rectDim.xMax, (int)rectDim.yMax, (int)rectFrame.xMin, (int)rectFrame.yMin,
									   (int)(rectDim.xMax - rectFrame.xMax), (int)(rectDim.yMax - rectFrame.yMax));
	}
	
	public override void ClearPop()
	{
		base.ClearPop ();

		UIBaseScene.active.CloseWebView();
	}
	
	public void OnCloseBtn()
	{
		ClearPop ();
	}
}
