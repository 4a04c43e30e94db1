/*
 * Drives the pot display. During betting it shows one stacker per live pot, lays them out in rows
 * of three and counts the total label up to the new amount. At the result it shows the won pots,
 * then sends a pooled clone of each to every winner's seat and credits the prize when the move
 * ends. Reset clears the count-up, the pots and the clones, and SetResultPot calls it itself.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;


public class BQTotalPotMgr : MonoBehaviour
{
	public BQPotStacker[] pots = new BQPotStacker[6];

	RectTransform mRT;

	float potWidth = 100f;
	float potHeight = 100f;

	public float movingDur = 0.6f;
	
	void Awake()
	{
		mRT = GetComponent<RectTransform>();
		Reset();
	}

	int lastActivePotcount = 0;
	long total = 0;	// 이번 PreFlop / Flop / Turn / River 합친 금액
	public Text totalPottxt;	
	long roundtotal = 0;	// 현재 라운드의 pot 금액
	Coroutine updatetotalCrtn;
	public void Reset()
	{
		// Stopping the count-up first keeps it from overwriting the "$ 0" set below.
		BQUtil.StopCrtn( this, updatetotalCrtn );
		

		gameObject.SetActive( true );
		foreach( var p in pots )
			p.gameObject.SetActive( false );
		lastActivePotcount = 0;

		
		foreach( var d in clonePots )
			d.gameObject.SetActive( false );

		
		total = 0L;
		roundtotal = 0L;
		totalPottxt.text = "$ 0";
	}
	
	/// <summary>
	/// A pot's amount is its per-player bet times its player count plus dead chips, e.g. 200 × 3 +
	/// 50 = 650. Pots without players are skipped, so live pots pack into the six stackers in list
	/// order.
	/// </summary>
	public void SetTotalPot( List<sBettingPot> potlist )
	{
		int idx = 0;
		long potstotal = 0;
		long eachtotal = 0;
		
		foreach( var v in potlist )
		{
			if( v.players != null && v.players.Length > 0 )
			{
				eachtotal = (v.eachBettedAmount * v.players.Length) + v.deadChip;
				potstotal += eachtotal;
				if( pots[ idx ].potGold != eachtotal )
				{
					pots[ idx ].gameObject.SetActive( true );
					pots[ idx ].SetPot( eachtotal, false );
				}
				idx++;
			}
		}

		// The layout is redone only when the count of shown pots changes.
		if( lastActivePotcount != idx )
		{
			lastActivePotcount = idx;
			StartCoroutine( DividePotCrtn( lastActivePotcount, 30f ) );
		}

		// A running count-up is stopped first, so only the newest total writes the label.
		BQUtil.StopCrtn( this, updatetotalCrtn );
		updatetotalCrtn = StartCoroutine( UpdateRoundtotalpotCrtn(potstotal ) );
	}

	/// <summary>
	/// Counts from the old round total to newtotal over about one second, e.g. 1000 to 3000 shows
	/// 2000 at half a second. roundtotal takes the target at once, so an interrupted count restarts
	/// from that target.
	/// </summary>
	IEnumerator UpdateRoundtotalpotCrtn( long newtotal )
	{
		float elapse = 0;
		long oldtotal = roundtotal;
		long curtotal = 0;
		roundtotal = newtotal;
		if( newtotal > 0 )
		{			
			while( elapse <= 1f )
			{				
				curtotal = oldtotal + (long)((roundtotal - oldtotal) * Mathf.Lerp( 0, 1, elapse ));
				// The explicit "$ 0" case is needed because the "#,#" format renders zero as an
				// empty string.
				totalPottxt.text = curtotal > 0 ? "$ " + curtotal.ToString("#,#") : "$ 0";
				elapse += Time.deltaTime;
				yield return null;
			}
		}

		roundtotal = newtotal;
		totalPottxt.text = roundtotal > 0 ? "$ " + roundtotal.ToString("#,#") : "$ 0";
		updatetotalCrtn = null;
	}

	public IEnumerator SetResultPot( List<sPotResult> resultlist )
	{			
		int idx = 0;

		Reset();
		

		foreach( var p in resultlist )
		{
			if( p.pot_winner != null && p.pot_winner.Count > 0 )
			{
				pots[ idx ].gameObject.SetActive(true);
				pots[ idx ].SetPot( "<color=#FBFF00FF>" + BQUtil.OrdinalStr[ idx ] + "</color>", p.prize_total, true );
				idx++;				
			}
		}

		lastActivePotcount = idx;
		StartCoroutine( DividePotCrtn( lastActivePotcount, 60f ) );

		
		yield return new WaitForSeconds( 2f );
		
		idx = 0;
		BQGamePlayer winner = null;
		BQPotStacker copy = null;
		int copycount = 0;
		foreach( var p in resultlist )
		{
			if( p.pot_winner != null && p.pot_winner.Count > 0 )
			{
				foreach( var w in p.pot_winner )
				{
					winner = BQGameMode.active.GetPlayerSeat( w.Key );
					if( winner != null )
					{
						pots[ idx ].Reset();
						
						// pot_winner keys are seat ids and its values are each winner's amount.
						// copycount indexes the clone pool, so every winner across all pots gets a
						// separate clone.
						ClonePot( pots[ idx ], copycount, out copy );
						
						pots[ idx ].gameObject.SetActive( false );
						copy.SetPot( w.Value, true );
						copy.StartCoroutine( copy.MovetoCrtn( winner.rectTrans.position, movingDur ) );
						copy.StartCoroutine( copy.FadeAlpha( movingDur, 0.5f ) );

						// Delayed by movingDur so the prize lands as the chip arrives; it is
						// skipped if the winner is no longer alive.
						StartCoroutine( NotifyTakePrize( winner, w.Value, movingDur ) );

						copycount++;
					}
				}
				// Only won pots were packed by the first loop, so only they move idx on.
				idx++;
			}
			
			// Runs after every result entry, won or not.
			yield return new WaitForSeconds( movingDur + 0.2f );
		}
	}
	
	IEnumerator NotifyTakePrize( BQGamePlayer winner, long prize, float delay )
	{
		yield return new WaitForSeconds( delay );

		if( winner != null && winner.IsAlive() )
		{
			winner.TakePrize( prize );
		}
	}

	List<BQPotStacker> clonePots = new List<BQPotStacker>();
	/// <summary>
	/// Reuses the pooled clone at curcopycount or instantiates and pools a new one. The clone is
	/// then reset and placed under the source's parent with its local transform.
	/// </summary>
	void ClonePot( BQPotStacker src, int curcopycount, out BQPotStacker clone )
	{
		if( curcopycount < clonePots.Count )
		{
			clone = clonePots[ curcopycount ];
			clone.gameObject.SetActive( true );
		}

		else
		{
			clone = GameObject.Instantiate<BQPotStacker>( src );
			clone.gameObject.SetActive( true );
			clonePots.Add( clone );
		}

		
		if( clone == null )
		{
			BQUtil.DebugLog("== Fail Clone PotStacker ==" );
			return;
		}

		clone.Reset();
		
		// Adjust clone position to origin position
		clone.rt.SetParent( src.rt.parent );
		clone.rt.localPosition = src.rt.localPosition;
		clone.rt.localScale = src.rt.localScale;
		clone.rt.localRotation = src.rt.localRotation;
	}
	
	IEnumerator DividePotCrtn( int count, float horzpad=30 )
	{		
		Vector3 newpos = Vector3.zero;

		float vertpad = 50f;
		// Rows are count / 3 rounded up. E.g. five pots with horzpad 30 give two rows: y 25 at x
		// -130, 0, 130, then y -87.5 at x -65, 65.
		int row = count % 3 > 0 ? count / 3 + 1 : count / 3;

		newpos.y = ((row-1) * potHeight) * 0.5f - (row * vertpad) * 0.25f;
		int idx = 0;
		int stackcount = count;
		for( int r = 0; r < row; r++ )
		{
			int col  =  stackcount > 3 ? 3 : stackcount ;

			// col = 1, x = 0						
			// col = 2, x = -((2-1)*(potWidth + horzpad) * 0.5f)
			// col = 3, x = -((3-1)*(potWidth + horzpad) * 0.5f)
			newpos.x = -((col-1) * ((potWidth + horzpad) * 0.5f));
			newpos.y -= r * potHeight + r * vertpad * 0.25f;

			for( int c = 0; c < col; c++ )
			{
				pots[ idx ].gameObject.SetActive( true );
				pots[ idx ].StartCoroutine( pots[ idx ].LocalMovetoCrtn( newpos, 0.6f ) );
				newpos.x += potWidth + horzpad;
				idx++;
			}

			stackcount -= 3;
		}
		
		yield return null;
	}
	
	public void GatherPots( BQPotStacker pot )
	{
		if( pot.gameObject.activeInHierarchy )
		{
			// Only visible pots add to total before their chips fly to this object's position.
			total += pot.potGold;
			pot.StartCoroutine( pot.ChipMovetoCrtn( mRT.position, 0.5f ) );
		}
	}
	
	public IEnumerator WaitGatherChipFinishCrtn()
	{		
		// The 0.7 s wait outlasts the 0.5 s chip move started in GatherPots.
		yield return new WaitForSeconds( 0.7f );
	}

	IEnumerator StackChipCrtn()
	{		
		yield return null;
	}
}
