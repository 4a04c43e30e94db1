/*
 * Serializable record of one seated player's identity, level, chips and seat.
 */
using UnityEngine;

[System.Serializable]
public class TutoUserInfo
{
	public bool 	IsItMe;
	public int 		user_id;
	public string 	nick;
	public int 		lv;
	public long  	chip;

	public int		seatNum;
}
