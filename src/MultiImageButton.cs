/*
 * Button variant whose color-tint transition fades every Image under the target graphic, not just
 * the single target graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiImageButton : Button
{
	private Graphic[] m_graphics;

	protected Graphic[] Graphics
	{
		get
		{
			if (m_graphics == null)
			{
				// Collected once and cached, so Images added later are not tinted; it includes the
				// target's own Image, if it has one.
				m_graphics = targetGraphic.transform.GetComponentsInChildren<Image>();
			}
			return m_graphics;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		Color color;
		switch (state)
		{
		case SelectionState.Normal:
			color = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			color = colors.highlightedColor;
			break;
		case SelectionState.Pressed:
			color = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			color = colors.disabledColor;
			break;
		default:
			// Any state not listed falls back to black.
			color = Color.black;
			break;
		}
		if (gameObject.activeInHierarchy)
		{
			switch (transition)
			{
			case Transition.ColorTint:
				ColorTween(color * colors.colorMultiplier, instant);
				break;
			default:
				// While the object is active, any transition mode other than ColorTint throws.
				throw new System.NotSupportedException();
			}
		}
	}

	private void ColorTween(Color targetColor, bool instant)
	{
		if (targetGraphic == null)
			return;

		foreach (Graphic g in Graphics)
		{
			// An instant transition uses a zero duration; otherwise the color block's fadeDuration
			// is used.
			g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
	}
}
