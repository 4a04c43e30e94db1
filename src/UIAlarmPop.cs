/*
 * Shows queued alarms one at a time in a small popup. CheckAlarm polls the data manager's alarm
 * list every 0.1 s. When an entry exists and the scene allows it, polling stops, the first entry
 * is rendered by its type, a seconds countdown starts and the popup is activated. The entry stays
 * at the head of the list until OnAlarmPopHide removes it and restarts polling, so OnGoBtn can
 * still read it while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlarmPop : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recent instance.
	/// </summary>
	public static UIAlarmPop active;

	private BQGlobal.eAlarmType curAlarmType;
	public GameObject goPortrait;
	public Image imgPortrait;
	public Image imgPortraitFrame;
	public Image imgAlarmIcon;
	public Text txtTitle;
	public Text txtComment;
	public Text txtSecs;
	public Button btnAccept;
	public Button btnGo;
	public Animator anim;
	private string strCurUuid;
	/// <summary>
	/// Seconds shown by the countdown; nElapsedTime counts the ticks toward it.
	/// </summary>
	public int nDuration = 4;
	private int nElapsedTime;

	void Awake()
	{
		active = this;
	}

	void Start()
	{
		gameObject.SetActive(false);

		InvokeRepeating("CheckAlarm", 1f, 0.1f);
	}

	void CheckAlarm()
	{
		if (BQSingleton<BQDataManager>.Instance.alarmList.Count > 0)
		{
			// 메인화면, 미니게임 결과 팝업을 제외한 다른 팝업 활성화중일때는 무시, 게임 진행중에는 팝업 표시만 하고 다시 숨김
			if (BQSingleton<BQSceneManager>.Instance.IsGameScene() ||
			    (BQSingleton<BQSceneManager>.Instance.IsMainScene() &&
			    !UIMinigameWheelPop.active.gameObject.activeInHierarchy))
			{
				// Polling stops first so the same head entry is not shown again while this one is
				// visible.
				CancelInvoke("CheckAlarm");

				var alarminfo = BQSingleton<BQDataManager>.Instance.alarmList[0];
				switch (alarminfo.alarmType)
				{
				case BQGlobal.eAlarmType.AT_MISSION:
					goPortrait.SetActive(false);
					imgAlarmIcon.gameObject.SetActive(true);
					imgAlarmIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.alarmicon_mission;
					txtTitle.text = BQSingleton<BQLangManager>.Instance.GetMissionName(alarminfo.missionData.ind);
					txtComment.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("AlarmPop.MissionComment"), txtTitle.text);
					curAlarmType = alarminfo.alarmType;

					btnAccept.gameObject.SetActive(false);
					btnGo.gameObject.SetActive(true);
					break;
				case BQGlobal.eAlarmType.AT_REQUEST_FRIEND:
					goPortrait.SetActive(true);
					imgAlarmIcon.gameObject.SetActive(false);
					imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
					// The default portrait is assigned before SetPortraitImage receives the image
					// by ref.
					BQSingleton<BQDataManager>.Instance.SetPortraitImage(alarminfo.friendInfo.account, alarminfo.friendInfo.IsFacebookUser(), alarminfo.friendInfo.custom_photo_url, ref imgPortrait);
					// vip_level is used directly as an index into the frame sprite array.
					imgPortraitFrame.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[alarminfo.friendInfo.vip_level];
					txtTitle.text = "Friend Request!";
					txtComment.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("AlarmPop.FriendComment"), alarminfo.friendInfo.nick);
					// This case stores the friend's uuid for OnAcceptBtn and leaves curAlarmType
					// unchanged.
					strCurUuid = alarminfo.friendInfo.friend_uuid;

					btnAccept.gameObject.SetActive(true);
					btnGo.gameObject.SetActive(false);

					if(BQSingleton<BQSceneManager>.Instance.IsMainScene()) {
						// On the main scene, an open friends popup causes the friend list to be
						// requested again.
						if (UIFriendsPop.active.gameObject.activeInHierarchy)
							UIBaseScene.active.SendToServer_ReqFriendList();
					}
					break;
				case BQGlobal.eAlarmType.AT_LEVELUP:
					goPortrait.SetActive(false);
					imgAlarmIcon.gameObject.SetActive(true);
					imgAlarmIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.alarmicon_lvup;
					txtTitle.text = "Level Up!";
					txtComment.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("AlarmPop.LevelupComment"), alarminfo.nReachedLevel);
					curAlarmType = alarminfo.alarmType;

					btnAccept.gameObject.SetActive(false);
					btnGo.gameObject.SetActive(false);
					break;
				}

				txtSecs.text = nDuration.ToString() + "s";
				nElapsedTime = 0;

				// In a game scene the Go button is hidden for every alarm type.
				if (BQSingleton<BQSceneManager>.Instance.IsGameScene())
				{
					btnGo.gameObject.SetActive(false);
				}

				gameObject.SetActive(true);

				// Ticks once per second: with nDuration 4 the text reads 4s, 3s, 2s, 1s and 0s,
				// and the fourth tick stops it.
				InvokeRepeating("WaitingTick", 1f, 1f);

				BQSingleton<BQSoundManager>.Instance.PlaySfx("ui_top_small_message", false);
			}
		}
	}

	void WaitingTick()
	{
		nElapsedTime++;

		txtSecs.text = (nDuration - nElapsedTime).ToString() + "s";

		if (nElapsedTime == nDuration)
		{
			CancelInvoke("WaitingTick");
		}
	}

	public void OnGoBtn()
	{
		// Only mission alarms have a Go action; other types do nothing.
		switch (curAlarmType)
		{
			case BQGlobal.eAlarmType.AT_MISSION:
				// The head of the list is still the alarm on screen, because it is removed only on
				// hide.
				var alarminfo = BQSingleton<BQDataManager>.Instance.alarmList[0];
				UIMissionPop.active.strStartCategory = alarminfo.missionData.catagory;
				UIBaseScene.active.SendToServer_ReqMissionList();
				UIMissionPop.active.ActivePop();
				break;
		}
	}

	public void OnAcceptBtn()
	{
		if (!string.IsNullOrEmpty(strCurUuid))
			UIBaseScene.active.SendToServer_ReqFriendAns(true, strCurUuid);
	}

	public void OnAlarmPopShow()
	{
		anim.SetTrigger("AlarmMoveUp");
	}

	public void OnAlarmPopHide()
	{
		// The countdown is always stopped; hiding, removing the entry and restarting polling
		// happen only while an entry exists.
		CancelInvoke("WaitingTick");

		if (BQSingleton<BQDataManager>.Instance.alarmList.Count > 0)
		{
			gameObject.SetActive(false);

			curAlarmType = BQGlobal.eAlarmType.AT_NONE;
			strCurUuid = string.Empty;

			BQSingleton<BQDataManager>.Instance.alarmList.RemoveAt(0);

			// Polling restarts with no delay, so the next queued alarm is checked at once.
			InvokeRepeating("CheckAlarm", 0f, 0.1f);
		}
	}
}
