using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// The dealer at the head of the table: items and tips fly to rectTrans and tipRect, and the
/// dealer answers in a speech balloon with a line of Xl_dealer_speech.
/// </summary>
public class BQGameDealer : MonoBehaviour
{
	public	RectTransform	rectTrans;
	public	RectTransform	tipRect;
	public	GameObject		speechBalloon;
	public	Text			speechTxt;
	public	float			speechDur	= 2.5f;

	Xl_dealer_speech	xlSpeech;

	void Awake()
	{
		xlSpeech = Resources.Load<Xl_dealer_speech>( "Xl_dealer_speech" );
		speechBalloon.SetActive( false );
	}

	/// <summary>
	/// Thanks for an item: a line of the item's type, or of type "item" when there is none.
	/// </summary>
	public void OnSpeech( string strType )
	{
		List<Xl_dealer_speech.Data> lines = GetLines( strType );
		if( lines.Count == 0 )
			lines = GetLines( "item" );

		Speak( lines, string.Empty );
	}

	/// <summary>
	/// Thanks for a tip; a line may hold the tipper's nickname as {0}.
	/// </summary>
	public void OnTip( string nick )
	{
		Speak( GetLines( "tip" ), nick );
	}

	List<Xl_dealer_speech.Data> GetLines( string strType )
	{
		List<Xl_dealer_speech.Data> lines = new List<Xl_dealer_speech.Data>();
		foreach( Xl_dealer_speech.Data d in xlSpeech.data )
		{
			if( d.speech_type == strType )
				lines.Add( d );
		}
		return lines;
	}

	void Speak( List<Xl_dealer_speech.Data> lines, string nick )
	{
		if( lines.Count == 0 )
			return;

		string line = LanguageManager.Instance.GetTextValue( lines[ Random.Range( 0, lines.Count ) ].speech_key );
		speechTxt.text = string.Format( line, nick );
		speechBalloon.SetActive( true );

		StopAllCoroutines();
		if( gameObject.activeInHierarchy )
			StartCoroutine( HideSpeechCrtn() );
	}

	IEnumerator HideSpeechCrtn()
	{
		yield return new WaitForSeconds( speechDur );
		speechTxt.text = string.Empty;
		speechBalloon.SetActive( false );
	}
}
