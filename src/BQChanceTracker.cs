using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The owner's hand helper. With three tiles it shows the chance that the fourth makes each special
/// hand; with four, how often the arrangement's pairs win against the tiles the owner does not hold,
/// and where the hand ranks among all hands of four.
/// </summary>
public class BQChanceTracker : MonoBehaviour
{
	/// <summary>One label per special hand, indexed by eChance: SIXDEVIL 0 to DOUBLE 4.</summary>
	public	Text[]	chanceTxt	= new Text[5];
	public	Image	powerGauge;
	public	Text	powerTxt;
	public	Text	rankTxt;

	int[]	chanceCount	= new int[5];
	bool	bChance;

	// The three ways to split four tiles into a front and a back pair.
	static readonly int[][] splits = new int[][] {
		new int[] { 0, 1, 2, 3 },
		new int[] { 0, 2, 1, 3 },
		new int[] { 0, 3, 1, 2 },
	};

	public void Active( bool bshow )
	{
		gameObject.SetActive( bshow );
	}

	public void Reset()
	{
		bChance = false;
		for( int i = 0; i < chanceCount.Length; i++ )
		{
			chanceCount[i] = 0;
			chanceTxt[i].text = string.Empty;
		}
		powerGauge.fillAmount = 0f;
		powerTxt.text = string.Empty;
		rankTxt.text = string.Empty;
	}

	/// <summary>
	/// True when the fourth tile can still make a special hand of the last three counted.
	/// </summary>
	public bool HaveChance()
	{
		return bChance;
	}

	/// <summary>
	/// Counts, over every tile the owner does not hold, which special hand it would make with these
	/// three. bShow also shows the chances as percentages.
	/// </summary>
	public void Calc3BonesProbalbility( BQBoneDeck.Bone[] bones, bool bShow )
	{
		List<BQBoneDeck.Bone> rest = GetRest( bones );
		BQBoneDeck.Bone[] hand = new BQBoneDeck.Bone[4];
		for( int i = 0; i < 3; i++ )
			hand[i] = bones[i];

		bChance = false;
		for( int i = 0; i < chanceCount.Length; i++ )
			chanceCount[i] = 0;

		foreach( BQBoneDeck.Bone b in rest )
		{
			hand[3] = b;
			eChance chance = GetBestChance( hand );
			if( (int)chance < chanceCount.Length )
			{
				chanceCount[ (int)chance ]++;
				bChance = true;
			}
		}

		if( bShow )
		{
			for( int i = 0; i < chanceCount.Length; i++ )
				chanceTxt[i].text = string.Format( "{0:0.#}%", chanceCount[i] * 100f / rest.Count );
			Active( true );
		}
	}

	/// <summary>
	/// Shows the winning average of the hand as it is arranged now.
	/// </summary>
	public void Calc4BoneHandsPower( BQBoneDeck.Bone[] bones )
	{
		float avrg = Get4BoneWinningAvrg( bones );
		powerGauge.fillAmount = avrg;
		powerTxt.text = string.Format( "{0:0}%", avrg * 100f );
	}

	/// <summary>
	/// Shows the hand's rank among every hand of four tiles, each at its best split (1 is the
	/// best), and its power as arranged.
	/// </summary>
	public void Calc4BoneRank( BQBoneDeck.Bone[] bones )
	{
		int mine = GetBestStrength( bones );
		BQBoneDeck.Bone[] pack = BQSingleton<BQBoneDeck>.Instance.bonePack;
		BQBoneDeck.Bone[] hand = new BQBoneDeck.Bone[4];
		int total = 0;
		int better = 0;

		for( int a = 0; a < pack.Length - 3; a++ )
		for( int b = a + 1; b < pack.Length - 2; b++ )
		for( int c = b + 1; c < pack.Length - 1; c++ )
		for( int d = c + 1; d < pack.Length; d++ )
		{
			hand[0] = pack[a];
			hand[1] = pack[b];
			hand[2] = pack[c];
			hand[3] = pack[d];
			if( GetBestStrength( hand ) > mine )
				better++;
			total++;
		}

		rankTxt.text = string.Format( "{0:#,0} / {1:#,0}", better + 1, total );
		Calc4BoneHandsPower( bones );
	}

