using UnityEngine;

/// <summary>
/// Tween curves and times of the popups and the slot machine.
/// </summary>
public class BQAniCurveSet : ScriptableObject {
	public AnimationCurve acScalePopup;
	public AnimationCurve acSlidingUpPopup;
	public AnimationCurve acSlidingDownPopup;
	public AnimationCurve acSlotSpin;

	public float fScaleTime = 0.2f;
	public float fSlidingTime = 0.3f;
}
