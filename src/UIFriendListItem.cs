/*
 * Fills one friend row from a FriendInfo and handles its buttons: profile, ticket and joining the
 * friend's room. For an online friend, the SmartFox room is looked up to show its buy-in pot or
 * LOBBY, and Play is enabled only for a game room. OnPlayNowBtn checks the player's chips against
 * the room-type table and hands off to GoToGame. GoToGame stores the chosen room and mode in
 * BQDataManager, then changes scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Variables;

public class UIFriendListItem : MonoBehaviour {

	FriendInfo friendInfo = null;

	public Image imgPortrait;
	public Image imgVipLine;
	public Text txtNickname;
	public Text txtChips;
	public Text txtLevel;
	public Text txtRoomPot;
	public Text txtTicketSendReward;
	public Button btnPlay;
	public Button btnSendTicket;

	RoomInfo roomInfo = null;
	bool bPlayable = false;

	public void SetInfo(FriendInfo fi)
	{
		friendInfo = fi;

		if (fi == null)
			return;

		// The default sprite goes in first, so the row shows it whenever SetPortraitImage does not
		// replace it.
		imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
		BQSingleton<BQDataManager>.Instance.SetPortraitImage(fi.account, fi.IsFacebookUser(), fi.custom_photo_url, ref imgPortrait);

		imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
		txtNickname.text = fi.nick;
		txtChips.text = BQUtil.ConvertGoldstring(fi.chip);
		txtLevel.text = "Lv." + fi.level.ToString();
		txtTicketSendReward.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.nFriendTicketSendReward, false);
		// Play stays disabled unless the branch below finds the friend in a game room.
		btnPlay.interactable = false;

		if (fi.is_online)
		{
			Sfs2X.Entities.Room friendRoom = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(fi.friend_room_id);
			if (friendRoom != null)
			{
				if (friendRoom.IsGame)
				{
					long pot = 0;
					// A room without "buy_in" shows a pot of 0.
					UserVariable buyIn = friendRoom.GetVariable("buy_in");
					Sfs2X.Entities.Data.ISFSObject data = buyIn != null ? buyIn.GetSFSObjectValue() : null;
					if (data != null)
					{
						pot = data.GetLong("value");
					}

					txtRoomPot.text = BQUtil.ConvertGoldstring(pot) + " Room";
					btnPlay.interactable = true;
				}
				else
				{
					txtRoomPot.text = "LOBBY";
				}
			}
			else
			{
				txtRoomPot.text = "LOBBY";
			}
		}
		else
		{
			txtRoomPot.text = BQUtil.GetAgoString(fi.last_login_ago);
		}

		if (fi.is_sendable_ticket)
		{
			btnSendTicket.interactable = true;
		}
		else
		{
			btnSendTicket.interactable = false;
		}

		BQUtil.SetAlphaAllUIChildren(gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
	}

	public void SetSendableTicket(bool bFlag)
	{
		if (bFlag)
		{
			btnSendTicket.interactable = true;
		}
		else
		{
			btnSendTicket.interactable = false;
		}
	}

	public string GetNickname()
	{
		string result = string.Empty;

		if (friendInfo != null)
		{
			result = friendInfo.nick;
		}
		return result;
	}

	public string GetAccount()
	{
		string result = string.Empty;

		if (friendInfo != null)
		{
			result = friendInfo.account;
		}
		return result;
	}

	public void OnInfoBtn()
	{
		if (friendInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqProfileByFriendId(friendInfo.friend_id);
			UIOtherUserInfoPop.active.ActivePop();
		}
	}

	public void OnPlayNowBtn()
	{
		Sfs2X.Entities.Room friendRoom = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(friendInfo.friend_room_id);
		// Both fields are reset on each press because GoToGame, possibly called later from a
		// popup, reads whatever the last press left.
		roomInfo = null;
		bPlayable = false;

		if (friendRoom != null)
		{
			roomInfo = new RoomInfo(friendRoom);

			// 들어갈 수 있는지 여부를 판단한다.
			for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
			{
				// A room type qualifies when min_chip <= chips, max_chip is 0 (no upper limit) or
				// at least chips, and its id equals the room's type. For example, 5000 chips
				// against min 1000 and max 0 qualifies if the ids match.
				if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
				{
					if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 ||
						BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
					{
						if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].roomtype_id == roomInfo.room_type)
						{
							bPlayable = true;
							break;
						}
					}
				}
			}

			if (bPlayable)
			{
				if (roomInfo.userCount < roomInfo.max_player)
				{
					GoToGame();
				}
				else
				{
					bPlayable = false;
					UIBaseScene.active.ActiveOneBtnMessagePop(
						SmartLocalization.LanguageManager.Instance.GetTextValue("FriendListItem.Popup.FullPlayer"),
						null, true);
				}
			}
			else
			{
				// Out of chip range, the two-button popups still offer GoToGame, which then enters
				// with bPlayable false. A room type missing from the table shows nothing.
				Xl_RoomType.Data roomType = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(roomInfo.room_type);
				if (roomType != null)
				{
					if (roomType.min_chip > BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
					{
						UIBaseScene.active.ActiveTwoBtnMessagePop(
							SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListItem.Popup.TooLittleChips"),
							GoToGame);
					}
					else if (roomType.max_chip != 0 && roomType.max_chip < BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
					{
						UIBaseScene.active.ActiveTwoBtnMessagePop(
							SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListItem.Popup.TooMuchChips"),
							GoToGame);
					}
				}
			}
		}
	}

	void GoToGame()
	{
		BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
		BQSingleton<BQDataManager>.Instance.curGameRoomInfo = roomInfo;
		// Spectator mode is derived from bPlayable, so the chip check above decides whether the
		// player joins as a player or as a spectator.
		BQSingleton<BQDataManager>.Instance.bAsSpectator = !bPlayable;
		BQSingleton<BQDataManager>.Instance.bTnmt = false;
		BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
	}

	public void OnTicketBtn()
	{
		if (friendInfo != null)
		{
			// A ticket is requested only while the daily count is above zero, and the count is not
			// lowered here.
			if (BQSingleton<BQDataManager>.Instance.dailyTicketInfo.ticket_left > 0)
			{
				UIBaseScene.active.SendToServer_ReqSendFriendTicket(friendInfo.friend_uuid);
			}
			else
			{
				UIBaseScene.active.ActiveOneBtnMessagePop(
					SmartLocalization.LanguageManager.Instance.GetTextValue("Error.TicketSendFail2"),
					null, true);
			}
		}
	}
}
