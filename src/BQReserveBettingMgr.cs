/*
 * Drives the four reserve-bet toggles and holds the reservation the player has picked ahead of
 * their turn. Init and the betting-end call reset the toggles. UpdateReserveBettingBtns adds each
 * new raise to curRaiseGold and, from that amount and the player's chips, switches between check,
 * call and all-in layouts. The OnReserve handlers map the toggle states to _betReservation.
 */
using UnityEngine;
using SmartLocalization;
public class BQReserveBettingMgr : MonoBehaviour
{
	public	BQReserveBettingBtn		reservRaiseBtn;
	public	BQReserveBettingBtn		reservCallBtn;
	public	BQReserveBettingBtn		reservCallAnyBtn;
	public	BQReserveBettingBtn		reservDieBtn;

	protected BQGlobal.eReserveBetType	_betReservation;
	public	BQGlobal.eReserveBetType	betReservation
	{
		get{ return _betReservation; }
	}

	/// <summary>
	/// The call amount built up since InitReserveBettingBtns set it to zero; each update adds
	/// prev_raise.
	/// </summary>
	long curRaiseGold;

	public void InitReserveBettingBtns(bool bDealer)
	{
		curRaiseGold				= 0L;

		reservDieBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Fold"), true );
		reservCallBtn.SetOn( false );
		reservCallBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Check"), true );
		reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue("Game.CallAny"), !bDealer );
		// The dealer's raise button reads Bet instead of Raise, and call-any starts disabled only
		// for the dealer; raise starts disabled in both cases.
		reservRaiseBtn.SetState( bDealer? LanguageManager.Instance.GetTextValue("Game.Bet") : LanguageManager.Instance.GetTextValue("Game.Raise"), false);
	}

	public void DisableAllBettingBtns(bool bDealer)
	{
		

		reservDieBtn.SetState(LanguageManager.Instance.GetTextValue("Game.Fold"), false);
		reservCallBtn.SetState(false);
		reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue("Game.CallAny"), false );
		reservRaiseBtn.SetState( bDealer? LanguageManager.Instance.GetTextValue("Game.Bet") : LanguageManager.Instance.GetTextValue("Game.Raise"), false);

		_betReservation		= BQGlobal.eReserveBetType.RT_NONE;
	}
	
	public	void UpdateReserveBettingBtns(long playerchip, long prev_raise )
	{
		curRaiseGold			+= prev_raise;
		string str				=  BQUtil.ConvertGoldstring(curRaiseGold,true);

		// Example: with 1000 chips, a first raise of 500 shows Call with 500. A later raise of 800
		// brings the total to 1300, which exceeds the chips, so only fold and all-in stay
		// available.
		if( curRaiseGold == 0 )
		{
			reservCallBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Check"), true );
			reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue("Game.CallAny"), true );
		}
		else if( curRaiseGold <= playerchip )
		{
			string btnstr		= string.Format("{0} {1}",LanguageManager.Instance.GetTextValue("Game.Call"),str);
			
			// The button changes only when the shown text differs. An armed call is cleared then,
			// so a call reserved against the old amount is not kept for a new one.
			if( !string.Equals( btnstr, reservCallBtn.GetBtnText() ) )
			{
				// Comes before SetState; enabling leaves the gold text alone, while disabling
				// would clear it.
				reservCallBtn.SetGoldStr(str);
				reservCallBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Call"), true );
				if( reservCallBtn.isOn )
				{
					reservCallBtn.SetOn(false);
					_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
				}
			}
		}
		else
		{
			// Any call reservation is dropped, since the player can no longer cover the call.
			if( reservCallBtn.isOn || reservCallAnyBtn.isOn )
			{
				_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
			}

			reservDieBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Fold"), true );
			reservCallBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Check"), false );
			reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue("Game.CallAny"), false );
			reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Allin"), true );
		}
	}

	public void OwnerPlayerBettingEnd()
	{
		reservDieBtn.SetOn(false);
		reservCallBtn.SetOn(false);
		reservCallAnyBtn.SetOn(false);
		reservRaiseBtn.SetOn(false);
		reservDieBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Fold"), true );
		reservCallBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Call"), false );
		reservCallAnyBtn.SetState( LanguageManager.Instance.GetTextValue("Game.CallAny"), true );
		reservRaiseBtn.SetState( LanguageManager.Instance.GetTextValue("Game.Raise"), false );
		_betReservation		= BQGlobal.eReserveBetType.RT_NONE;
	}

	public void OnReserve_Die()
	{
		if( reservDieBtn.isOn )
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_FOLD;
		}
		else
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
		}
	}
	
	public void OnReserve_Check()
	{
		// The call toggle gives RT_CALL once a raise is outstanding, otherwise RT_CHECK.
		if( reservCallBtn.isOn )
		{
			if( curRaiseGold > 0 )
			{
				_betReservation		= BQGlobal.eReserveBetType.RT_CALL;
			}
			else
			{
				_betReservation		= BQGlobal.eReserveBetType.RT_CHECK;
			}
		}
		else
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
		}
	}
	
	public void OnReserve_Call()
	{
		// Driven by the call-any toggle: RT_CALLANY once a raise is outstanding, otherwise
		// RT_CALL.
		if( reservCallAnyBtn.isOn )
		{
			if( curRaiseGold > 0 )
			{
				_betReservation		= BQGlobal.eReserveBetType.RT_CALLANY;
			}
			else
			{
				_betReservation		= BQGlobal.eReserveBetType.RT_CALL;
			}
		}
		else
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
		}
	}
	
	public void OnReserve_Allin()
	{
		if( reservRaiseBtn.isOn )
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_ALLIN;
		}
		else
		{
			_betReservation			= BQGlobal.eReserveBetType.RT_NONE;
		}
	}


}
