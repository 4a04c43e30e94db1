/*
 * Moves this RectTransform by pointer drag deltas and clamps it inside an optional limits rect.
 * After every move it sends each configured message to its target GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIDragHandle : MonoBehaviour, IDragHandler, IEndDragHandler {

	[SerializeField]
	private RectTransform _limits;
	[SerializeField]
	private UIEventCallback[] _dragEvents;

	private RectTransform _rectTransform;

	public void OnDrag(PointerEventData eventData)
	{
		Move( eventData.delta );
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// The end of the drag applies its final delta as well.
		Move( eventData.delta );
	}

	private void Move(Vector2 delta)
	{
		if (_rectTransform == null) {
			_rectTransform = GetComponent<RectTransform>();
		}

		Vector2 position = _rectTransform.localPosition;
		base.transform.localPosition = CheckLimits(position + delta);

		// Entries with no target or an empty message are skipped, and the receivers need not
		// implement the method.
		for (int n = 0, count = _dragEvents.Length; n < count; ++n) {
			UIEventCallback behaviour = _dragEvents[n];
			
			if (behaviour.target != null && !string.IsNullOrEmpty(behaviour.message)) {
				behaviour.target.SendMessage(behaviour.message, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	private Vector2 CheckLimits(Vector2 position)
	{
		if (_limits == null) {
			return position;
		}

		// Each offset is half the spare room: a limits rect 400 wide at x 0 and a handle 100 wide
		// clamp x to the range -150 to 150.
		float offsetX = (_limits.rect.width - _rectTransform.rect.width) * 0.5f;
		float offsetY = (_limits.rect.height - _rectTransform.rect.height) * 0.5f;
		
		position.x = Mathf.Clamp(position.x, _limits.localPosition.x - offsetX, _limits.localPosition.x + offsetX);
		position.y = Mathf.Clamp(position.y, _limits.localPosition.y - offsetY, _limits.localPosition.y + offsetY);

		return position;
	}

	public RectTransform limitRect
	{
		get
		{
			return _limits;
		}
	}

}
