/*
 * Serializable containers for groups of bones, where TanUnit pairs small_id with a list of
 * CombiOf4Bone groups.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities;

[System.Serializable]
public class CombiOf4Bone
{
	public List< BQBoneDeck.Bone > bones = new List< BQBoneDeck.Bone >();

	public CombiOf4Bone()
	{
		bones.Clear();
	}
}


[System.Serializable]
public class		TanUnit
{
	public int		small_id;
	public List<CombiOf4Bone> playerCards = new List<CombiOf4Bone>();
}
