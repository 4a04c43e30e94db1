/*
 * Splits a won pot into one result pot per winner and lays them out in centred rows. After a
 * pause, it sends each pot to its winner in turn and plays the win sound when the winner sits at
 * ownerPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BQResultPotsMgr : MonoBehaviour
{
	public RectTransform	mRT;
	public	BQResultPot[]	pots 				= new BQResultPot[6];
	public	float			firstgroup_y		= 430f;
	public	float			secondgroup_y		= 346f;
	public	float			potWidth			= 100f;
	public	float			potHeight			= 100f;
	public	int				maxColSize			= 3;

	Dictionary<int,int> arrange					= new Dictionary<int, int>();
	
	public void Awake()
	{
		mRT				= GetComponent<RectTransform>();
	}
	
	public void Start()
	{
		Reset();
	}
	
	public void Reset()
	{
		foreach( var p in pots )
		{
			p.SetEnable(false);
		}
	}

	public IEnumerator DivideResultPot(List<BQGamePlayer> winners, long gold, Vector3 ownerPos )
	{
		arrange.Clear();

		Vector3 newpos					= Vector3.zero;

		int rawIdx						= 0;
		int remain						= winners.Count;

		int idx							= 0;

		while( remain > 0 )
		{
			// Example: four winners with maxColSize 3 and potWidth 100 give three pots at half
			// width −100, +0 and +100 at firstgroup_y, then one centred pot 100 lower.
			int colsize					= remain >= maxColSize ? maxColSize :remain;

			for( int i = 0; i < colsize ; i++ )
			{
				newpos.x				= mRT.sizeDelta.x*0.5f - ((colsize-1)*potWidth*0.5f) + i * potWidth;
				newpos.y				= firstgroup_y - potHeight*rawIdx;
				// Pot idx pairs with winner idx, so there can be no more winners than assigned
				// pots.
				pots[idx].SetEnable(true);
				pots[idx].SetGold(gold);
				pots[idx].LocalMoveTo( newpos );
				idx++;
			}
			
			rawIdx++;
			remain						-= colsize;
		}

		yield return new WaitForSeconds(1.2f);

		idx								= 0;
		foreach( var p in winners )
		{
			if( p.rectTrans.position == ownerPos )
			{
				BQSingleton<BQSoundManager>.Instance.PlaySfx("action_win_chip", false);
			}
			pots[idx].MoveTo(p, p.rectTrans.position);
			yield return new WaitForSeconds(0.8f);
			idx++;
		}
	}
}
