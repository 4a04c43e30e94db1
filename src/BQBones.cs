/*
 * Shows one domino bone on a UI canvas. SetBone picks face or back sprites from BQBoneDeck,
 * AttachTo snaps the bone into a slot, and the coroutines animate dealing, spreading, flipping and
 * fading. The int DealingCrtn sets the face, runs the flight overload, then may start
 * FlipCloseCard. The parent BQGamePlayer found in Awake gets TakeBoneFinish when an unflipped deal
 * lands or the int flip ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BQBones : MonoBehaviour {
	public Image upPips;
	public Image downPips;
	public Image boneBg;
	
	private RectTransform mRT;
	private CanvasGroup cg;
	private BQGamePlayer player;
	
	public void Awake() {
		if( upPips != null ) upPips.enabled = false;
		if( downPips != null ) downPips.enabled = false;
		
		mRT = GetComponent<RectTransform>();
	

		// Lets FadeoutCrtn dim bone and pips together; DealingCrtn puts alpha back to 1.
		cg = gameObject.AddComponent<CanvasGroup>();
		// Null when the parent has no BQGamePlayer, so completion callbacks are skipped.
		player = mRT.parent.GetComponent<BQGamePlayer>();
	}
	
	public void Start() {
	}
	

	public void SetBone( int up, int down ) {
		gameObject.SetActive( true );
		
		// Any negative value shows the back with both halves blank, as a flipped deal does with
		// (-1, -1).
		if( up < 0 || down < 0 ) {
			//close 
			boneBg.sprite = BQBoneDeck.closeBg;
			upPips.enabled =false;
			downPips.enabled =false;
			return;
		}
		// back to normal 
		boneBg.sprite = BQBoneDeck.baseBg;
			
		// A zero half stays empty; otherwise the sprite is looked up by the number as text, so
		// SetBone(3, 0) shows pips["3"] above and nothing below.
		if( up == 0 ) {
			upPips.enabled = false;
		}
		else {
			upPips.enabled = true;
			upPips.sprite = BQBoneDeck.pips[ up.ToString() ];
		}
		
		if( down == 0 ) {
			downPips.enabled = false;
		}
		else {
			downPips.enabled = true;
			downPips.sprite = BQBoneDeck.pips[ down.ToString() ];
		}
	}
	
	public void AttachTo( RectTransform p ) {
		if( mRT == null ) return;

		// SetParent keeps the world transform by default, so the local values are reset to centre
		// the bone in p at p's size.
		mRT.SetParent( p );
		mRT.localPosition = Vector3.zero;
		mRT.localRotation = Quaternion.identity;
		mRT.localScale = Vector3.one;	// 있어야함. rotation 이런건 다르게 제어됨.
		mRT.sizeDelta = p.sizeDelta;
	}

	public IEnumerator DealingCrtn( RectTransform from, RectTransform to, bool bSpeaded = false, bool bFlip = false, bool bOpen = false ) {		
		if( !bOpen )
		{
	        BQSingleton<BQSoundManager>.Instance.PlaySfx( "action_distribute_card" );
		}
		
		gameObject.SetActive( true );
		mRT.SetParent( to );
		cg.alpha = 1;
		mRT.position = from.position;
		mRT.sizeDelta = to.sizeDelta * 0.5f;
		
		float elapse = 0f;
		float speed = BQGlobal.DealFlySpeed;
		while( elapse < BQGlobal.DealFlyTime ) {
			// Each frame covers the fraction deltaTime*speed of the remaining gap, and speed grows
			// by 10 per second, so the approach speeds up; exact values are snapped after
			// DealFlyTime.
			mRT.position = Vector3.Lerp( mRT.position, to.position, Time.deltaTime * speed );
			mRT.sizeDelta = Vector3.Lerp( mRT.sizeDelta, to.sizeDelta, Time.deltaTime * speed );
			if( bSpeaded ) {
				mRT.localRotation = Quaternion.Lerp( mRT.localRotation, Quaternion.identity, Time.deltaTime * speed );
			}
			mRT.localScale = Vector3.one;
			elapse += Time.deltaTime;
			speed += Time.deltaTime * 10f;
			yield return null;
		}
		
		mRT.localPosition = Vector3.zero;
		mRT.localScale = Vector3.one;
		mRT.sizeDelta = to.sizeDelta;
		// A flipped deal reports from FlipCloseCard instead, so the player hears once.
		if( player != null && !bFlip ) {
			player.TakeBoneFinish( this );
		}
		yield return null;
	}
	
	public IEnumerator DealingCrtn( int up, int down, RectTransform from, RectTransform to, bool bSpeaded = false, bool bFlip = false, bool bOpen = false ) {
		if( !bOpen )
		{
        	BQSingleton<BQSoundManager>.Instance.PlaySfx( "action_distribute_card" );
		}
        
		if( bFlip ) {
			SetBone( -1, -1 );
		}
		else {
			SetBone( up, down );
		}
		
		// A coroutine cannot start on an inactive object, so the deal stops here.
		if( !gameObject.activeInHierarchy ) yield break;
		// The deal sound was handled above, so the inner overload is told not to play it again.
		yield return StartCoroutine( DealingCrtn( from, to, bSpeaded, bFlip, true ) );
		
		if( bFlip ) {
            if (!gameObject.activeInHierarchy)
                yield break;

            // Not awaited: this coroutine ends while the flip is still turning.
            StartCoroutine( FlipCloseCard( up, down ) );
		}
	}
	
	public IEnumerator SpreadCloseCard() {
		RectTransform parentRT = mRT.parent.GetComponent<RectTransform>();
		
		Quaternion startRot = parentRT.localRotation;
		// For a rotation about z alone, negating z gives the inverse, so the bone first cancels
		// its parent's tilt, then eases upright over 0.5 s.
		startRot.z = -startRot.z;
		mRT.localRotation = startRot;
		
		float elapse = 0f;
		
		while( elapse < 0.5f ) {
			mRT.localRotation = Quaternion.Lerp( mRT.localRotation, Quaternion.identity, Time.deltaTime * 16 );
			elapse += Time.deltaTime;
			yield return null;
		}
		yield break;
	}
	
	public IEnumerator FlipCloseCard( BQBoneDeck.Bone bone ) {
		Vector3 eu = Vector3.zero;
		float speed = 500f;
		
		while( true ) {
			eu.y += Time.deltaTime * speed;
			// At 500 degrees per second each quarter turn takes about 0.18 s; jumping from 90 to
			// -90 while edge-on hides the face swap.
			if( eu.y >= 90f ) {
				eu.y = -90f;
				mRT.localEulerAngles = eu;
				break;
			}
			mRT.localEulerAngles = eu;
			yield return null;
		}
		
		SetBone( bone.uppip, bone.downpip );
		
		while( true ) {
			eu.y += Time.deltaTime * speed;
			if( eu.y >= 0 ) {
				mRT.localEulerAngles = Vector3.zero;
				break;
			}
			mRT.localEulerAngles = eu;
			yield return null;
		}
		
		
		yield break;
	}
	
	

	public IEnumerator FlipCloseCard( int up, int down ) {
		Vector3 eu = Vector3.zero;
		float speed = 500f;
		
		while( true ) {
			eu.y += Time.deltaTime * speed;
			if( eu.y >= 90f ) {
				eu.y = -90f;
				mRT.localEulerAngles = eu;
				break;
			}
			mRT.localEulerAngles = eu;
			yield return null;
		}
		
		SetBone( up, down );
		
		while( true ) {
			eu.y += Time.deltaTime * speed;
			if( eu.y >= 0 ) {
				mRT.localEulerAngles = Vector3.zero;
				break;
			}
			mRT.localEulerAngles = eu;
			yield return null;
		}
		
		if(player != null) {
			player.TakeBoneFinish( this );	
		}
		
		
		yield break;
	}
	
	public IEnumerator FadeoutCrtn( float delay ) {
		yield return new WaitForSeconds( delay );
		float elapse = 0;
		float dur = 0.3f;
		while( elapse < dur )
		{
			// Alpha falls linearly over 0.3 s, then the object is switched off.
			cg.alpha = 1.0f - elapse / dur;
			elapse += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive( false );
	}
	
	public void Open() {
	}
	
	public void Close() {
	}
	
}
