/*
 * Plain record of one reward tier: rank text, prize and crown strings.
 */
using UnityEngine;

public class TnmtRewardsInfo
{
	public	string	rank_string;
	public	long	prize;
	public	string	prize_crown;
	public	string	event_prize;
}
