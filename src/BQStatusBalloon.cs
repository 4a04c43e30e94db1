/*
 * Shows a player's status balloon, either a colored background with a localized label for a
 * betting action or a wait/done marker for a submission, and can fade it out afterwards. Its
 * layout can be copied into and restored from a sPlayerObjectsPosInfo, so one balloon can take
 * another seat's placement. Awake adds the CanvasGroup that Active and the fade use for alpha, so
 * those only affect opacity once Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class BQStatusBalloon : MonoBehaviour {

	public Image balloon;

	public Text	statustxt;

	/// <summary>
	/// Created in Awake rather than set in the Inspector, and every alpha change goes through it.
	/// </summary>
	CanvasGroup	cg;

	public RectTransform	rt;

	public RectTransform textrt;

	public void  SaveObjectTransformInfo(  ref sPlayerObjectsPosInfo save )
	{
		save.status_pivot = rt.pivot;
		save.status_ancpos = rt.anchoredPosition3D;
		save.status_ancmin = rt.anchorMin;
		save.status_ancmax = rt.anchorMax;
		save.status_lr = rt.localRotation;
		save.status_sizedelta = rt.sizeDelta;
		// Reads the sprite from this object's own Image, so the balloon object must carry one.
		save.statusbg = this.gameObject.GetComponent<Image>().sprite;
		save.statustxt_ancpos = this.textrt.anchoredPosition;
		save.statustxt_ancmin = this.textrt.anchorMin;
		save.statustxt_ancmax = this.textrt.anchorMax;
		save.statustxt_lr = this.textrt.localRotation;
	}

	/// <summary>
	/// Applies the same fields that SaveObjectTransformInfo fills, so a struct filled from one
	/// balloon reproduces its layout on another.
	/// </summary>
	public void	SeatChange( sPlayerObjectsPosInfo save )
	{
		rt.pivot = save.status_pivot;
		rt.anchoredPosition3D = save.status_ancpos;
		rt.anchorMin = save.status_ancmin;
		rt.anchorMax = save.status_ancmax;
		rt.localRotation = save.status_lr;
		rt.sizeDelta = save.status_sizedelta;
		this.gameObject.GetComponent<Image>().sprite = save.statusbg;
		this.textrt.anchoredPosition = save.statustxt_ancpos;
		this.textrt.anchorMin = save.statustxt_ancmin;
		this.textrt.anchorMax = save.statustxt_ancmax;
		this.textrt.localRotation = save.statustxt_lr;
	}

	void Awake ()
	{
		// rt and textrt are overwritten here, replacing any Inspector values.
		cg = this.gameObject.AddComponent< CanvasGroup >();
		rt = this.gameObject.GetComponent< RectTransform >();
		textrt = this.statustxt.gameObject.GetComponent< RectTransform >();
	}

	void Start ()
	{
	
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	public void	Active( bool bact )
	{
		// A finished fade leaves alpha near zero, so showing the balloon again resets it to
		// opaque.
		if ( bact && cg != null )
			cg.alpha = 1.0f;
		
		this.gameObject.SetActive( bact );
		// Cancels a pending fade, so a status update during the fade delay keeps the balloon
		// visible.
		StopAllCoroutines();
	}

	public void	UpdateBettingStatus( string type )
	{
		Active( true );

		string balloontxt = string.Empty;
		
		if ( type == "FOLD" )
		{
			balloon.color = BQGlobal.instatur_fold;
			balloontxt = LanguageManager.Instance.GetTextValue( "Game.Fold" );
		}
		else if ( type == "RAISE" )
		{
			balloon.color = BQGlobal.instatur_bet;
			balloontxt = LanguageManager.Instance.GetTextValue( "Game.Raise" );
		}
		else if (  type == "BET" )
		{
			balloon.color = BQGlobal.instatur_bet;
			balloontxt = LanguageManager.Instance.GetTextValue( "Game.Bet" );
		}
		else if ( type == "CHECK" )
		{
			balloon.color = BQGlobal.instatur_check;
			balloontxt =  LanguageManager.Instance.GetTextValue( "Game.Check" );
		}
		else if ( type == "ALLIN" )
		{
			balloon.color = BQGlobal.instatur_bet;
			balloontxt = LanguageManager.Instance.GetTextValue( "Game.Allin" );
		}
		else // call
		{
			balloon.color = BQGlobal.instatur_check;
			balloontxt = LanguageManager.Instance.GetTextValue( "Game.Call" );
		}

		statustxt.text = balloontxt;
	}

	public void	UpdateSubmitStatus( bool bdone )
	{
		Active( true );

		if ( cg != null )
			cg.alpha = 1.0f;

		balloon.color = bdone ? BQGlobal.instatur_done : BQGlobal.instatur_submitwait;
		// HaveDone compares against this exact "Done" text.
		statustxt.text = bdone ? "Done" : "···";			
	}

	public void Fadeout( bool bdelay = false )
	{
		// Coroutines cannot start on an inactive object, so a hidden balloon is left as it is.
		if ( this.gameObject.activeInHierarchy == true )
			StartCoroutine( FadeoutCrtn( bdelay ? 2.0f : 0.0f ) );
	}

	IEnumerator	FadeoutCrtn( float delay )
	{
		if ( cg == null )
			yield break;
				
		float alpha = 1.0f;
		cg.alpha = alpha;
		yield return new WaitForSeconds( delay );
		while ( alpha > 0.0f ) 
		{
			cg.alpha = alpha;
			// Alpha falls at 5 per second, so the fade lasts about 0.2 seconds, roughly 12 frames
			// at 60 fps, before the object is deactivated.
			alpha -= Time.deltaTime * 5.0f;
			yield return null;
		}
		this.gameObject.SetActive( false );

	}
	
	public bool	HaveDone()
	{
		return ( statustxt.text == "Done" );
	}
}
