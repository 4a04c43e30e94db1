using UnityEngine;

/// <summary>
/// Progress record for one quest instance, identified by quest_uuid.
/// </summary>
public class MissionInfo {
	public	long	quest_uuid;		// 퀘스트 UID
	public	int		quest_id;		// 퀘스트 종류
	public	long	achv_count;		// 진행도
	public	bool	is_rewarded;	// 보상 도착여부
	public	bool	is_completed;	// 달성여부
}
