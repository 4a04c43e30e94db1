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
		yield return Slide( to, settleDur, false );
	}

	IEnumerator MoveCrtn( BQGamePlayer p, Vector3 to )
	{
		yield return Slide( to, flyDur, true );

		p.TakePrize( gold );
		gameObject.SetActive( false );
	}

	/// <summary>Moves in a straight line to the position (world or local) over dur seconds.</summary>
	IEnumerator Slide( Vector3 to, float dur, bool bWorld )
	{
		Vector3 from = bWorld ? transform.position : transform.localPosition;
		float elapse = 0f;
		while( elapse < dur )
		{
			Vector3 pos = Vector3.Lerp( from, to, elapse / dur );
			if( bWorld ) transform.position = pos; else transform.localPosition = pos;
			elapse += Time.deltaTime;
			yield return null;
		}
		if( bWorld ) transform.position = to; else transform.localPosition = to;
	}
}
