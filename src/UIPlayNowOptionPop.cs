using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Quick-join settings: speed, table size and a buy-in list limited to rooms the player's chips
/// allow.
/// </summary>
public class UIPlayNowOptionPop : UIBasePop
{
	/// <summary>
	/// 보유 칩 개수 TEXT
	/// </summary>
	public Text txtMyChips;
	
	/// <summary>
	/// 바이인 목록 ScrollView
	/// </summary>
	public ScrollRect scrollRect;

	/// <summary>
	/// 바이인 목록 Parent GameObject
	/// </summary>
	public GameObject goBuyinListContents;

	/// <summary>
	/// 바이인 Template
	/// </summary>
	public UIBuyinListItem uiBuyinListItem;

	/// <summary>
	/// 게임 속도 '일반' Radio Toggle
	/// </summary>
	public Toggle tglNormal;

	/// <summary>
	/// 게임 속도 '빠름' Radio Toggle
	/// </summary>
	public Toggle tglFast;

	/// <summary>
	/// 게임 속도 '상관없음' Radio Toggle
	/// </summary>
	public Toggle tglAnySpeed;

	/// <summary>
	/// 게임 참여 인원 '7인' Radio Toggle
	/// </summary>
	public Toggle tgl7Players;

	/// <summary>
	/// 게임 참여 인원 '2~5인' Radio Toggle
	/// </summary>
	public Toggle tgl5Players;

	/// <summary>
	/// 게임 참여 인원 '상관없음' Radio Toggle
	/// </summary>
	public Toggle tglAnyPlayers;

	public static UIPlayNowOptionPop active = null;

	public override void Awake()
	{
		base.Awake();

		active = this;
	}
	
	public void SetInfo () 
	{
		// 내가 보유한 칩 개수 표시
		txtMyChips.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.myUserInfo.chip, true);

		// 옵션 토글에 저장된 값 적용.
		switch(BQOption.strRoomSpeed)
		{
		case "normal":
			this.tglNormal.isOn = true;
			break;
		case "fast":
			this.tglFast.isOn = true;
			break;
		case "any":
			this.tglAnySpeed.isOn = true;
			break;
		}

		// 0 means any number of players. Other values leave every toggle as it was.
		switch(BQOption.nRoomMaxPlayer)
		{
		case 0:
			this.tglAnyPlayers.isOn = true;
			break;
		case 5:
			this.tgl5Players.isOn = true;
			break;
		case 7:
			this.tgl7Players.isOn = true;
			break;
		}

