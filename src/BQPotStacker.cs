/*
 * Shows the pot as a text label plus up to five chip stacks, one per leading decimal digit, each
 * stacked as high as that digit. SetPot starts SetPotCrtn, which finishes on the call's first
 * frame: it hides every stack, tells each stack for a nonzero digit to build its chips, then moves
 * those stacks into rows of three centred under the group. Reset, run on every enable, stops this
 * component's coroutines, puts the chip group back at its starting spot, and clears the stacks and
 * the label. The other coroutines move the pot or the chip group and fade both CanvasGroups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class BQPotStacker : MonoBehaviour
{
	/// <summary>
	/// Caps both the number of stack slots and the number of leading digits drawn as chips; the
	/// stacks array is sized from it.
	/// </summary>
	public	const	int		maxStack		= 5;
			
	public float	chipSize		= 32f;
	public float	padding			= 2f;

	public	Text			potText;
	public	RectTransform	potTextGroup;
	public	RectTransform	chipGroup;
	public	int				maxColcount		= 3;
	
	/// <summary>
	/// Indexed by digit position, so stacks[i] draws the i-th leading digit of the pot; each slot
	/// whose digit can be nonzero must be assigned.
	/// </summary>
	public BQChipStack[] stacks = new BQChipStack[maxStack];
	/// <summary>
	/// Stacks in use for the current pot, in digit order; the layout loop fills rows of three in
	/// this order.
	/// </summary>
	List<BQChipStack> activeStacks = new List<BQChipStack>();

	#region properties

	public	RectTransform	rt
	{ 
		get{ 
			// Falls back to GetComponent without storing the result; Awake fills mrt so later
			// reads skip the lookup.
			if( mrt == null ) return gameObject.GetComponent<RectTransform>();
			return mrt;
		}
		set{ mrt = value; }
	}
	[HideInInspector]public	RectTransform	mrt;

	public	long			potGold {get; set;}

	#endregion

	#region public methods

	public void SeatChange( sPlayerObjectsPosInfo save )
	{
		rt.position				= save.pot_wp;
	}

	public void SaveObjectTransformInfo( ref sPlayerObjectsPosInfo save )
	{
		save.pot_wp				= rt.position;
	}

	#endregion

	#region monobehaviour
	Vector3	chipOrgLocalpos;
	CanvasGroup chipcg;
	CanvasGroup textcg;
	void Awake()
	{
		rt = gameObject.GetComponent<RectTransform>();
		
		// CanvasGroups are added when missing because SetPotCrtn and the fade coroutines write
		// their alpha directly.
		textcg				= potTextGroup.gameObject.GetComponent<CanvasGroup>();
		if( textcg == null ) textcg = potTextGroup.gameObject.AddComponent<CanvasGroup>();
		
		chipcg				= chipGroup.gameObject.GetComponent<CanvasGroup>();
		
		if( chipcg == null ) chipcg = chipGroup.gameObject.AddComponent<CanvasGroup>();
		
		// Unity runs Awake before OnEnable, so this starting position is recorded before the first
		// Reset restores it.
		chipOrgLocalpos		= chipGroup.localPosition;
	}

	public void Reset()
	{
		// Only coroutines run on this component stop; those started through a stack's own
		// StartCoroutine keep running on that stack.
		StopAllCoroutines();
		chipGroup.gameObject.SetActive(true);
		potTextGroup.gameObject.SetActive(true);
		
		
		chipGroup.localPosition			= chipOrgLocalpos;
		activeStacks.Clear();
		foreach( var cs in stacks )
		{
			if( cs != null )
			{
				cs.Reset(true);
				cs.gameObject.SetActive(false);
			}
		}
		potGold				= 0;
		potText.text		= "$ 0";
	}

	public void OnEnable()
	{
		Reset();
	}
	
	public void OnDisable()
	{
	}

	#endregion
	
	#region pot 쌓기
	public void SetPot( long gold, bool bImmed = false )
	{
		StartCoroutine(SetPotCrtn(gold,bImmed));
	}

	public IEnumerator SetPotCrtn( long gold, bool bImmed = false )
	{
		// A positive pot equal to the current one changes nothing; a pot of zero always clears and
		// redraws.
		if( gold > 0 && potGold == gold )
		{
			yield break;
		}
		potGold		= gold;
		activeStacks.Clear();
		
		foreach( var cs in stacks )
		{
			if( cs != null )
			{
				cs.gameObject.SetActive(false);
			}
		}
		
		chipcg.alpha		= 1f;
		textcg.alpha		= 1f;
		
		potText.text		= BQUtil.ConvertGoldstring(gold,true);

		// Example: 12034 has five digits, so unitnum starts at 5, and the digits 1, 2, 0, 3, 4 get
		// units 5, 4, 3, 2, 1. The 0 is skipped, which leaves four active stacks. A seven-digit
		// pot keeps only its first five digits, with units 7 down to 3.
		string goldstr		= gold.ToString();
		int unitnum			= goldstr.Length;

		goldstr				= goldstr.Substring(0,Mathf.Min(maxStack,goldstr.Length));
		
		string unitstr;
		int unitCount;

		for( int i = 0; i < goldstr.Length ; i++ )
		{
			unitstr		= goldstr.Substring(i, 1);

			// Caps the unit passed to GetUnitImg at 15 for pots with more than fifteen digits.
			unitnum		= Mathf.Min(unitnum,15);
			unitCount	= Mathf.Min(int.Parse( unitstr ),9);

			if( unitCount > 0 )
			{
				stacks[i].gameObject.SetActive(true);
				stacks[i].StartCoroutine( stacks[i].StackChipCrtn(BQGlobal.GetUnitImg(unitnum), unitCount, chipSize, bImmed) );
				activeStacks.Add( stacks[i] );
			}
			
			unitnum--;
		}
		
		Vector3 newpos			= Vector3.zero;
		// Four stacks give 1 + 4/3 = 2 rows: three at y 0 and one at y chipSize. An exact multiple
		// of three adds a last row of zero columns, which places nothing.
		int row					= 1 + activeStacks.Count / 3;
		int idx					= 0;

		int stackcount			= activeStacks.Count;

		for( int r = 0 ; r < row ; r++ )
		{
			int col				= stackcount > 3 ? 3 : stackcount;
			// With chipSize 32, the first row of three starts at x -32 and gives -32, 0, 32. Later
			// rows start at -r·chipSize/2, so row 1 starts at -16.
			newpos.x			= r == 0 ? -(((col-1) * chipSize * 0.5f)) - r * chipSize * 0.5f : -( r * chipSize * 0.5f ) ;
			newpos.y			= r * chipSize;
			for( int c = 0; c < col ; c++ )
			{
				activeStacks[idx].StartCoroutine( activeStacks[idx].LocalMoveto(newpos, 0.6f ,bImmed) );
				newpos.x		+= chipSize;
				idx++;
			}
			stackcount			-= 3;
		}

		yield return null;
	}

	/// <summary>
	/// Same as SetPot, except the prefix and a space come before the amount in the label.
	/// </summary>
	public void SetPot( string prefix, long gold, bool bImmed = false )
	{
		StartCoroutine(SetPotCrtn(prefix,gold,bImmed));
	}
	
	public IEnumerator SetPotCrtn( string prefix, long gold , bool bImmed = false )
	{
		if( gold > 0 && potGold == gold )
		{
			yield break;
		}

		potGold		= gold;

		activeStacks.Clear();

		foreach( var cs in stacks )
		{
			if( cs != null )
			{
				cs.gameObject.SetActive(false);
			}
		}
		
		chipcg.alpha		= 1f;
		textcg.alpha		= 1f;
		
		potText.text		= prefix + " " + BQUtil.ConvertGoldstring(gold,true);
		
		string goldstr		= gold.ToString();
		int unitnum			= goldstr.Length;
		
		goldstr				= goldstr.Substring(0,Mathf.Min(maxStack,goldstr.Length));
		
		string unitstr;
		int unitCount;
		
		for( int i = 0; i < goldstr.Length ; i++ )
		{
			unitstr		= goldstr.Substring(i, 1);
			
			unitnum		= Mathf.Min(unitnum,15);
			unitCount	= Mathf.Min(int.Parse( unitstr ),9);

			if( unitCount > 0 )
			{
				stacks[i].gameObject.SetActive(true);
				stacks[i].StartCoroutine( stacks[i].StackChipCrtn(BQGlobal.GetUnitImg(unitnum), unitCount, chipSize, bImmed) );
				activeStacks.Add( stacks[i] );
			}
			
			unitnum--;
		}
		
		Vector3 newpos			= Vector3.zero;
		int row					= 1 + activeStacks.Count / 3;
		int idx					= 0;
		
		int stackcount			= activeStacks.Count;
		
		for( int r = 0 ; r < row ; r++ )
		{
			int col				= stackcount > 3 ? 3 : stackcount;
			newpos.x			= r == 0 ? -(((col-1) * chipSize * 0.5f)) - r * chipSize * 0.5f : -( r * chipSize * 0.5f ) ;
			newpos.y			= r * chipSize;
			for( int c = 0; c < col ; c++ )
			{
				activeStacks[idx].StartCoroutine( activeStacks[idx].LocalMoveto(newpos, 0.6f ,bImmed) );
				newpos.x		+= chipSize;
				idx++;
			}
			stackcount			-= 3;
		}
		
		yield return null;
	}

	public IEnumerator ChipMovetoCrtn( Vector3 to, float dur )
	{
		float elpase				= 0f;
		float speed					= 8f;
		// Stretches the time by 35%. The chip group eases toward the target at deltaTime·8 each
		// frame. With dur 1 the run lasts 1.35 s. The fade begins after about 0.47 s at an alpha
		// near 0.47 and reaches zero at 0.9 s.
		dur							+=	dur*0.35f;
		while( elpase < dur )
		{
			chipGroup.position		= Vector3.Lerp( chipGroup.position, to, Time.deltaTime * speed );
			if( elpase > dur*0.35f )
			{
				float rate			= 1f - Mathf.Clamp(( elpase * 1.5f )/ dur,0f,1f);
				chipcg.alpha		=	rate;
				textcg.alpha		=	rate;
			}
			elpase					+= Time.deltaTime;
			yield return null;
		}
	}

	#endregion

	public IEnumerator MovetoCrtn(Vector3 to, float dur)
	{
		float elpase			= 0f;
		Vector3 start			= rt.position;
		
		while(elpase < dur)
		{
			// Closes a share of the remaining gap each frame for dur seconds and does not snap to
			// the target at the end.
			rt.position			= Vector3.Lerp(rt.position, to, Time.deltaTime * 5);
			elpase				+= Time.deltaTime;
			yield return null;
		}
	}
	
	public IEnumerator FadeAlpha(float delay, float dur)
	{
		yield return new WaitForSeconds(delay);
		
		float elpase			= 0f;
		float alpha				= 1f;
		while(elpase < dur){
			// Lerps from the alpha already reached, so the fade speeds up; the lines after the
			// loop force both groups to exactly 0.
			alpha				= Mathf.Lerp(alpha, 0f, elpase/dur);
			chipcg.alpha		= Mathf.Max(0f, alpha);
			textcg.alpha		= Mathf.Max(0f, alpha);
			elpase				+= Time.deltaTime;
			yield return null;
		}
		
		chipcg.alpha			= 0f;
		textcg.alpha			= 0f;
	}

	public IEnumerator LocalMovetoCrtn(Vector3 to, float dur)
	{
		float elpase			= 0f;
		while(elpase < dur)
		{
			// The factor grows from 0 toward 1 while it is applied to the current position, so the
			// move eases in; the end snap lands it exactly.
			rt.localPosition	= Vector3.Lerp(rt.localPosition, to, elpase/dur);
			elpase				+= Time.deltaTime;
			yield return null;
		}
		rt.localPosition		= to;
	}
}
