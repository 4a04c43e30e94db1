using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The owner's turn timer for arranging the hand: a ring that empties over the given time, the
/// seconds left, and a check mark once the hand is sent.
/// </summary>
public class BQCircleTimeWatch : MonoBehaviour
{
	public	Image		gauge;
	public	Text		timeTxt;
	public	GameObject	checkMark;

	/// <summary>
	/// Shows the watch and runs it from dur to 0. With bAlarm the 3-second alarm sounds 3 seconds
	/// before the end, as on the betting gauge.
	/// </summary>
	public void Active( float dur, bool bAlarm )
	{
		gameObject.SetActive( true );
		StopAllCoroutines();
		checkMark.SetActive( false );
		gauge.fillAmount = 1f;
		timeTxt.text = Mathf.CeilToInt( dur ).ToString();

		if( gameObject.activeInHierarchy )
			StartCoroutine( WatchCrtn( dur, bAlarm ) );
	}

	IEnumerator WatchCrtn( float dur, bool bAlarm )
	{
		float elapse = 0f;
		bool alarmed = !bAlarm || dur <= 3f;
		while( elapse < dur )
		{
			gauge.fillAmount = 1f - elapse / dur;
			timeTxt.text = Mathf.CeilToInt( dur - elapse ).ToString();
			if( !alarmed && dur - elapse <= 3f )
			{
				alarmed = true;
				BQSingleton<BQSoundManager>.Instance.PlaySfx( "alarm_3sec" );
			}
			elapse += Time.deltaTime;
			yield return null;
		}
		gauge.fillAmount = 0f;
		timeTxt.text = "0";
	}

	/// <summary>
	/// The check mark means the hand is sent; the ring stops where it is.
	/// </summary>
	public void SetCheck( bool bcheck )
	{
		checkMark.SetActive( bcheck );
		if( bcheck )
			StopAllCoroutines();
	}

	public void Hide()
	{
		StopAllCoroutines();
		checkMark.SetActive( false );
		gameObject.SetActive( false );
	}
}
