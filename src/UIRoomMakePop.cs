/*
 * Lets the player set up a new room: SetInfo restores the saved speed, player count and buy-in
 * from BQOption and lists the room types whose chip range contains the player's chips. Each buy-in
 * item's goSelected object holds the selection, which GetSelectedRoomType and GetSelectedRoomBlind
 * read back. OnMakeRoomBtn saves the choices to BQOption, stores the room request on BQDataManager
 * and switches to the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoomMakePop : UIBasePop
{
	public static UIRoomMakePop active = null;

	public Text txtMyChips;
	public ScrollRect scrollRect;
	public GameObject goBuyinListContents;
	public UIBuyinListItem uiBuyinListItem;
	public Toggle tglNormal;
	public Toggle tglFast;
	public Toggle tgl7Players;
	public Toggle tgl5Players;
	public Text txtNotAvailable;

	public override void Awake()
	{
		base.Awake();
		active = this; 
	}

	/// <summary>
	/// Saved values the code does not recognise leave the toggles as they were: "any" and "normal"
	/// select normal speed, a count of 0 or 7 selects seven players, and anything else changes
	/// nothing.
	/// </summary>
	public void SetInfo(bool bQuickJoinFailed)
	{
		txtMyChips.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.myUserInfo.chip, true);

		string roomSpeed = BQOption.strRoomSpeed;
		if (roomSpeed != null)
		{
			if (roomSpeed == "any" || roomSpeed == "normal")
			{
				tglNormal.isOn = true;
			}
			else if (roomSpeed == "fast")
			{
				tglFast.isOn = true;
			}
		}

		int numPlayers = BQOption.nRoomMaxPlayer;
		switch (numPlayers)
		{
			case 5: tgl5Players.isOn = true; break;
			case 7:
			case 0: tgl7Players.isOn = true; break;
		}

		SetBuyinList();

		// Shows the notice only when the caller reports a failed quick join; UIRoomListPop passes
		// false.
		if (bQuickJoinFailed)
		{
			txtNotAvailable.gameObject.SetActive(true);
		}
		else
		{
			txtNotAvailable.gameObject.SetActive(false);
		}
	}

	void SetBuyinList()
	{
		BQUtil.RemoveAllChildren(goBuyinListContents);

		// Uses the same chip-range rule as the room list popup: min_chip <= chip, and a max_chip
		// of 0 means no upper limit.
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
		{
			if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip
			&& (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip))
			{
				UIBuyinListItem listItem = Instantiate(uiBuyinListItem);
				listItem.transform.SetParent(goBuyinListContents.transform, false);
				listItem.transform.localScale = Vector3.one;
				listItem.SetInfo(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i]);
			}
		}

		// Runs after the items are built so the saved room type can be found among them.
		SelectSavedBuyin();
	}

	void SelectSavedBuyin()
	{
		// Selects the item whose room type equals the saved one and unselects every other item; if
		// none matches, the last item is selected and the list scrolls to 1. A match at index 0
		// scrolls to 0 and any other match to (i+1)/count, so index 1 of 4 gives 0.5.
		UIBuyinListItem[] buyins = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		bool bSelected = false;
		if (buyins != null && buyins.Length > 0)
		{
			for (int i = 0; i < buyins.Length; ++i)
			{
				if (buyins[i].GetRoomTypeId() == BQOption.nRoomType)
				{
					buyins[i].Select();
					bSelected = true;
					scrollRect.horizontalNormalizedPosition = (i == 0) ? 0 : ((float)(i + 1) / (float)buyins.Length);
				}
				else
				{
					buyins[i].Unselect();
				}
			}

			if (!bSelected)
			{
				buyins[buyins.Length - 1].Select();
				scrollRect.horizontalNormalizedPosition = 1f;
			}
		}
	}

	void SelectLastBuyin()
	{
	}

	public void UnselectAllBuyinItem()
	{
		UIBuyinListItem[] buyins = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		if (buyins != null && buyins.Length > 0)
		{
			for (int i = 0; i < buyins.Length; ++i)
			{
				buyins[i].Unselect();
			}
		}
	}

	public void OnMakeRoomBtn()
	{
		// With no selected item, the blind reads as 0 and this check passes.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.chip >= GetSelectedRoomBlind())
		{
			SaveSettings();

			BQSingleton<BQDataManager>.Instance.bMakeGameRoom = true;
			BQSingleton<BQDataManager>.Instance.nMakeGameRoomType = GetSelectedRoomType();
			BQSingleton<BQDataManager>.Instance.strMakeGameRoomSpeed = (tglNormal.isOn) ? "normal" : "fast";
			BQSingleton<BQDataManager>.Instance.nMakeGameRoomMaxPlayer = (tgl7Players.isOn) ? 7 : 5;
			// Clears the current room info and the tournament flag before the scene change.
			BQSingleton<BQDataManager>.Instance.curGameRoomInfo = null;
			BQSingleton<BQDataManager>.Instance.bTnmt = false;
			BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
		}
		else
		{
			UIBaseScene.active.ActiveOneBtnMessagePop("Not enough chips", null, true);
		}
	}

	/// <summary>
	/// Returns the room type id of the first item whose goSelected is active in the hierarchy, or 0
	/// when no item is selected.
	/// </summary>
	int GetSelectedRoomType()
	{
		int roomType = 0;
		UIBuyinListItem[] buyins = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		for (int i = 0; i < buyins.Length; ++i)
		{
			if (buyins[i].goSelected.activeInHierarchy)
			{
				roomType = buyins[i].GetRoomTypeId();
				break;
			}
		}

		return roomType;
	}

	/// <summary>
	/// Same lookup as GetSelectedRoomType, returning the blind instead.
	/// </summary>
	int GetSelectedRoomBlind()
	{
		int roomBlind = 0;
		UIBuyinListItem[] buyins = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		for (int i = 0; i < buyins.Length; ++i)
		{
			if (buyins[i].goSelected.activeInHierarchy)
			{
				roomBlind = buyins[i].GetRoomBlind();
				break;
			}
		}

		return roomBlind;
	}

	/// <summary>
	/// Writes the toggles and the selected buy-in to BQOption and has the lobby view refresh its
	/// shown speed and buy-in; if neither toggle of a pair is on, that stored value is left
	/// unchanged.
	/// </summary>
	void SaveSettings()
	{
		if (tglNormal.isOn)
		{
			BQOption.strRoomSpeed = "normal";
		}
		else if (tglFast.isOn)
		{
			BQOption.strRoomSpeed = "fast";
		}

		UIMainLobbyView.active.SetSavedSpeed();

		if (tgl7Players.isOn)
		{
			BQOption.nRoomMaxPlayer = 7;
		}
		else if (tgl5Players.isOn)
		{
			BQOption.nRoomMaxPlayer = 5;
		}

		BQOption.nRoomType = GetSelectedRoomType();

		UIMainLobbyView.active.SetSavedBuyin();
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
