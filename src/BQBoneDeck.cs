using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The 28 tiles of a double-six set and the sprites a tile is drawn with. A tile's idx is its place
/// in bonePack: (0|0), (0|1) .. (0|6), (1|1) .. (6|6), the lower pip as downpip.
/// </summary>
public class BQBoneDeck : BQSingleton<BQBoneDeck>
{
	/// <summary>
	/// One tile. unitsPipCount is the units digit of the pip sum, e.g. 5|6 counts 1.
	/// </summary>
	[System.Serializable]
	public class Bone
	{
		public int idx;
		public int uppip;
		public int downpip;
		public int unitsPipCount;
	}

	public const int maxPip = 6;

	// The tile art as the scene wires it; Init copies it to the static fields BQBones reads.
	public Sprite boneBaseBg;
	public Sprite boneCloseBg;
	/// <summary>Indexed by pip count; 0 is a blank half and is never drawn.</summary>
	public Sprite[] pipSprites = new Sprite[maxPip + 1];

	public static Sprite baseBg;
	public static Sprite closeBg;
	/// <summary>Pip sprites keyed by the pip count as a string, "1" to "6".</summary>
	public static Dictionary<string, Sprite> pips = new Dictionary<string, Sprite>();

	public Bone[] bonePack;
	public int deckBoneCount;

	void Awake()
	{
		DontDestroyOnLoad(this);
		Init();
	}

	/// <summary>
	/// Builds the pack in idx order and publishes the sprites.
	/// </summary>
	public void Init()
	{
		baseBg = boneBaseBg;
		closeBg = boneCloseBg;
		pips.Clear();
		for( int n = 1; n < pipSprites.Length; n++ )
			pips[ n.ToString() ] = pipSprites[ n ];

		List<Bone> pack = new List<Bone>();
		for( int down = 0; down <= maxPip; down++ )
		{
			for( int up = down; up <= maxPip; up++ )
			{
				Bone b = new Bone();
				b.idx = pack.Count;
				b.uppip = up;
				b.downpip = down;
				b.unitsPipCount = ( up + down ) % 10;
				pack.Add( b );
			}
		}
		bonePack = pack.ToArray();
		deckBoneCount = bonePack.Length;
	}

	/// <summary>
	/// The pack's tile with these two pips, in either order; null when there is none.
	/// </summary>
	public Bone GetBone( int up, int down )
	{
		foreach( Bone b in bonePack )
		{
			if( ( b.uppip == up && b.downpip == down ) || ( b.uppip == down && b.downpip == up ) )
				return b;
		}
		return null;
	}

	public Bone GetBone( int idx )
	{
		return bonePack[ idx ];
	}

	/// <summary>
	/// The special hand four tiles make, best first: SIXDEVIL (every tile's pips add up to 6),
	/// TWINS (four doubles), LOW_CARDS (all pips 9 or fewer), HIGH_CARDS (all pips 39 or more),
	/// DOUBLE (front pair 0,1 and back pair 2,3 both 9). Anything else, or not four tiles, is NONE.
	/// </summary>
	public static eChance HaveSpecial( Bone[] bones )
	{
		if( bones.Length != 4 )
			return eChance.NONE;

		int total = 0;
		int sixes = 0;
		int doubles = 0;
		foreach( Bone b in bones )
		{
			int sum = b.uppip + b.downpip;
			total += sum;
			if( sum == 6 ) sixes++;
			if( b.uppip == b.downpip ) doubles++;
		}

		if( sixes == 4 ) return eChance.SIXDEVIL;
		if( doubles == 4 ) return eChance.TWINS;
		if( total <= 9 ) return eChance.LOW_CARDS;
		if( total >= 39 ) return eChance.HIGH_CARDS;
		if( ( bones[0].unitsPipCount + bones[1].unitsPipCount ) % 10 == 9 &&
		    ( bones[2].unitsPipCount + bones[3].unitsPipCount ) % 10 == 9 )
			return eChance.DOUBLE;

		return eChance.NONE;
	}
}
