/*
 * Copies the target's world position and size delta onto this RectTransform every frame, in edit
 * mode too.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class KeepTargetPositionAndSize : MonoBehaviour
{
	[SerializeField]
	private RectTransform _target;
	private RectTransform _rectTransform;

	private void Update()
	{
		if (_target == null) {
			return;
		}

		if (_rectTransform == null) {
			_rectTransform = GetComponent<RectTransform>();
		}

		_rectTransform.position = _target.position;
		_rectTransform.sizeDelta = _target.sizeDelta;
	}
}
