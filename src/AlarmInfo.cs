/// <summary>
/// Reference fields start null and nReachedLevel starts at zero until whoever creates the alarm
/// fills them in.
/// </summary>
public class AlarmInfo
{
	public BQGlobal.eAlarmType alarmType;
	public Xl_mission.Data missionData;
	public FriendInfo friendInfo;
	public int nReachedLevel; // pveAction 달성한 액션 레벨
}
