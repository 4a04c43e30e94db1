// Stand-in for the LeanTween tweening plug-in: the tweens the game starts (moves, scales, Z
// rotations, canvas-group alpha, delayed calls) run over the engine's frames. A hidden runner on
// a GameObject kept across scenes advances them by Time.deltaTime, applies the eased value to the
// Transform or CanvasGroup and then calls the completion callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInQuad, easeInCubic, easeOutCubic, easeInSine, easeOutSine, easeInOutSine, easeOutBack, easeOutBounce, easeOutCirc, punch }

public class LTDescr
{
	internal GameObject target;
	internal Func<Vector3> get;
	internal Action<Vector3> set;
	internal Vector3 from, to;
	internal Transform toTransform;
	internal float time, delay, elapsed;
	internal bool hasFrom, started, destroyOnComplete;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal AnimationCurve curve;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; curve = easeType == LeanTweenType.punch ? LeanTween.punch : null; return this; }
	public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setFrom(float from) { this.from = new Vector3(from, from, from); hasFrom = true; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }

	/// <summary>Advances by dt and applies the value; true once the tween is over.</summary>
	internal bool Step(float dt)
	{
		elapsed += dt;
		if (elapsed < delay) return false;
		if (!started) { started = true; if (!hasFrom && get != null) from = get(); }
		float t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		if (set != null) set(from + ((toTransform != null ? toTransform.position : to) - from) * (curve != null ? curve.Evaluate(t) : Ease(ease, t)));
		return t >= 1f;
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return -t * (t - 2f);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case LeanTweenType.easeOutBack: { const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f; }
			case LeanTweenType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}

public static class LeanTween
{
	/// <summary>The punch shape: out to the target and back to the start, with damped wobbles.</summary>
	internal static readonly AnimationCurve punch = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.112586f, 0.9976035f), new Keyframe(0.3120486f, -0.1720615f),
		new Keyframe(0.4316337f, 0.07030682f), new Keyframe(0.5524869f, -0.03141804f), new Keyframe(0.6549395f, 0.003909959f),
		new Keyframe(0.770987f, -0.009817753f), new Keyframe(0.8838775f, 0.001939224f), new Keyframe(1f, 0f));
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	sealed class LeanTweenRunner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr d in tweens.ToArray())
			{
				if (!tweens.Contains(d)) continue;
				if (!ReferenceEquals(d.target, null) && d.target == null) { tweens.Remove(d); continue; }
				if (!d.Step(Time.deltaTime)) continue;
				tweens.Remove(d);
				// In this stub, an exception thrown by onComplete is logged and the loop goes on
				// with the other tweens; LeanTween itself does not catch it.
				try { d.onComplete?.Invoke(); }
				catch (Exception ex) { Debug.LogException(ex); }
				if (d.destroyOnComplete && d.target != null) UnityEngine.Object.Destroy(d.target);
			}
		}
	}

	static LTDescr Add(GameObject target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
	{
		if (runner == null)
		{
			tweens.Clear();
			var go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		var d = new LTDescr { target = target, get = get, set = set, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, () => t.position, v => t.position = v, to, time);
	}
	public static LTDescr move(GameObject gameObject, Transform to, float time)
	{
		LTDescr d = move(gameObject, to.position, time);
		d.toTransform = to;
		return d;
	}
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Add(rectTrans.gameObject, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v, to, time); }
	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		return Add(rectTrans.gameObject, () => new Vector3(rectTrans.anchoredPosition3D.y, 0f, 0f), v => { Vector3 p = rectTrans.anchoredPosition3D; p.y = v.x; rectTrans.anchoredPosition3D = p; }, new Vector3(to, 0f, 0f), time);
	}
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, () => t.localPosition, v => t.localPosition = v, to, time);
	}
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, () => new Vector3(t.localPosition.y, 0f, 0f), v => { Vector3 p = t.localPosition; p.y = v.x; t.localPosition = p; }, new Vector3(to, 0f, 0f), time);
	}
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, () => new Vector3(t.localEulerAngles.z, 0f, 0f), v => { Vector3 e = t.localEulerAngles; e.z = v.x; t.localEulerAngles = e; }, new Vector3(to, 0f, 0f), time);
	}
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, () => t.localScale, v => t.localScale = v, to, time);
	}
	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }
	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		return Add(canvasGroup.gameObject, () => new Vector3(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x, new Vector3(to, 0f, 0f), time);
	}
	public static LTDescr delayedCall(float delayTime, Action callback) { return Add(null, null, null, Vector3.zero, delayTime).setOnComplete(callback); }

	public static void cancel(GameObject gameObject) { tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject)); }
	public static bool isTweening(GameObject gameObject) { return tweens.Any(d => ReferenceEquals(d.target, gameObject)); }
}
