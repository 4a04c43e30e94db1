using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The owner's raise panel: a slider that steps by the room blind from the least raise to the most
/// the owner may raise, and step buttons (half the pot, the pot, the most) that raise at once. A
/// raise is the amount put in on top of the call.
/// </summary>
public class BQRaiseSlider : MonoBehaviour
{
	public	Slider	slider;
	public	Text	raiseTxt;
	/// <summary>Labels of the step buttons: half the pot, the pot, the most.</summary>
	public	Text[]	stepTxt		= new Text[3];

	/// <summary>The raise the slider is set to; 0 until the slider is moved.</summary>
	public	long	shouldRaiseGold;

	BQNetOwnerPlayer_Classic	owner;
	long	raiseMax;
	long	minRaise;
	long	maxRaise;
	long	stepGold;
	long[]	stepGolds	= new long[3];

	void Awake()
	{
		slider.wholeNumbers = true;
		slider.onValueChanged.AddListener( OnSliderChanged );
	}

	/// <summary>
	/// The most the server lets the owner raise this turn.
	/// </summary>
	public void SetRaiseMax( long max )
	{
		raiseMax = max;
	}

	/// <summary>
	/// Opens the panel for a turn: chip is what the owner has, callGold what a call costs, potTotal
	/// the pot the step buttons measure against.
	/// </summary>
	public void SetSlider( BQNetOwnerPlayer_Classic o, long chip, long callGold, long potTotal )
	{
		owner = o;
		stepGold = ( BQGameMode.active.roomBlindGold > 0 ) ? BQGameMode.active.roomBlindGold : 1;

		// The least raise is what an untouched slider sends: the call, or the blind when there is
		// nothing to call.
		minRaise = ( callGold > 0 ) ? callGold : stepGold;
		maxRaise = chip - callGold;
		if( raiseMax > 0 && raiseMax < maxRaise )
			maxRaise = raiseMax;
		if( minRaise > maxRaise )
			minRaise = maxRaise;

		slider.minValue = 0;
		slider.maxValue = ( maxRaise - minRaise + stepGold - 1 ) / stepGold;
		slider.value = 0;
		shouldRaiseGold = 0;
		raiseTxt.text = BQUtil.ConvertGoldstring( minRaise, true );

		stepGolds[0] = potTotal / 2;
		stepGolds[1] = potTotal;
		stepGolds[2] = maxRaise;
		for( int i = 0; i < stepGolds.Length; i++ )
		{
			stepGolds[i] = ( stepGolds[i] < minRaise ) ? minRaise : ( stepGolds[i] > maxRaise ? maxRaise : stepGolds[i] );
			stepTxt[i].text = BQUtil.ConvertGoldstring( stepGolds[i], true );
		}
	}

	void OnSliderChanged( float v )
	{
		shouldRaiseGold = minRaise + (long)v * stepGold;
		if( shouldRaiseGold > maxRaise )
			shouldRaiseGold = maxRaise;

		raiseTxt.text = BQUtil.ConvertGoldstring( shouldRaiseGold, true );
	}

	/// <summary>
	/// A step button: 0 half the pot, 1 the pot, 2 the most.
	/// </summary>
	public void OnStepBtn( int idx )
	{
		owner.BettingStepBtnClicked( stepGolds[ idx ] );
	}
}
