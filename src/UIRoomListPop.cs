/*
 * Shows the game rooms the SmartFox client currently knows, filtered by the rookie, expert and
 * master toggles and sortable by five columns. OnToggleValueChanged with true starts _SetInfo,
 * which resets the sort, rebuilds gameRoomList through SetGameRoomList and starts
 * UpdateRoomListbox. The refresh button does the same but keeps the current sort, and the sort
 * buttons only reorder the list already gathered. UpdateRoomListbox sorts through SortRoomList,
 * which also relabels the column headers, then creates one row per frame, with nListing letting a
 * newer listing cancel an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;

using Sfs2X.Entities.Variables;

public class UIRoomListPop : UIBasePop
{
	/// <summary>
	/// Set in Awake so other screens can reach the popup; the last instance to wake overwrites it.
	/// </summary>
	public static UIRoomListPop active = null;

	public GameObject goRoomList;
	public UIRoomListItem uiRoomListItem;

	public Text txtRoomIdSortBtn;
	public Text txtBlindSortBtn;
	public Text txtModeSortBtn;
	public Text txtSpeedSortBtn;
	public Text txtPlayersSortBtn;

	public Toggle tglRookie;
	public Toggle tglExpert;
	public Toggle tglMaster;

	public Color32 fntColorSelected = BQGlobal.fntColorYellow1;
	public Color32 fntColorUnselected = BQGlobal.fntColorGray2;

	/// <summary>
	/// Current column and direction; RLST_NONE leaves the rooms in the order they were gathered and
	/// puts no arrow on any header.
	/// </summary>
	BQGlobal.eRoomListSortType curSortType;

	/// <summary>
	/// Filtered snapshot of the game rooms, refilled only by SetGameRoomList, so a sort click
	/// reorders this snapshot rather than re-reading the client's room list.
	/// </summary>
	List<Room> gameRoomList = new List<Room>();
	/// <summary>
	/// Generation counter for UpdateRoomListbox, where each call takes the next value: a first
	/// listing gets 1, a sort click during it makes it 2, and listing 1 then finds 1 != 2 after its
	/// next yielded row.
	/// </summary>
	int nListing = 0;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	/// <summary>
	/// Besides the placement request, this only picks the class toggle from the player's room class
	/// and builds no list itself; Unity's Toggle raises no value-changed event if the chosen toggle
	/// is already on. An unrecognised class falls back to rookie.
	/// </summary>
	public void SetInfo()
	{
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterRoomList");

		string className = BQSingleton<BQDataManager>.Instance.GetMyRoomClass();
		switch (className)
		{
			case "ROOKIE": tglRookie.isOn = true; break;
			case "EXPERT": tglExpert.isOn = true; break;
			case "MASTER": tglMaster.isOn = true; break;
			default: tglRookie.isOn = true; break;
		}
	}

	/// <summary>
	/// Shows the progress indicator and yields one frame so it can appear, then rebuilds with the
	/// sort reset. The indicator is hidden as soon as the listing coroutine starts, while its rows
	/// keep arriving over later frames.
	/// </summary>
	IEnumerator _SetInfo()
	{
		BQPlugin.ShowProgress(true, string.Empty);
		yield return 0;

		curSortType = BQGlobal.eRoomListSortType.RLST_NONE;
		SetGameRoomList();
		StartCoroutine(UpdateRoomListbox());

		BQPlugin.ShowProgress(false, string.Empty);
	}

	/// <summary>
	/// Re-reads the client's room list under the current toggles but keeps curSortType, so the new
	/// rows come out in the same column order.
	/// </summary>
	public void RefreshList()
	{
		SetGameRoomList();
		StartCoroutine(UpdateRoomListbox());
	}

	// 게임방 리스트 구성
	void SetGameRoomList()
	{
		gameRoomList.Clear();

		// Walks the client's room list in its own order, which is the order that remains when
		// curSortType is RLST_NONE.
		for (int i = 0; i < BQSingleton<BQNetManager>.Instance.smartFox.RoomList.Count; ++i)
		{
			// 로비 제외
			if (BQSingleton<BQNetManager>.Instance.smartFox.RoomList[i].IsGame)
			{
				// 바이인 타입을 이용하여 리스트 추가
				int roomType = BQSingleton<BQNetManager>.Instance.smartFox.RoomList[i].GetVariable("room_type").GetIntValue();
				// A room_type with no entry in the room-type table gives null, and that room is
				// left out of the list.
				Xl_RoomType.Data data = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(roomType);
				if (data != null)
				{
					// A room is kept only if its class matches a toggle that is on; for example,
					// an EXPERT room appears only while tglExpert is on, and with several toggles
					// on their classes are combined.
					if ((tglRookie.isOn && data.room_class == "ROOKIE")
						|| (tglExpert.isOn && data.room_class == "EXPERT")
						|| (tglMaster.isOn && data.room_class == "MASTER"))
					{
						gameRoomList.Add(BQSingleton<BQNetManager>.Instance.smartFox.RoomList[i]);
					}
				}
			}
		}
	}

	// 게임방 리스트 정렬 버튼의 문구 설정
	void SetSortBtnText()
	{
		// All five labels are reset from localisation first, so the arrow from an earlier sort
		// disappears and only the current column carries one.
		txtRoomIdSortBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListPop.Sort.RoomId");
		txtBlindSortBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListPop.Sort.Blind");
		txtModeSortBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListPop.Sort.Mode");
		txtSpeedSortBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListPop.Sort.Speed");
		txtPlayersSortBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("RoomListPop.Sort.Players");

		switch (curSortType)
		{
			case BQGlobal.eRoomListSortType.RLST_NONE:
				break;
			case BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC:
				// ▲ marks each _ASC sort and ▼ each _DES sort, on the header of the column being
				// sorted.
				txtRoomIdSortBtn.text += "▲";
				break;
			case BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES:
				txtRoomIdSortBtn.text += "▼";
				break;
			case BQGlobal.eRoomListSortType.RLST_BLIND_ASC:
				txtBlindSortBtn.text += "▲";
				break;
			case BQGlobal.eRoomListSortType.RLST_BLIND_DES:
				txtBlindSortBtn.text += "▼";
				break;
			case BQGlobal.eRoomListSortType.RLST_MODE_ASC:
				txtModeSortBtn.text += "▲";
				break;
			case BQGlobal.eRoomListSortType.RLST_MODE_DES:
				txtModeSortBtn.text += "▼";
				break;
			case BQGlobal.eRoomListSortType.RLST_SPEED_ASC:
				txtSpeedSortBtn.text += "▲";
				break;
			case BQGlobal.eRoomListSortType.RLST_SPEED_DES:
				txtSpeedSortBtn.text += "▼";
				break;
			case BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC:
				txtPlayersSortBtn.text += "▲";
				break;
			case BQGlobal.eRoomListSortType.RLST_PLAYERS_DES:
				txtPlayersSortBtn.text += "▼";
				break;
		}
	}

	// 게임방 리스트 텍스트 갱신
	IEnumerator UpdateRoomListbox()
	{
		// Sorting runs before the children are rebuilt, so every refresh, including a sort click,
		// redraws the whole list; a listing still running stops at its next row.
		int nThisListing = ++nListing;
		SortRoomList();

		BQUtil.RemoveAllChildren(goRoomList);

		if (gameRoomList.Count > 0)
		{
			for (int i = 0; i < gameRoomList.Count; ++i)
			{
				// gameRoomList is filled with game rooms only, so this check confirms the flag
				// again at listing time.
				if (gameRoomList[i].IsGame)
				{
					// Each row gets a RoomInfo built from its Room; SetParent with false keeps the
					// prefab's local layout, and the scale is reset to one.
					UIRoomListItem listItem = Instantiate(uiRoomListItem);
					listItem.transform.SetParent(goRoomList.transform, false);
					listItem.transform.localScale = Vector3.one;
					listItem.SetInfo(new RoomInfo(gameRoomList[i]));

					// Yields after each row, so N rooms take N frames to appear in full.
					yield return 0;
					if (nThisListing != nListing)
						yield break;
				}
			}
		}
	}

	/// <summary>
	/// A column's direction cycles on clicks: the first click, or a click after another column was
	/// sorted, sorts descending, and each further click flips between ASC and DES. The other four
	/// sort handlers follow the same pattern on their own column.
	/// </summary>
	public void OnSortRoomIdBtn()
	{
		if (curSortType == BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES)
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC;
		}
		else
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES;
		}

		StartCoroutine(UpdateRoomListbox());
	}

	/// <summary>
	/// Same cycle as the room id button, applied to the buy_in value.
	/// </summary>
	public void OnSortBlindBtn()
	{
		if (curSortType == BQGlobal.eRoomListSortType.RLST_BLIND_DES)
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_BLIND_ASC;
		}
		else
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_BLIND_DES;
		}

		StartCoroutine(UpdateRoomListbox());
	}

	public void OnSortModeBtn()
	{
		if (curSortType == BQGlobal.eRoomListSortType.RLST_MODE_DES)
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_MODE_ASC;
		}
		else
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_MODE_DES;
		}

		StartCoroutine(UpdateRoomListbox());
	}

	public void OnSortSpeedBtn()
	{
		if (curSortType == BQGlobal.eRoomListSortType.RLST_SPEED_DES)
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_SPEED_ASC;
		}
		else
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_SPEED_DES;
		}

		StartCoroutine(UpdateRoomListbox());
	}

	public void OnSortPlayersBtn()
	{
		if (curSortType == BQGlobal.eRoomListSortType.RLST_PLAYERS_DES)
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC;
		}
		else
		{
			curSortType = BQGlobal.eRoomListSortType.RLST_PLAYERS_DES;
		}

		StartCoroutine(UpdateRoomListbox());
	}

	public void OnRefreshBtn()
	{
		RefreshList();
	}

	/// <summary>
	/// Opens the search popup through its static active instance.
	/// </summary>
	public void OnSearchBtn()
	{
		UIRoomSearchPop.active.ActivePop();
	}

	/// <summary>
	/// While tournament matching is on, a confirm popup appears instead, and its continue button
	/// leaves the tournament queue. Otherwise the create popup opens only if at least one room
	/// type's chip range contains the player's chips.
	/// </summary>
	public void OnMakeRoomBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching == true)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"), ContinueCallback, true, SmartLocalization.LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
		}
		else
		{
			bool bAvailable = false;
			for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
			{
				// A room type fits when min_chip <= chip and max_chip is either 0 (no upper limit)
				// or at least chip; for example, min 1000 and max 0 fit 5000 chips.
				// UIRoomMakePop.SetBuyinList lists types by the same rule, so the popup opens with
				// at least one buy-in.
				if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip
				&& (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip))
				{
					bAvailable = true;
					break;
				}
			}

			if (bAvailable == true)
			{
				// Passing false hides the popup's not-available notice.
				UIRoomMakePop.active.ActivePop();
				UIRoomMakePop.active.SetInfo(false);
			}
			else
			{
				UIBaseScene.active.ActiveOneBtnMessagePop("Not Enough Chips", null, true);
			}
		}
	}

	void ContinueCallback()
	{
		// 계속하기 하면 무조건 토너먼트 큐 나감
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(GetType().Name);
	}

	/// <summary>
	/// Only the event with bOn true starts a rebuild; a toggle turning off does nothing here.
	/// </summary>
	public void OnToggleValueChanged(bool bOn)
	{
		if (bOn)
		{
			StartCoroutine(_SetInfo());
		}
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}

	// 게임방 리스트 정렬. 구현이 헬일이다
	void SortRoomList()
	{
		// Each case installs its own comparator; RLST_NONE matches no case and keeps the gathered
		// order. Ids and user counts are compared explicitly so each comparator returns -1, 0 or
		// 1.
		switch (curSortType)
		{
			case BQGlobal.eRoomListSortType.RLST_ROOM_ID_ASC:
				gameRoomList.Sort(
					(x, y) =>
					{
						if (x.Id == y.Id)
						{
							return 0;
						}
						else if (x.Id > y.Id)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_ROOM_ID_DES:
				gameRoomList.Sort(
					(x, y) =>
					{
						if (x.Id == y.Id)
						{
							return 0;
						}
						else if (x.Id < y.Id)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_BLIND_ASC:
				gameRoomList.Sort(
					(x, y) =>
					{
						// A room whose buy_in object is null counts as 0; for example, buy-ins of
						// 500, null and 200 sort ascending as null, 200, 500.
						long x_buyIn = 0;
						ISFSObject x_buyInObj = x.GetVariable("buy_in").GetSFSObjectValue();
						if (x_buyInObj != null)
						{
							x_buyIn = x_buyInObj.GetLong("value");
						}
						long y_buyIn = 0;
						ISFSObject y_buyInObj = y.GetVariable("buy_in").GetSFSObjectValue();
						if (y_buyInObj != null)
						{
							y_buyIn = y_buyInObj.GetLong("value");
						}

						if (x_buyIn == y_buyIn)
						{
							return 0;
						}
						else if (x_buyIn > y_buyIn)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_BLIND_DES:
				gameRoomList.Sort(
					(x, y) =>
					{
						long x_buyIn = 0;
						ISFSObject x_buyInObj = x.GetVariable("buy_in").GetSFSObjectValue();
						if (x_buyInObj != null)
						{
							x_buyIn = x_buyInObj.GetLong("value");
						}
						long y_buyIn = 0;
						ISFSObject y_buyInObj = y.GetVariable("buy_in").GetSFSObjectValue();
						if (y_buyInObj != null)
						{
							y_buyIn = y_buyInObj.GetLong("value");
						}

						if (x_buyIn == y_buyIn)
						{
							return 0;
						}
						else if (x_buyIn < y_buyIn)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_MODE_ASC:
				gameRoomList.Sort(
					(x, y) =>
					{
						// Mode and speed are compared as plain strings with culture-sensitive
						// CompareTo, not by any numeric rank.
						string x_mode = x.GetVariable("mode").GetStringValue();
						string y_mode = y.GetVariable("mode").GetStringValue();
						return x_mode.CompareTo(y_mode) * -1;
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_MODE_DES:
				gameRoomList.Sort(
					(x, y) =>
					{
						string x_mode = x.GetVariable("mode").GetStringValue();
						string y_mode = y.GetVariable("mode").GetStringValue();
						return x_mode.CompareTo(y_mode);
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_SPEED_ASC:
				gameRoomList.Sort(
					(x, y) =>
					{
						string x_speed = x.GetVariable("speed").GetStringValue();
						string y_speed = y.GetVariable("speed").GetStringValue();
						return x_speed.CompareTo(y_speed) * -1;
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_SPEED_DES:
				gameRoomList.Sort(
					(x, y) =>
					{
						string x_speed = x.GetVariable("speed").GetStringValue();
						string y_speed = y.GetVariable("speed").GetStringValue();
						return x_speed.CompareTo(y_speed);
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_PLAYERS_ASC:
				gameRoomList.Sort(
					(x, y) =>
					{
						if (x.UserCount == y.UserCount)
						{
							return 0;
						}
						else if (x.UserCount > y.UserCount)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
			case BQGlobal.eRoomListSortType.RLST_PLAYERS_DES:
				gameRoomList.Sort(
					(x, y) =>
					{
						if (x.UserCount == y.UserCount)
						{
							return 0;
						}
						else if (x.UserCount < y.UserCount)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
				);
				break;
		}

		// Labels are refreshed after sorting so the header arrow matches the order of the rows
		// built next.
		SetSortBtnText();
	}

	/// <summary>
	/// Finds the listed row with the given room id and presses its button, first match only. Rows
	/// appear one per frame, so a room that is not listed yet, or that was filtered out, is not
	/// found and nothing happens.
	/// </summary>
	public void OnContinueRoomEnter(int nRoomId)
	{
		UIRoomListItem[] listItem = goRoomList.GetComponentsInChildren<UIRoomListItem>();
		if (listItem != null)
		{
			for (int i = 0; i < listItem.Length; ++i)
			{
				if (listItem[i].GetRoomId() == nRoomId)
				{
					listItem[i].OnBtn();
					break;
				}
			}
		}
	}
}
