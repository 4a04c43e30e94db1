/*
 * Tracks invite counts and the reward indexes already claimed; IsRewardGot answers from that
 * history.
 */
using UnityEngine;
using System.Collections.Generic;

public class FbFriendInviteBonusInfo
{
	public	int		invite_count_total;
	public	int		invite_count_today;
	public	int		daily_max_invite;
	public List<int>	invite_reward_index_history = new List<int>();

	public	bool	IsRewardGot(int nRewardIndex)
	{
		bool	isGot = false;
		// Linear scan: an empty history gives false, and duplicate entries change nothing.
		for(int i = 0; i < invite_reward_index_history.Count; i++)
		{
			if (invite_reward_index_history[i] == nRewardIndex)
			{
				isGot = true;
				break;
			}
		}
		return isGot;
	}
}
