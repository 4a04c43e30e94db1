/*
 * Serializable plain record of a player's play statistics as int counts and rates and long
 * amounts.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayRecordInfo
{
	public	int		hand_count;
	public	int		tournament_won;
	public	int		win_count;
	public	int		win_rate;
	public	long	top_buy_in;
	public	long	top_won_pot;
	public	int		best_hand;
	public	int		raise_freq;
	public	int		fold_at_3_pct;
	public	int		fold_at_4_pct;
}
