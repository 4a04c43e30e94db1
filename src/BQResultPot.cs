using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One winner's share of a pot at the result: it settles into its place, then flies to the winner,
/// who takes the prize when it lands.
/// </summary>
public class BQResultPot : MonoBehaviour
{
	public	Text	goldTxt;
	public	float	settleDur	= 0.4f;
	public	float	flyDur		= 0.6f;

	long	gold;

	public void SetEnable( bool benable )
	{
		StopAllCoroutines();
		gameObject.SetActive( benable );
	}

	public void SetGold( long g )
	{
		gold = g;
		goldTxt.text = BQUtil.ConvertGoldstring( g, true );
	}

	public void LocalMoveTo( Vector3 to )
	{
		StartCoroutine( LocalMoveCrtn( to ) );
	}

	public void MoveTo( BQGamePlayer p, Vector3 to )
	{
		StartCoroutine( MoveCrtn( p, to ) );
	}

	IEnumerator LocalMoveCrtn( Vector3 to )
	{
		Vector3 from = transform.localPosition;
		float elapse = 0f;
		while( elapse < settleDur )
		{
			transform.localPosition = Vector3.Lerp( from, to, elapse / settleDur );
			elapse += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = to;
	}

	IEnumerator MoveCrtn( BQGamePlayer p, Vector3 to )
	{
		Vector3 from = transform.position;
		float elapse = 0f;
		while( elapse < flyDur )
		{
			transform.position = Vector3.Lerp( from, to, elapse / flyDur );
			elapse += Time.deltaTime;
			yield return null;
		}
		transform.position = to;

		p.TakePrize( gold );
		gameObject.SetActive( false );
	}
}
