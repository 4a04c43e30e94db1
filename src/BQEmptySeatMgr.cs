using UnityEngine;

/// <summary>
/// What an empty seat offers: a sit-down button while the viewer watches, an invite button once
/// the viewer has a seat.
/// </summary>
public class BQEmptySeatMgr : MonoBehaviour
{
	public	GameObject	sitdownBtn;
	public	GameObject	inviteBtn;

	public void ChangeState( bool bOwnerSeated )
	{
		sitdownBtn.SetActive( !bOwnerSeated );
		inviteBtn.SetActive( bOwnerSeated );
	}
}