	/// <summary>
	/// How often this arrangement wins, 0 to 1, against every hand of four the other tiles can make,
	/// each played at its best split. A special hand wins or loses whole; otherwise the front and the
	/// back pair each count half, and a tie counts half of that.
	/// </summary>
	public float Get4BoneWinningAvrg( BQBoneDeck.Bone[] bones )
	{
		int myspecial = GetSpecialStrength( bones );
		int myfront = ( bones[0].unitsPipCount + bones[1].unitsPipCount ) % 10;
		int myback = ( bones[2].unitsPipCount + bones[3].unitsPipCount ) % 10;

		BQBoneDeck.Bone[] rest = GetRest( bones ).ToArray();
		BQBoneDeck.Bone[] hand = new BQBoneDeck.Bone[4];
		float win = 0f;
		int count = 0;

		for( int a = 0; a < rest.Length - 3; a++ )
		for( int b = a + 1; b < rest.Length - 2; b++ )
		for( int c = b + 1; c < rest.Length - 1; c++ )
		for( int d = c + 1; d < rest.Length; d++ )
		{
			hand[0] = rest[a];
			hand[1] = rest[b];
			hand[2] = rest[c];
			hand[3] = rest[d];
			int other = GetBestStrength( hand );
			count++;

			if( myspecial > 0 || other >= 100 )
			{
				int mine = ( myspecial > 0 ) ? myspecial : 0;
				win += ( mine > other ) ? 1f : ( mine == other ? 0.5f : 0f );
				continue;
			}

			win += Compare( myfront, other / 10 ) * 0.5f + Compare( myback, other % 10 ) * 0.5f;
		}

		return ( count > 0 ) ? win / count : 0f;
	}

	static float Compare( int mine, int other )
	{
		return ( mine > other ) ? 1f : ( mine == other ? 0.5f : 0f );
	}

	/// <summary>
	/// Every tile of the pack that is not among bones.
	/// </summary>
	static List<BQBoneDeck.Bone> GetRest( BQBoneDeck.Bone[] bones )
	{
		List<BQBoneDeck.Bone> rest = new List<BQBoneDeck.Bone>();
		foreach( BQBoneDeck.Bone b in BQSingleton<BQBoneDeck>.Instance.bonePack )
		{
			bool held = false;
			foreach( BQBoneDeck.Bone h in bones )
			{
				if( h.idx == b.idx )
					held = true;
			}
			if( !held )
				rest.Add( b );
		}
		return rest;
	}

	static BQBoneDeck.Bone[] Arrange( BQBoneDeck.Bone[] bones, int[] split )
	{
		return new BQBoneDeck.Bone[] { bones[ split[0] ], bones[ split[1] ], bones[ split[2] ], bones[ split[3] ] };
	}

	/// <summary>
	/// The best special hand four tiles can be arranged into.
	/// </summary>
	static eChance GetBestChance( BQBoneDeck.Bone[] bones )
	{
		eChance best = eChance.NONE;
		foreach( int[] s in splits )
		{
			eChance c = BQBoneDeck.HaveSpecial( Arrange( bones, s ) );
			if( c < best )
				best = c;
		}
		return best;
	}

	/// <summary>
	/// 100 and up for a special hand (DOUBLE 102 .. SIXDEVIL 106), 0 when there is none.
	/// </summary>
	static int GetSpecialStrength( BQBoneDeck.Bone[] arranged )
	{
		eChance c = BQBoneDeck.HaveSpecial( arranged );
		return ( c == eChance.NONE ) ? 0 : 100 + (int)eChance.NONE - (int)c;
	}

	/// <summary>
	/// The strength of four tiles at their best split: a special hand's 100 and up, otherwise the
	/// higher pair as tens and the lower as units, e.g. 9 and 4 give 94.
	/// </summary>
	static int GetBestStrength( BQBoneDeck.Bone[] bones )
	{
		int best = 0;
		foreach( int[] s in splits )
		{
			BQBoneDeck.Bone[] arranged = Arrange( bones, s );
			int special = GetSpecialStrength( arranged );
			int p1 = ( arranged[0].unitsPipCount + arranged[1].unitsPipCount ) % 10;
			int p2 = ( arranged[2].unitsPipCount + arranged[3].unitsPipCount ) % 10;
			int strength = ( special > 0 ) ? special : Mathf.Max( p1, p2 ) * 10 + Mathf.Min( p1, p2 );
			if( strength > best )
				best = strength;
		}
		return best;
	}
}
