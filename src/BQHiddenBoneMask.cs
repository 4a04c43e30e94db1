using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The cover over the hidden fourth tile. While it is active the tile counts as unopened; dragging
/// it far enough uncovers the tile and tells the seat's player.
/// </summary>
public class BQHiddenBoneMask : MonoBehaviour, IDragHandler, IEndDragHandler
{
	public	float	openDistance	= 60f;

	Vector3	coverPos;
	bool	bSaved;

	void Awake()
	{
		// Down only while a hidden tile waits: a cover that wakes up on its own hides itself.
		if( !bSaved )
		{
			coverPos = transform.localPosition;
			bSaved = true;
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Puts the cover back over the tile.
	/// </summary>
	public void Cover()
	{
		if( !bSaved )
		{
			coverPos = transform.localPosition;
			bSaved = true;
		}
		transform.localPosition = coverPos;
		gameObject.SetActive( true );
	}

	public void OnDrag( PointerEventData eventData )
	{
		transform.localPosition += (Vector3)eventData.delta;
	}

	public void OnEndDrag( PointerEventData eventData )
	{
		if( Vector3.Distance( transform.localPosition, coverPos ) < openDistance )
		{
			transform.localPosition = coverPos;
			return;
		}

		BQGamePlayer player = GetComponentInParent<BQGamePlayer>();
		transform.localPosition = coverPos;
		gameObject.SetActive( false );
		player.HiddenMaskOpened();
	}
}
