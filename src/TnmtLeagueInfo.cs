using UnityEngine;
using SmartLocalization;

/// <summary>
/// Plain record of one tournament league and the player's standing in it.
/// </summary>
public class TnmtLeagueInfo
{
	public	int		league_id;
	public	long	buyin;
	public	int		ticket;
	public	int		players;
	public	long	match_prize;
	public	long	season_prize;
	public	int		my_rank;
	public	long	my_score;
	public	int		enroll_players;
	public	int		season_id;
	public	string	season_start_date; // MM.DD K:MM AM/PM
	public	string	season_end_date;
	public	int		rank_pct;			// 내 랭킹 상위 %
	public	string	event_img_path;		// 챌린지 리그 진입시 보여줄 이벤트 이미지 url
}
