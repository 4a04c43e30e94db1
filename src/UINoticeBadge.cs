/*
 * Shows or hides a notification badge according to one rule picked by badgeType, polling shared
 * state in the BQDataManager singleton. Start caches the badge's child Text and schedules
 * CheckNotice. Each pass evaluates the rule and calls one of three helpers, which toggle the
 * badge's own GameObject and, for counted rules, show a number in the cached Text. Flag rules read
 * alert booleans, while counted rules tally list entries on every pass, so nothing but the Text
 * reference is kept between passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINoticeBadge : MonoBehaviour
{
	/// <summary>
	/// 알림 뱃지 타입
	/// </summary>
	public eNoticeBadgeType badgeType = eNoticeBadgeType.NBT_NONE;

	/// <summary>
	/// 개수 TEXT
	/// </summary>
	private Text txtAmount = null;

	void Start()
	{
		// An NBT_NONE badge is hidden once and never polled.
		if (this.badgeType == eNoticeBadgeType.NBT_NONE)
		{
			HideBadge();
		}
		else
		{
			// GetComponentInChildren searches this object and its children and, by default, skips
			// inactive ones. A Text that is inactive at this point leaves txtAmount null, and
			// counted badges then show without a number.
			txtAmount = this.gameObject.GetComponentInChildren<Text>();
			
			// Runs every 0.5 s. HideBadge deactivates this GameObject, but InvokeRepeating goes on
			// while it is inactive, so a hidden badge comes back when its rule holds again.
			InvokeRepeating("CheckNotice", 0f, 0.5f);
		}
	}

	/// <summary>
	/// 알림 여부 확인 후 표시.
	/// </summary>
	public void CheckNotice()
	{
		switch (badgeType)
		{
			#region 메인 로비 좌측 보너스 버튼
			// Hidden while the left menu's alpha is exactly 1; any lower alpha lets the time-bonus
			// test decide.
			case eNoticeBadgeType.NBT_NOTICE_CORNER_MENU_BUTTON:
				// 메뉴가 열려 있으면 알림을 숨김.
				if (UIMainLobbyView.active.cvLeftMenuContents.alpha == 1f)
				{
					HideBadge();
				}
				else 
				{
					// 타임보너스 횟수가 남았을 경우 알림을 표시.
					if (BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in < 0)
					{
						// Only a negative time_bonus_resets_in shows the badge; zero or any
						// positive value hides it. The event and time-bonus cases below use the
						// same test.
						ShowBadgeWithoutAmount();
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 좌측 Event 버튼.
			// Shown when either rule holds: spins left today (count below max, e.g. 2 of 3) or the
			// time-bonus test above.
			case eNoticeBadgeType.NBT_EVENT_BUTTON:
				// 휠보너스나 타임보너스가 가능하면 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count < BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max ||
					BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in < 0
				)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 이벤트 Tab - 휠보너스 버튼
			case eNoticeBadgeType.NBT_WHEEL_BONUS_BUTTON:
				// 휠보너스가 가능하면 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count < BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 이벤트 Tab - 타임보너스 버튼
			case eNoticeBadgeType.NBT_TIME_BONUS_BUTTON:
				// 타임보너스가 가능하면 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in < 0)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 상점 버튼
			// The shop button lights up for any of the three shop flags; each shop tab below
			// checks only its own flag.
			case eNoticeBadgeType.NBT_SHOP_BUTTON:
				// 뉴 아이템이 등록(알림)되어 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_chip_shop_alert ||
					BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_dia_shop_alert ||
					BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_ticket_shop_alert)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 상점 버튼 - 칩 TAB
			case eNoticeBadgeType.NBT_SHOP_CHIP_TAB:
				// 뉴 아이템이 등록(알림)되어 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_chip_shop_alert)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 상점 버튼 - 보석 TAB
			case eNoticeBadgeType.NBT_SHOP_DIAMOND_TAB:
				// 뉴 아이템이 등록(알림)되어 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_dia_shop_alert)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 상점 버튼 - 이용권 TAB
			case eNoticeBadgeType.NBT_SHOP_TICKET_TAB:
				// 뉴 아이템이 등록(알림)되어 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert.has_ticket_shop_alert)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 보관함 버튼.
			// The box, friends and mission buttons each rely on one alert flag, while their tabs
			// count list entries themselves.
			case eNoticeBadgeType.NBT_BOX_BUTTON:
				// 안 읽은 메세지가 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.alert_depo)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 보관함 TAB - 메세지 TAB.
			case eNoticeBadgeType.NBT_BOX_MESSAGE_TAB:
				// 안 읽은 메세지가 있을 경우 알림을 표시.
				{
					int nUnreadCount = 0;
					// Counts messages with read_check false; 3 unread out of 10 shows "3".
					for (int i = 0; i < BQSingleton<BQDataManager>.Instance.myMessageList.Count; ++i)
					{
						if (!BQSingleton<BQDataManager>.Instance.myMessageList[i].read_check)
						{
							nUnreadCount++;
						}
					}
					// Only a positive count shows the badge, so an empty list hides it; the other
					// counted cases do the same.
					if (nUnreadCount > 0)
					{
						ShowBadgeWithAmount(nUnreadCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 보관함 TAB - 선물 TAB
			// Every gift in the list counts, with no read filter, so 4 gifts show "4".
			case eNoticeBadgeType.NBT_BOX_GIFT_TAB:
				// 안 읽은 선물이 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.myGiftList.Count > 0)
				{
					ShowBadgeWithAmount(BQSingleton<BQDataManager>.Instance.myGiftList.Count);
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 보관함 TAB - 아이템 TAB
			case eNoticeBadgeType.NBT_BOX_ITEM_TAB:
				break;
			#endregion
			#region 친구 버튼.
			case eNoticeBadgeType.NBT_FRIENDS_BUTTON:
				// 친구 요청이 있을 경우 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.alert_friend)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 친구 TAB - 내 친구 TAB.
			case eNoticeBadgeType.NBT_FRIENDS_MY_TAB:
				break;
			#endregion
			#region 친구 TAB - 신청함 TAB
			// Every entry in friendRequestedList counts toward the number shown.
			case eNoticeBadgeType.NBT_FRIENDS_REQUEST_TAB:
				// 친구 요청을 하나라도 받았으면 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.friendRequestedList.Count > 0)
				{
					ShowBadgeWithAmount(BQSingleton<BQDataManager>.Instance.friendRequestedList.Count);
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 친구 TAB - 추천 TAB
			case eNoticeBadgeType.NBT_FRIENDS_RECOMMENDED_TAB:
				break;
			#endregion
			#region 친구 TAB - 초대 TAB
			case eNoticeBadgeType.NBT_FRIENDS_INVITE_TAB:
				// 초대 보너스를 수령할 수 있으면 알림을 표시.
				{
					int nClaimableCount = 0;
					// A tier counts as claimable when invite_count_total has reached its invite
					// threshold and IsRewardGot reports its ind as not yet rewarded. With 7
					// invites and tiers at 5 and 10, only the 5 tier qualifies, giving 1 if its
					// reward is untaken and 0 if taken.
					for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data.Count; ++i)
					{
						if (BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total >= BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i].invite)
						{
							bool bIsRewarded = BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.IsRewardGot(BQSingleton<BQDataManager>.Instance.xlFacebookInvite.data[i].ind);
							if (bIsRewarded == false)
							{
								nClaimableCount++;
							}
						}
					}
					if (nClaimableCount > 0)
					{
						ShowBadgeWithAmount(nClaimableCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 미션 버튼.
			case eNoticeBadgeType.NBT_MISSION_BUTTON:
				// 완료했는데 보상을 받지 않은 경우가 있으면 알림을 표시.
				if (BQSingleton<BQDataManager>.Instance.alertInfo.alert_quest)
				{
					ShowBadgeWithoutAmount();
				}
				else
				{
					HideBadge();
				}
				break;
			#endregion
			#region 미션 PLAY TAB
			case eNoticeBadgeType.NBT_MISSION_PLAY_TAB:
				// 완료했는데 보상을 받지 않은 경우가 있으면 알림을 표시.
				{
					int nUnclaimedCount = 0;
					// Counts missions that are completed but not rewarded; a rewarded mission or
					// an incomplete one adds nothing.
					for(int i=0; i<BQSingleton<BQDataManager>.Instance.missionPlayList.Count; ++i)
					{
						if(BQSingleton<BQDataManager>.Instance.missionPlayList[i].is_completed == true &&
						   BQSingleton<BQDataManager>.Instance.missionPlayList[i].is_rewarded == false	
						   )
						{
							nUnclaimedCount++;
						}
					}
					if(nUnclaimedCount > 0)
					{
						ShowBadgeWithAmount(nUnclaimedCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 미션 MONEY TAB
			case eNoticeBadgeType.NBT_MISSION_MONEY_TAB:
				{
					int nUnclaimedCount = 0;
					// Money, Social and Others count, as Play does, completed missions whose reward has not
					// been taken.
					for(int i=0; i<BQSingleton<BQDataManager>.Instance.missionMoneyList.Count; ++i)
					{
						if(BQSingleton<BQDataManager>.Instance.missionMoneyList[i].is_completed == true && BQSingleton<BQDataManager>.Instance.missionMoneyList[i].is_rewarded == false)
						{
							nUnclaimedCount++;
						}
					}
					if(nUnclaimedCount > 0)
					{
						ShowBadgeWithAmount(nUnclaimedCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 미션 SOCIAL TAB
			case eNoticeBadgeType.NBT_MISSION_SOCIAL_TAB:
				{
					int nUnclaimedCount = 0;
					for(int i=0; i<BQSingleton<BQDataManager>.Instance.missionSocialList.Count; ++i)
					{
						if(BQSingleton<BQDataManager>.Instance.missionSocialList[i].is_completed == true && BQSingleton<BQDataManager>.Instance.missionSocialList[i].is_rewarded == false)
						{
							nUnclaimedCount++;
						}
					}
					if(nUnclaimedCount > 0)
					{
						ShowBadgeWithAmount(nUnclaimedCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			#region 미션 OTHERS TAB
			case eNoticeBadgeType.NBT_MISSION_OTHERS_TAB:
				{
					int nUnclaimedCount = 0;
					for(int i=0; i<BQSingleton<BQDataManager>.Instance.missionOthersList.Count; ++i)
					{
						if(BQSingleton<BQDataManager>.Instance.missionOthersList[i].is_completed == true && BQSingleton<BQDataManager>.Instance.missionOthersList[i].is_rewarded == false)
						{
							nUnclaimedCount++;
						}
					}
					if(nUnclaimedCount > 0)
					{
						ShowBadgeWithAmount(nUnclaimedCount);
					}
					else
					{
						HideBadge();
					}
				}
				break;
			#endregion
			// Any type without a case here, NBT_NONE included, hides the badge.
			default:
				HideBadge();
				break;
		}
	}

	private void ShowBadgeWithoutAmount()
	{
		if (txtAmount != null)
		{
			// The count Text is hidden so a flag-only badge shows just its marker.
			this.txtAmount.gameObject.SetActive(false);
		}
		this.gameObject.SetActive(true);
	}

	private void ShowBadgeWithAmount(int nAmount)
	{

		if (txtAmount != null)
		{
			this.txtAmount.gameObject.SetActive(true);
			// Counts above 99 show as "99", so 150 reads "99" while 42 reads "42".
			this.txtAmount.text = (nAmount > 99) ? "99" : nAmount.ToString();
		}
		this.gameObject.SetActive(true);
	}

	private void HideBadge()
	{
		// Deactivating the badge's own GameObject also hides its children, including the count
		// Text.
		this.gameObject.SetActive(false);
	}
}
