/*
 * Plain record of one season ranking row: id, rank, score, nick, crown.
 */
using UnityEngine;

public class TnmtSeasonRankInfo {
	public	long	friend_id;
	public	int		rank;
	public	long	score;
	public	string	nick;
	public	string	prize_crown;
}
