using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One column of up to nine chips of one value; BQPotStacker shows one per leading digit of a pot.
/// </summary>
public class BQChipStack : MonoBehaviour
{
	public	Image[]	chips		= new Image[9];
	/// <summary>Each chip sits this share of the chip size above the one below it.</summary>
	public	float	chipRise	= 0.15f;
	public	float	stackDelay	= 0.03f;

	/// <summary>
	/// Stacks count chips of the picture chipImg, one every stackDelay seconds, or all at once with
	/// bImmed.
	/// </summary>
	public IEnumerator StackChipCrtn( Sprite chipImg, int count, float chipSize, bool bImmed )
	{
		Reset( false );

		for( int i = 0; i < count && i < chips.Length; i++ )
		{
			chips[i].sprite = chipImg;
			chips[i].rectTransform.sizeDelta = new Vector2( chipSize, chipSize );
			chips[i].rectTransform.localPosition = new Vector3( 0f, i * chipSize * chipRise, 0f );
			chips[i].gameObject.SetActive( true );

			if( !bImmed )
				yield return new WaitForSeconds( stackDelay );
		}
	}

	/// <summary>
	/// Slides the stack to a place in the pot over dur seconds, or puts it there with bImmed.
	/// </summary>
	public IEnumerator LocalMoveto( Vector3 to, float dur, bool bImmed )
	{
		if( !bImmed )
		{
			Vector3 from = transform.localPosition;
			float elapse = 0f;
			while( elapse < dur )
			{
				transform.localPosition = Vector3.Lerp( from, to, elapse / dur );
				elapse += Time.deltaTime;
				yield return null;
			}
		}
		transform.localPosition = to;
	}

	/// <summary>
	/// Hides every chip; bResetPos also puts the stack back at the pot's centre.
	/// </summary>
	public void Reset( bool bResetPos )
	{
		foreach( Image c in chips )
			c.gameObject.SetActive( false );

		if( bResetPos )
			transform.localPosition = Vector3.zero;
	}
}