		SetBuyinList();
	}

	/// <summary>
	/// 내가 입장 가능한 바이인 리스트 등록.
	/// </summary>
	void SetBuyinList()
	{
		// 기존에 표시되었던 바이인 리스트를 지움.
		BQUtil.RemoveAllChildren(goBuyinListContents);

		// 내가 가진 칩으로 입장할 수 있는 바이인 목록을 추가함.
		// XL_RoomType은 ID 순으로 등록되어 있기 때문에 ID 순으로 표시됨.
		for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
		{
			// 입장할 수 있으면 바이인 목록에 추가.
			if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
			{
				// max_chip이 0이면 상한 없음.
				if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 ||
					BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
				{
					// 바이인 추가
					UIBuyinListItem listItem = Instantiate(uiBuyinListItem);
					// worldPositionStays is false so the item takes the layout's local space.
					listItem.transform.SetParent(goBuyinListContents.transform, false);
					listItem.transform.localScale = Vector3.one;
					listItem.SetInfo(BQSingleton<BQDataManager>.Instance.xlRoomType.data[i]);
				}
			}
		}

		SelectSavedBuyin();
		
	}

	/// <summary>
	/// 이전에 선택해둔 바이인 항목을 선택하여 표시.
	/// </summary>
	void SelectSavedBuyin()
	{
		UIBuyinListItem[] arrItems = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		
		bool bSelected = false;
		
		if(arrItems != null && arrItems.Length > 0)
		{
			for(int i=0; i<arrItems.Length; ++i)
			{
				if(arrItems[i].GetRoomTypeId() == BQOption.nRoomType)
				{
					arrItems[i].Select();
					bSelected = true;
					
					// The first match moves the scroll to 0; index i moves it to (i+1)/n. For
					// example, i=2 of 5 gives 0.6, and the last index gives 1.
					scrollRect.horizontalNormalizedPosition = (i == 0) ? 0f : (float)(i+1) / (float)arrItems.Length;
				}
				else
				{
					arrItems[i].Unselect();
				}
			}
			
			// 이전에 선택해둔게 없으면 가장 좋은 바이인을 표시.
			if(bSelected == false)
			{
				// With no saved match, the last item is selected, which is the highest ID allowed.
				arrItems[arrItems.Length - 1].Select();
				scrollRect.horizontalNormalizedPosition = 1f;
			}
		}
	}

	/// <summary>
	/// These handlers do nothing. Toggle states are read only in SaveSettings, when Enter is
	/// pressed.
	/// </summary>
	public void OnNormalValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void OnFastValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void OnAnySpeedValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void On7PlayersValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void On5PlayersValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void OnAnyPlayersValueChanged(bool bOn)
	{
		if(bOn)
		{
		}
	}

	public void UnselectAllBuyinItem()
	{
		UIBuyinListItem[] arrItems = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		
		if(arrItems != null && arrItems.Length > 0)
		{
			for(int i=0; i<arrItems.Length; ++i)
			{
				arrItems[i].Unselect();
			}
		}
	}

	public void OnEnterBtn()
	{
		// While waiting for a tournament match, the player is asked to leave that queue instead of
		// joining.
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body"), ContinueCallback, true, LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
		}
		else
		{
			// 보유한 칩이 진행하려는 방 바이인보다 큰 경우에만 실행.
			if(BQSingleton<BQDataManager>.Instance.myUserInfo.chip >= GetSelectedRoomBlind())
			{
				// Settings are saved before the join request is sent.
				SaveSettings();
				UIBaseScene.active.SendToServer_ReqQuickJoinRoom();
				ClearPop();
			}
			else
			{
				UIBaseScene.active.ActiveOneBtnMessagePop("Not enough chips", null, true, string.Empty);
			}
		}
	}

	void ContinueCallback()
	{
		UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(this.GetType().Name, string.Empty);
	}

	/// <summary>
	/// 선택한 바이인 타입을 반환함.
	/// </summary>
	/// <returns>선택한 바이인 타입.</returns>
	private int GetSelectedRoomType()
	{
		// Returns 0 if no item is selected. Only the first selected item is used.
		int nRoomType = 0;
		UIBuyinListItem[] arrItems = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		
		for(int i=0; i<arrItems.Length; ++i)
		{
			if(arrItems[i].goSelected.activeInHierarchy)
			{
				nRoomType = arrItems[i].GetRoomTypeId();
				break;
			}
		}

		return nRoomType;
	}

	/// <summary>
	/// 선택한 바이인 금액을 반환함.
	/// </summary>
	/// <returns>선택한 바이인 금액.</returns>
	private int GetSelectedRoomBlind()
	{
		int nRoomBlind = 0;
		UIBuyinListItem[] arrItems = goBuyinListContents.GetComponentsInChildren<UIBuyinListItem>();
		
		for(int i=0; i<arrItems.Length; ++i)
		{
			if(arrItems[i].goSelected.activeInHierarchy)
			{
				nRoomBlind = arrItems[i].GetRoomBlind();
				break;
			}
		}
		
		return nRoomBlind;
    }

	private void SaveSettings()
	{
		if(tglNormal.isOn)
			BQOption.strRoomSpeed = "normal";
		else if(tglFast.isOn)
			BQOption.strRoomSpeed = "fast";
		else if(tglAnySpeed.isOn)
			BQOption.strRoomSpeed = "any";

		UIMainLobbyView.active.SetSavedSpeed();
		
		if(tgl7Players.isOn)
			BQOption.nRoomMaxPlayer = 7;
		else if(tgl5Players.isOn)
			BQOption.nRoomMaxPlayer = 5;
		else if(tglAnyPlayers.isOn)
			BQOption.nRoomMaxPlayer = 0;
		
		// Saved together with speed and player count only when Enter succeeds; closing the pop-up
		// discards changes.
		BQOption.nRoomType = GetSelectedRoomType();		
		UIMainLobbyView.active.SetSavedBuyin();
	}
	

	public void OnCloseBtn()
	{
		this.ClearPop();
	}
}
