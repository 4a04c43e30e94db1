using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the owner's betting buttons (raise/bet, check/call, call, fold). Its label is what the
/// table reads back to tell bet from raise and check from call.
/// </summary>
public class BQBettingBtn : MonoBehaviour
{
	public	Button	btn;
	public	Text	label;
	public	Text	goldtxt;
	public	Image	dim;

	public void SetEnable( bool enable )
	{
		btn.interactable = enable;
		if( dim != null ) dim.gameObject.SetActive( !enable );
	}

	public void SetText( string str )
	{
		label.text = str;
	}

	public string GetText()
	{
		return label.text;
	}

	/// <summary>
	/// Shows an amount under the label; an empty string hides it.
	/// </summary>
	public void SetGoldStr( string str )
	{
		if( goldtxt == null ) return;

		goldtxt.enabled = ( str != string.Empty );
		goldtxt.text = str;
	}
}
