/*
 * Gives a popup its open and close motion: sliding the frame by one canvas height, or scaling it
 * up, with a sound and the background dim toggled. Awake caches the frame's RectTransform and the
 * height of the parent Canvas, and every slide target is measured from that cached height. Move
 * and Scale both raise isTweening and clear it in the LeanTween completion callback, so callers
 * can tell when an animation is still running. On close, popupCloseType decides whether the object
 * is deactivated or destroyed. ActivePop and ClearPop hand the popup to the scene's active
 * instance, which tracks open popups.
 */
using UnityEngine;

public class UIBasePop : MonoBehaviour {

	private RectTransform rectTrans;
	/// <summary>
	/// Stays 0 when no parent Canvas is found, which makes every slide a zero-distance move.
	/// </summary>
	private float fCanvasHeight;
	
	[HideInInspector]
	public POPUP_EFFECT_TYPE   popupEffectType;
	[HideInInspector]
	public POPUP_CLOSE_TYPE    popupCloseType;
	
    public GameObject goBackDim; // popup 배경 dim
    public GameObject goPopupFrame; // 팝업 프레임 (배경과 타이틀,닫기버튼 제외한 부분들)

    [HideInInspector]
    public bool isTweening;
    public bool bUserTweenAni = true;

    public virtual void Awake()
    {
        rectTrans = goPopupFrame.GetComponent<RectTransform>();

        // Awake must run before any Move call, because the slide methods read rectTrans and
        // fCanvasHeight.
        Canvas canvas = gameObject.GetComponentInParent<Canvas>();
        if (canvas != null)
            fCanvasHeight = canvas.transform.GetComponent<RectTransform>().rect.height;
    }

    public virtual void ActivePop()
    {
        UIBaseScene.active.ActivePopup(this);
    }

    public virtual void ClearPop()
    {
        UIBaseScene.active.ClearPopup(this);
    }

    public void MoveCenterToTop()
    {
        Move(new Vector3(0.0f, 0.0f, rectTrans.anchoredPosition3D.z),
                new Vector3(0.0f, fCanvasHeight * 1.0f, rectTrans.anchoredPosition3D.z),
                BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlidingUpPopup,
                true);
    }

    public void MoveCenterToBottom()
    {
        // The dim stays visible while the frame slides out only for UIMinigameWheelPop.
        if (GetType() != typeof(UIMinigameWheelPop))
        {
            goBackDim.SetActive(false);
        }

        // The frame stops 20 units short of a full canvas height below centre. For example, a
        // 1280-high canvas gives a target y of -1260.
        Move(new Vector3(0.0f, 0.0f, rectTrans.anchoredPosition3D.z),
                new Vector3(0.0f, (fCanvasHeight - 20.0f) * -1.0f, rectTrans.anchoredPosition3D.z),
                BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlidingDownPopup,
                true);
    }

    public void MoveBottomToCenter()
    {
        goBackDim.SetActive(true);
        Move(new Vector3(0.0f, fCanvasHeight * -1.0f, rectTrans.anchoredPosition3D.z),
                new Vector3(0.0f, 0.0f, rectTrans.anchoredPosition3D.z),
                BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlidingUpPopup,
                false);
    }

    public void MoveTopToCenter()
    {
        Move(new Vector3(0.0f, fCanvasHeight * 1.0f, rectTrans.anchoredPosition3D.z),
                new Vector3(0.0f, 0.0f, rectTrans.anchoredPosition3D.z),
                BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlidingDownPopup,
                false);
    }

    public void ScaleUp()
    {
		// Only animates a popup that is inactive, so calling it on one already showing does
		// nothing.
		if(!gameObject.activeInHierarchy)
        	Scale(new Vector3(0.5f, 0.5f, 0.5f), Vector3.one, false);
    }

    public void ScaleDown()
    {
        // Closes at once with no tween or sound, using the same hide-or-destroy rule as the end of
        // Scale.
        if (popupCloseType == POPUP_CLOSE_TYPE.PCT_NODESTROY)
            gameObject.SetActive(false);
        else if (popupCloseType == POPUP_CLOSE_TYPE.PCT_DESTROY)
            Destroy(gameObject);
    }

    void Move(Vector3 from, Vector3 to, AnimationCurve curve, bool bHideAfterTween)
    {
        isTweening = true;
        // The object is activated and snapped to the start position first, so the tween always
        // begins from a known place even if the popup was hidden.
        gameObject.SetActive(true);
        rectTrans.anchoredPosition3D = from;

        if (bHideAfterTween)
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_menu_close");
            LeanTween.move(rectTrans, to, BQSingleton<BQDataManager>.Instance.aniCurveSet.fSlidingTime)
                .setEase(curve)
                .setOnComplete(() =>
            {
                // Closing slides deactivate only after the tween finishes, so the frame stays
                // visible while it moves off screen.
                gameObject.SetActive(false);
                isTweening = false;
            });
        }
        else
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_menu_open");
            LeanTween.move(rectTrans, to, BQSingleton<BQDataManager>.Instance.aniCurveSet.fSlidingTime)
                .setEase(curve)
                .setOnComplete(() =>
            {
                isTweening = false;
            });
        }
    }

    void Scale(Vector3 from, Vector3 to, bool bHideAfterTween)
    {
        isTweening = true;
        gameObject.SetActive(true);
        if (goBackDim != null)
        {
            goBackDim.SetActive(true);
        }

        // When bUserTweenAni is false, the scale is set straight to the target, so the tween runs
        // without visible change but still plays the sound and clears isTweening.
        if (bUserTweenAni)
            rectTrans.localScale = from;
        else
            rectTrans.localScale = to;

        if (bHideAfterTween)
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_popup_close");
            LeanTween.scale(rectTrans, to, BQSingleton<BQDataManager>.Instance.aniCurveSet.fScaleTime)
                .setEase(BQSingleton<BQDataManager>.Instance.aniCurveSet.acScalePopup)
                .setOnComplete(() =>
            {
                isTweening = false;
                if (popupCloseType == POPUP_CLOSE_TYPE.PCT_NODESTROY)
                    gameObject.SetActive(false);
                else if (popupCloseType == POPUP_CLOSE_TYPE.PCT_DESTROY)
                    Destroy(gameObject);
            });
        }
        else
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_popup_open");
            LeanTween.scale(rectTrans, to, BQSingleton<BQDataManager>.Instance.aniCurveSet.fScaleTime)
                .setEase(BQSingleton<BQDataManager>.Instance.aniCurveSet.acScalePopup)
                .setOnComplete(() =>
            {
                isTweening = false;
            });
        }
    }
}
