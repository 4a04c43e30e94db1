/*
 * Generates random deals of four-bone hands for several players from seed conditions and writes
 * them to a CSV file. MakeTan rebuilds the key-to-chance table. For each seed it then repeatedly
 * deals the first player a hand matching the first key from the whole pack, and deals later keyed
 * players from the bones still left. Any slots past an empty key get hands ranked under the last
 * matched key. GetAllComb and GetUnderAllComb enumerate every four-bone combination, order each
 * through ArrangeToLeftTopOrder and filter it; both read chancebyseedkeyDic, so they depend on
 * MakeTan having filled it first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BQTan : ScriptableObject, ISerializationCallbackReceiver
{
	/// <summary>
	/// Cleared at the start of each MakeTan call, then gains one unit per repetition that found a
	/// hand for every player slot.
	/// </summary>
	public List<TanUnit> resultTanunits = new List<TanUnit>();

	[HideInInspector]
	public List<BQTanSeed> tanSeedList = new List<BQTanSeed>();	

	private List<CombiOf4Bone> bonecombis = new List<CombiOf4Bone>();
	
	/// <summary>
	/// Maps text condition keys to eChance values; two-digit keys are absent and are matched by
	/// score instead.
	/// </summary>
	Dictionary<string, eChance> chancebyseedkeyDic = new Dictionary<string, eChance>();

	public void MakeTan( BQTanSeed[] seeds )
	{
		resultTanunits.Clear();
		// Cleared first because Dictionary.Add throws on a key already present, and MakeTan may
		// run more than once.
		chancebyseedkeyDic.Clear();
		chancebyseedkeyDic.Add( "six", eChance.SIXDEVIL );
		chancebyseedkeyDic.Add( "twins", eChance.TWINS );
		chancebyseedkeyDic.Add( "small", eChance.LOW_CARDS );
		chancebyseedkeyDic.Add( "big", eChance.HIGH_CARDS );
		chancebyseedkeyDic.Add( "double", eChance.DOUBLE );

		for( int i = 0; i < seeds.Length; i++ )
		{
			if( seeds[ i ].playerCards.Length == 0 || seeds[ i ].playerCards[ 0 ] == string.Empty )
				continue;

			List<CombiOf4Bone> allbone_excludePired= null;			

			string currentkey = seeds[ i ].playerCards[ 0 ];
			if( currentkey.Length == 0 )
				break;
								
			// Computed once per seed against the whole pack, so every repetition draws its first
			// hand from the same pool.
			allbone_excludePired = GetAllComb( currentkey, BQSingleton<BQBoneDeck>.Instance.bonePack );

			// A null pool (unknown key) or an empty one ends MakeTan at once, before the CSV is
			// written.
			if( allbone_excludePired == null || allbone_excludePired.Count == 0 )
				return;
			
			string curpair = currentkey;
			for( int j = 0; j < seeds[ i ].max; j++ )
			{
				bool makebreak = false;
				TanUnit anUnit = new TanUnit();
				anUnit.small_id = seeds[i].smallgroup_id;
				
				// A fresh deck copy per deal; dealt bones are removed so no later player in this
				// deal can receive them.
				List<BQBoneDeck.Bone > copy_excludePaired = new List<BQBoneDeck.Bone>();
				for( int k = 0; k < BQSingleton<BQBoneDeck>.Instance.deckBoneCount; k++ )
					copy_excludePaired.Add( BQSingleton<BQBoneDeck>.Instance.GetBone(k) );

				
				CombiOf4Bone dealt = allbone_excludePired[ UnityEngine.Random.Range(0, allbone_excludePired.Count) ];

				foreach( var d in dealt.bones )
					copy_excludePaired.Remove( d );

				anUnit.playerCards.Add( dealt );

				// Later keyed players draw from the remaining bones. An empty key stops this loop
				// and leaves the rest to the filler below. curpair keeps the last key that was
				// satisfied.
				for( int k = 1; k < seeds[i].playerCards.Length; k++ )
				{
					currentkey = seeds[ i ].playerCards[ k ];
					if( currentkey.Length == 0 )
						break;

					List<CombiOf4Bone> combination_excludePired = GetAllComb( currentkey, copy_excludePaired.ToArray() );
					if( combination_excludePired == null )
						return;
					// No match abandons only this deal, while a null result (invalid key) ends
					// MakeTan.
					if( combination_excludePired.Count == 0 )
					{
						makebreak = true;
						break;
					}					

					dealt = combination_excludePired[ UnityEngine.Random.Range(0, combination_excludePired.Count) ];

					anUnit.playerCards.Add( dealt );
					foreach( var d in dealt.bones )
						copy_excludePaired.Remove( d );

					curpair = currentkey;
				}

				if( makebreak )
				{
					BQUtil.DebugLog("Fail! Can't find combination by condition = " + currentkey );
					continue;
				}
				

				
				// 남은 플레이어의 카드는 마지막 조건보다 낮은 조합으로 채운다.
				for( int kk = anUnit.playerCards.Count; kk < seeds[i].playerCards.Length; kk++ )
				{
					List<CombiOf4Bone> paringpairList = GetUnderAllComb( curpair, copy_excludePaired.ToArray() );
					
					if( paringpairList == null || paringpairList.Count == 0 )
					{                    
						BQUtil.DebugLog("Fail! Can't Find any other combination last condition = " + curpair );
						makebreak = true;
						break;
					}

					dealt = paringpairList[ UnityEngine.Random.Range(0, paringpairList.Count) ];
					
					anUnit.playerCards.Add( dealt );
					foreach( var d in dealt.bones )
						copy_excludePaired.Remove( d );
				}
				
				
				if( makebreak )
					continue;

				
				resultTanunits.Add( anUnit );				
			}

		}

		BQUtil.DebugLog("== Tan Make Successfully ==");

		string filename = Application.dataPath + "/../TanCsv.csv";

		CsvFileWriter writer = new CsvFileWriter(filename);		
		if( writer != null )
		{			
			List<string> aRow = new List<string>()
			{
				"small_id"
				,"player1"
				,"player2"
				,"player3"
				,"player4"
				,"player5"
				,"player6"
				,"player7"
			};
			writer.WriteRow(aRow);

			foreach( var t in resultTanunits )
			{
				aRow.Clear();
				aRow.Add( t.small_id.ToString() );
				
				foreach( var pc in t.playerCards )
				{
					// A player cell is 'd' plus downpip then uppip of each bone in arranged order,
					// e.g. bones 5/3 and 2/1 (down/up) give d5321.
					string pips = string.Empty;
					
					for( int boneIdx = 0; boneIdx < pc.bones.Count; boneIdx++ )
					{
						pips += pc.bones[boneIdx].downpip.ToString() + pc.bones[boneIdx].uppip.ToString();
					}
					aRow.Add( string.Format( "d{0}", pips ) );
				}

				writer.WriteRow(aRow);
				aRow.Clear();

			}
			writer.Dispose();
		}
		else
		{
			BQUtil.DebugLog("Fail! Create CSV writer..");
		}
	}

	#region Methods of making TanUnit.

	/// <summary>
	/// Checks every four-bone combination in ascending index order, 35 for seven bones; fewer than
	/// four bones yields an empty list. An empty pair accepts all combinations.
	/// </summary>
	public List<CombiOf4Bone> GetAllComb( string pair, BQBoneDeck.Bone[] allbone )
	{
		List<CombiOf4Bone> combis = new List<CombiOf4Bone>();
		for( int first = 0; first < allbone.Length-3; first++ )
		{
			for( int second = first + 1; second < allbone.Length-2; second++ )
			{
				for( int third = second + 1; third < allbone.Length-1; third++ )
				{
					for( int fourth = third + 1; fourth < allbone.Length; fourth++ )
					{
						CombiOf4Bone comb = new CombiOf4Bone();
						comb.bones.Add( allbone[first] );
						comb.bones.Add( allbone[second] );
						comb.bones.Add( allbone[third] );
						comb.bones.Add( allbone[fourth] );
						comb.bones = ArrangeToLeftTopOrder( comb.bones );

						// 채움
						if( pair == string.Empty )
						{
							combis.Add( comb );
							continue;
						}
						
						// 메이드 카드
						if( pair.Length > 2 )
						{
							// The null return comes on the first combination examined, so an
							// unknown key fails the whole search.
							if( !chancebyseedkeyDic.ContainsKey( pair ) )
							{								
								BQUtil.DebugLog("Fail! Invalid condition = " + pair );
								return null;
							}

							var combspecial = BQBoneDeck.HaveSpecial( comb.bones.ToArray() );
							if( chancebyseedkeyDic[ pair ] == combspecial )
							{
								combis.Add( comb );
							}
						}

						// 버스트 커버
						else if( int.Parse( pair.Substring(0,1) ) == (comb.bones[0].unitsPipCount + comb.bones[1].unitsPipCount)%10 &&
								 int.Parse( pair.Substring(1,1) ) ==	(comb.bones[2].unitsPipCount + comb.bones[3].unitsPipCount)%10 )
						{
							combis.Add( comb );
						}						
					}
				}
			}

		}
		
		return combis;
	}
	
	/// <summary>
	/// A two-digit minpair keeps only non-special combinations passing IsUnderScore. A chance key
	/// keeps special combinations with a greater eChance value, plus non-special ones under 9/8.
	/// </summary>
	public List<CombiOf4Bone> GetUnderAllComb( string minpair, BQBoneDeck.Bone[] allbone )
	{
		List<CombiOf4Bone> combis = new List<CombiOf4Bone>();
		eChance minChance = eChance.NONE;

		if( chancebyseedkeyDic.ContainsKey( minpair ) )
			minChance = chancebyseedkeyDic[minpair];

		for( int first = 0; first < allbone.Length-3; first++ )
		{
			for( int second = first + 1; second < allbone.Length-2; second++ )
			{
				for( int third = second + 1; third < allbone.Length-1; third++ )
				{
					for( int fourth = third + 1; fourth < allbone.Length; fourth++ )
					{
						CombiOf4Bone comb = new CombiOf4Bone();
						comb.bones.Add( allbone[first] );
						comb.bones.Add( allbone[second] );
						comb.bones.Add( allbone[third] );
						comb.bones.Add( allbone[fourth] );
						comb.bones = ArrangeToLeftTopOrder( comb.bones );

						
						// 첫번째 시트
						if( minChance == eChance.NONE )
						{
							if( BQBoneDeck.HaveSpecial(comb.bones.ToArray() ) == eChance.NONE && 
							    IsUnderScore( int.Parse( minpair.Substring(0,1) ), int.Parse( minpair.Substring(1,1) ),
							                 	(comb.bones[0].unitsPipCount + comb.bones[1].unitsPipCount)%10,
							                 	(comb.bones[2].unitsPipCount + comb.bones[3].unitsPipCount)%10 ) )
							{
								combis.Add( comb );
							}
						}

						else
						{
							var specialchance = BQBoneDeck.HaveSpecial( comb.bones.ToArray() );
							if( specialchance != eChance.NONE && specialchance > minChance )
							{
								combis.Add( comb );
							}

							else if( BQBoneDeck.HaveSpecial( comb.bones.ToArray() ) == eChance.NONE && 
									IsUnderScore( 9, 8, (comb.bones[0].unitsPipCount + comb.bones[1].unitsPipCount)%10,
									              (comb.bones[2].unitsPipCount + comb.bones[3].unitsPipCount)%10 ) )
							{									
								combis.Add( comb );
							}
						}
					}
				}
			}
		}

		

		return combis;
	}

	/// <summary>
	/// E.g. minimum 7/5: 7/4 passes, 7/5 fails because right is not below 5, and 4/6 fails because
	/// left &lt; right.
	/// </summary>
	bool IsUnderScore( int minleft, int minright, int left, int right, bool sameright = false )
	{
		if( left >= right && minleft >= left && ( sameright ? minright >= right : minright > right ) )
			return true;

		return false;
	}

	/// <summary>
	/// Puts first the pair whose unitsPipCount sum mod 10 is highest, keeping the rest in order.
	/// E.g. counts 3,4,6,9 give 3,6,4,9, a 9/3 split. Ties keep the first pair found, and if all
	/// pairs total 0, indices 0 and 1 lead.
	/// </summary>
	public List<BQBoneDeck.Bone> ArrangeToLeftTopOrder( List<BQBoneDeck.Bone> src )
	{
		int maximum = 0;
		int maxFirst = 0, maxSecond = 1;
		int pairTotal = 0;
		int first = 0;
		for( ; first < src.Count-1; first++ )
		{
			for( int second = first + 1; second < src.Count; second++ )
			{
				pairTotal = ( src[ first ].unitsPipCount + src[ second ].unitsPipCount )%10;
				if( maximum < pairTotal )
				{
					maxFirst = first;
					maxSecond = second;
					maximum = pairTotal;
				}
			}
		}
		BQBoneDeck.Bone[] srcBones = src.ToArray();
		
		// 큰게 첫카드
		List<BQBoneDeck.Bone> newlist = new List<BQBoneDeck.Bone>();
		newlist.Clear();
		newlist.Add( srcBones[ maxFirst ] );
		newlist.Add( srcBones[ maxSecond ] );
		
		for( int i = 0; i < srcBones.Length; i++ )
		{
			if( i != maxFirst && i != maxSecond )
				newlist.Add( srcBones[ i ] );
		}

		return newlist;
	}

	/// <summary>
	/// Returns true at the first shared idx; an empty array on either side yields false.
	/// </summary>
	public bool IncludeAnyBone( BQBoneDeck.Bone[] src, BQBoneDeck.Bone[] target )
	{
		for( int i = 0; i < src.Length; i++ )
		{
			for( int j = 0; j < target.Length; j++ )
			{
				if( src[ i ].idx == target[ j ].idx )
					return true;
			}
		}
		return false;
	}

	#endregion

	#region ISerializationCallbackReceiver implementation


	public void OnAfterDeserialize ()
	{
	}

	public void OnBeforeSerialize ()
	{
	}

	#endregion
}
