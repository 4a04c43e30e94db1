using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The badge of a made special hand over a seat's tiles. NONE (or NINEX) hides it.
/// </summary>
public class BQMadeEffect : MonoBehaviour
{
	public	Image	rankImg;
	public	float	popDur		= 0.3f;
	public	float	popScale	= 1.5f;

	public void Active( eChance chance )
	{
		string rankname = GetRankSpriteName( chance );
		if( rankname == null )
		{
			gameObject.SetActive( false );
			return;
		}

		rankImg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetCardRankSprite( rankname );
		gameObject.SetActive( true );

		StopAllCoroutines();
		if( gameObject.activeInHierarchy )
			StartCoroutine( PopCrtn() );
	}

	/// <summary>
	/// The card_rank sprite of each special hand, as UIPlayRecordPan names them.
	/// </summary>
	string GetRankSpriteName( eChance chance )
	{
		switch( chance )
		{
		case eChance.SIXDEVIL:		return "ranksixdevil";
		case eChance.TWINS:			return "ranktwins";
		case eChance.LOW_CARDS:		return "ranksmall";
		case eChance.HIGH_CARDS:	return "rankbig";
		case eChance.DOUBLE:		return "rankdouble";
		}
		return null;
	}

	/// <summary>
	/// Drops the badge from popScale to its size over popDur seconds.
	/// </summary>
	IEnumerator PopCrtn()
	{
		float elapse = 0f;
		while( elapse < popDur )
		{
			transform.localScale = Vector3.one * Mathf.Lerp( popScale, 1f, elapse / popDur );
			elapse += Time.deltaTime;
			yield return null;
		}
		transform.localScale = Vector3.one;
	}
}
