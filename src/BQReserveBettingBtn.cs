/*
 * A reserve-bet toggle with a label and an optional gold-amount text. Disabling it turns the
 * toggle off, hides the amount and shows the dim overlay. GetBtnText joins the label and the
 * visible amount, which lets callers check what the button shows now.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
public class BQReserveBettingBtn : MonoBehaviour
{
	public		Toggle		toggle;
	public		Text		label;
	public		Image		dim;
	public		Text		goldtxt;

	public		void Awake()
	{
	}

	public bool isOn{ get{ return toggle.isOn ; } }

	public virtual void SetState(string str, bool enable)
	{
		label.text		= str;

		SetState(enable);
	}

	public virtual void SetState(bool enable)
	{
		toggle.interactable			= enable;
		
		if( !enable )
		{
			toggle.isOn				= false;
			SetGoldStr(string.Empty);
		}
		
		if( dim != null ) dim.gameObject.SetActive( !enable );
	}

	public	void		SetOn( bool on )
	{
		toggle.isOn		= on;
	}

	public string GetBtnText()
	{
		if( goldtxt != null && goldtxt.enabled )
		{
			return string.Format("{0} {1}",label.text,goldtxt.text);
		}
		return label.text;
	}

	public	void	SetGoldStr( string str )
	{
		if( goldtxt == null ) return;
		
		// Only the empty string hides the amount; any other value shows it.
		if( str == string.Empty )
		{
			goldtxt.enabled		= false;
		}
		else
		{
			goldtxt.enabled		= true;
			goldtxt.text		= str;
		}
	}
}
