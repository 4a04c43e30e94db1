/*
 * Every frame, and in edit mode too, places this RectTransform at a chosen edge, corner or the
 * center of a target. It does this by offsetting the target's local position by half its width and
 * half its height.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class UIAnchor : MonoBehaviour
{
	public enum Pivot
	{
		Top,
		Bottom,
		Left,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center,
	}

	[SerializeField]
	private RectTransform _target;
	private RectTransform _rectTransform;
	[SerializeField]
	private Pivot _side = Pivot.Center;

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (_target == null) {
			return;
		}

		if (_rectTransform == null) {
			_rectTransform = GetComponent<RectTransform>();
		}

		// Example: a 200x100 target at local position (10,0) with TopRight gives (110,50); Center
		// keeps (10,0).
		float halfWidth = _target.rect.width * 0.5f;
		float halfHeight = _target.rect.height * 0.5f;

		Vector2 position = _target.localPosition;

		if (_side == Pivot.Top || _side == Pivot.TopLeft || _side == Pivot.TopRight) {
			position.y += halfHeight;
		}
		if (_side == Pivot.Bottom || _side == Pivot.BottomLeft || _side == Pivot.BottomRight) {
			position.y -= halfHeight;
		}
		if (_side == Pivot.Left || _side == Pivot.TopLeft || _side == Pivot.BottomLeft) {
			position.x -= halfWidth;
		}
		if (_side == Pivot.Right || _side == Pivot.TopRight || _side == Pivot.BottomRight) {
			position.x += halfWidth;
		}

		_rectTransform.localPosition = position;
	}
}
