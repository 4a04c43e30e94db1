/*
 * Plain record of daily ticket sending: remaining count, maximum and reset time.
 */
using UnityEngine;

public class DailyTicketInfo
{
	public	long	daily_ticket_resets_in;
	public	int		max_daily_ticket_send;
	public	int		ticket_left;
}
