/*
 * Serializable records of a bone combination with its key index and rank. The four-bone form holds
 * per-split win averages, and the three-bone form holds a single winning average.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[Serializable]
public class s4BoneCombi {
	public List<BQBoneDeck.Bone>	bones;
	public	s4BoneWinaverage[]	numberofcomb;
	public int keyidx;
	public int rank;

	public void	SetNumberofComb(s4BoneWinaverage[] newcombs){
		// Allocates a new three-slot array and copies each entry's four fields into it, rather
		// than keeping the caller's array.
		numberofcomb					= new s4BoneWinaverage[3];
		for(int n = 0 ;  n < newcombs.Length ; n++){
			numberofcomb[n].avrg		= newcombs[n].avrg;
			numberofcomb[n].totalwin	= newcombs[n].totalwin;
			numberofcomb[n].leftPipcount= newcombs[n].leftPipcount;
			numberofcomb[n].rightPipcount= newcombs[n].rightPipcount;
		}

	}
}

[Serializable]
public class s3BoneCombi {
	public List<BQBoneDeck.Bone>	bones;
	public float	winningavrg;
	public int keyidx;
	public int rank;

	public void	SetWinningAvrg(float avrg){winningavrg = avrg;}

}
