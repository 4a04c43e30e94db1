using UnityEngine;

/// <summary>
/// Daily wheel spin state: spins used against the daily max, plus reset time.
/// </summary>
public class WheelInfo
{
	public	int		wheel_level;
	public	int		wheel_today_spin_count;
	public	int		wheel_today_spin_max;
	public	long	daily_wheel_resets_in;
}

/// <summary>
/// wheelInfo is created up front so it is never null.
/// </summary>
public class EventInfo {
	public	WheelInfo	wheelInfo = new WheelInfo();
	public long  time_bonus_term_max;         // 타임보너스 퍼블리싱 MAX 시간
	public long  time_bonus_resets_in;        // 타임보너스 퍼블리싱 시간(초단위)
	public long  weekly_bonus_resets_in;      // weekly 보너스 리셋까지 남은시간
	public int  last_weekly_bonus_idx;       // 마지막 주간보너스 인덱스
}
