// The scene table: each scene by name in build-index order, with its root objects and their
// components, which views and popups sit under which root, and the prefabs that fields clone.
// What a scene file would have set beyond this is filled by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder creates the scene's objects in code, parents them, sets their fields and
/// attaches handlers. Builders share small helpers, and most helpers return the component they
/// create so the caller can keep wiring it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The order of the Add calls is the order of the entries in Player.Scenes. A scene's position
	/// in that list therefore changes if a line here moves.
	/// </summary>
	public static void Register()
	{
		// Because the list is cleared first, calling Register again rebuilds the same entries
		// instead of adding a second copy of each one.
		Player.Scenes.Clear();
		// The logo scene is only one object holding the logo view. It has no canvas and no popup
		// roots, unlike the scenes built through Scene<T>.
		Add("Logo", () => new GameObject("LogoView", typeof(UILogoView)));
		Add("Intro", IntroScene);
		Add("Main", MainScene);
		// The lambda throws away the mode that TableScene returns. TnmtGameScene calls the same
		// builder, keeps the mode and adds tournament parts to it.
		Add("Game", () => TableScene<UIGameScene, BQNetMode_Classic, BQNetPlayer_Classic, BQNetOwnerPlayer_Classic>());
		Add("TnmtGame", TnmtGameScene);
		Add("Tutorial", TutorialScene);
		Add("TutorialGame", TutorialGameScene);
	}

	/// <summary>
	/// Names are not checked, so two entries with the same name would both stay in the list.
	/// </summary>
	static void Add(string name, Action build)
	{
		Player.Scenes.Add(new KeyValuePair<string, Action>(name, build));
	}

	/// <summary>
	/// Passing false to SetParent keeps the child's local values instead of the world position it
	/// was created at. A new child therefore sits at its parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var g = new GameObject(name, components);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>
	/// GetComponent returns the T that was just added, because the new object has no other
	/// component of that type.
	/// </summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	/// <summary>A popup waits hidden under its root; the scene shows and hides it once at Start.</summary>
	static T Pop<T>(GameObject root, string name) where T : Component
	{
		// The popup object is inactive on return, so nothing on it is shown until the scene turns
		// it on.
		T pop = Child<T>(root, name);
		// Deactivating the object hides the popup together with everything created under it later.
		pop.gameObject.SetActive(false);
		return pop;
	}

	/// <summary>
	/// The name and type go to Player.Prefab, and the component of type T is taken from the object
	/// it returns. Later code uses the result as a template: fields set on it are copied into the
	/// clones that Instantiate makes from it.
	/// </summary>
	static T Prefab<T>(string name) where T : Component
	{
		return Player.Prefab(name, typeof(T)).GetComponent<T>();
	}

	/// <summary>The canvas with the scene's component, the view root and the popup roots, and the message prefabs.</summary>
	static T Scene<T>() where T : UIBaseScene
	{
		// The scene component sits on the canvas object itself. MainScene depends on this when it
		// reads scene.gameObject as the canvas, and TnmtGameScene depends on it when it finds the
		// scene on the table's parent.
		var canvas = new GameObject("Canvas", typeof(Canvas));
		T scene = canvas.AddComponent<T>();
		scene.goViewRoot = Child(canvas, "Views");
		scene.goSlidingPopupRoot = Child(canvas, "SlidingPopups");
		scene.goScalePopupRoot = Child(canvas, "ScalePopups");
		scene.goWebViewPopupRoot = Child(canvas, "WebViewPopups");
		scene.goDynamicPopupRoot = Child(canvas, "DynamicPopups");
		// The waiting pop is a live child of the canvas that stays active, unlike the popups made
		// by Pop. The message pops below are templates from Player.Prefab instead.
		scene.uiWaitingPop = Child<UIWaitingPop>(canvas, "WaitingPop");
		scene.goMessagePop = Player.Prefab("MessagePop", typeof(UIMessagePop));
		scene.goOneBtnMessagePop = Player.Prefab("OneBtnMessagePop", typeof(UIOneBtnMessagePop));
		scene.goTwoBtnMessagePop = Player.Prefab("TwoBtnMessagePop", typeof(UITwoBtnMessagePop));
		// The option pop is a prefab whose toggles and buttons are built and wired by OptionPop
		// before the scene stores it.
		scene.goOptionPop = OptionPop();
		scene.goSendMessagePop = Player.Prefab("SendMessagePop", typeof(UISendMessagePop));
		return scene;
	}

	static void IntroScene()
	{
		// The intro has two objects: the login view under the view root and the update warning
		// under the scale popup root, and both start hidden.
		UIIntroScene scene = Scene<UIIntroScene>();
		Child(scene.goViewRoot, "LoginView", typeof(UILoginView)).SetActive(false);
		Pop<UIUpdateClientWarningPop>(scene.goScalePopupRoot, "UpdateClientWarningPop");
	}

	static void MainScene()
	{
		// The lobby is built under the view root. The popups are split across the sliding, scale
		// and web-view roots, and a few overlays are direct children of the canvas.
		UIMainScene scene = Scene<UIMainScene>();
		GameObject canvas = scene.gameObject;

		var lobby = Child(scene.goViewRoot, "MainLobbyView", typeof(UIMainLobbyView)).GetComponent<UIMainLobbyView>();
		// The lobby gets two time-bonus buttons, one in its left menu and one inside the event
		// box. Each gets its own type string so a claim's reply can reach the right one.
		lobby.uiTimeBonusButtonInLeftMenu = TimeBonusButton(lobby.gameObject, "TimeBonusButtonInLeftMenu", "left");
		lobby.uiEventBox = Child<UIEventBox>(lobby.gameObject, "EventBox");
		lobby.uiTimeBonusButtonInEventMenu = TimeBonusButton(lobby.uiEventBox.gameObject, "TimeBonusButtonInEventMenu", "event");
		// goTimeBonusBtn and uiTimeBonusButtonInEventMenu point at the same object, so showing or
		// hiding it through either field affects both.
		lobby.uiEventBox.goTimeBonusBtn = lobby.uiTimeBonusButtonInEventMenu.gameObject;
		Badge(lobby.uiTimeBonusButtonInEventMenu, eNoticeBadgeType.NBT_TIME_BONUS_BUTTON);
		Badge(Button(lobby.uiEventBox.gameObject, "btnWheelOfBonus", lobby.uiEventBox.OnWheelOfBonusBtn), eNoticeBadgeType.NBT_WHEEL_BONUS_BUTTON);
		// The event box is hidden only after its buttons exist, so its children start hidden with
		// it.
		lobby.uiEventBox.gameObject.SetActive(false);
		Badge(Child<Button>(lobby.gameObject, "btnLeftMenu"), eNoticeBadgeType.NBT_NOTICE_CORNER_MENU_BUTTON);   // the corner menu opens by its animation
		Badge(Button(lobby.gameObject, "btnEvent", lobby.OnEventBtn), eNoticeBadgeType.NBT_EVENT_BUTTON);
		Badge(Button(lobby.gameObject, "btnShop", lobby.OnShopBtn), eNoticeBadgeType.NBT_SHOP_BUTTON);
		Badge(Button(lobby.gameObject, "btnBox", lobby.OnBoxBtn), eNoticeBadgeType.NBT_BOX_BUTTON);
		Badge(Button(lobby.gameObject, "btnFriend", lobby.OnFriendBtn), eNoticeBadgeType.NBT_FRIENDS_BUTTON);
		Badge(Button(lobby.gameObject, "btnMission", lobby.OnMissionBtn), eNoticeBadgeType.NBT_MISSION_BUTTON);
		// The three counters are stored in locals because the box pop below needs their
		// transforms.
		var chips = Child<UIMoneyInfo>(lobby.gameObject, "ChipInfo");
		var diamonds = Child<UIMoneyInfo>(lobby.gameObject, "DiamondInfo");
		// Only the diamond counter gets a shop tab here; the chip counter keeps its default value.
		diamonds.shopTab = BQGlobal.eShopTabType.STT_DIAMOND;
		var tickets = Child<UITicketInfo>(lobby.gameObject, "TicketInfo");
		// The lobby view is hidden after all of its children are built.
		lobby.gameObject.SetActive(false);

		GameObject sliding = scene.goSlidingPopupRoot, scale = scene.goScalePopupRoot, web = scene.goWebViewPopupRoot;

		// Building a profile pop in this order matters: both panels must exist under the pop
		// before ProfileTabs runs. ProfileTabs places the tabs under the play-record panel's
		// parent.
		var myInfo = Pop<UIMyInfoSlidingPop>(sliding, "MyInfoSlidingPop");
		myInfo.uiPlayerInfoPan = Child<UIPlayerInfoPan>(myInfo.gameObject, "PlayerInfoPan");
		myInfo.uiPlayRecordPan = Child<UIPlayRecordPan>(myInfo.gameObject, "PlayRecordPan");
		(myInfo.tglPlayerInfo, myInfo.tglPlayRecord) = ProfileTabs(myInfo.uiPlayRecordPan, myInfo.OnPlayerInfoValueChanged, myInfo.OnPlayRecordValueChanged);

		// Each shop list gets a row template from Player.Prefab, and the list makes its rows from
		// that template.
		var shop = Pop<UIShopPop>(sliding, "ShopPop");
		shop.uiShopChipList = Child<UIShopChipList>(shop.gameObject, "ShopChipList");
		shop.uiShopChipList.uiShopChipListItem = Prefab<UIShopChipListItem>("ShopChipListItem");
		shop.uiShopDiamondList = Child<UIShopDiamondList>(shop.gameObject, "ShopDiamondList");
		shop.uiShopDiamondList.uiShopDiamondListItem = Prefab<UIShopDiamondListItem>("ShopDiamondListItem");
		shop.uiShopTicketList = Child<UIShopTicketList>(shop.gameObject, "ShopTicketList");
		shop.uiShopTicketList.uiShopTicketListItem = Prefab<UIShopTicketListItem>("ShopTicketListItem");
		// The order of the Tab calls is the order of the toggles under Tabs. Each tab also gets a
		// badge whose type picks its own notice rule.
		var shopTabs = Child<ToggleGroup>(shop.gameObject, "Tabs");
		shop.tglChip = Tab(shopTabs, "tglChip", shop.OnChipValueChanged, eNoticeBadgeType.NBT_SHOP_CHIP_TAB);
		shop.tglDiamond = Tab(shopTabs, "tglDiamond", shop.OnDiamondValueChanged, eNoticeBadgeType.NBT_SHOP_DIAMOND_TAB);
		shop.tglTicket = Tab(shopTabs, "tglTicket", shop.OnTicketValueChanged, eNoticeBadgeType.NBT_SHOP_TICKET_TAB);

		var box = Pop<UIBoxPop>(sliding, "BoxPop");
		box.uiMessageList = Child<UIBoxMessageList>(box.gameObject, "MessageList");
		box.uiMessageList.uiBoxMessageListItem = Prefab<UIBoxMessageListItem>("BoxMessageListItem");
		box.uiGiftList = Child<UIBoxGiftList>(box.gameObject, "GiftList");
		box.uiGiftList.uiBoxGiftListItem = Prefab<UIBoxGiftListItem>("BoxGiftListItem");
		box.uiItemList = Child<UIBoxItemList>(box.gameObject, "ItemList");
		box.uiItemList.uiBoxItemListItem = Prefab<UIBoxItemListItem>("BoxItemListItem");
		// The box pop keeps the transforms of the lobby counters. The three positions set below
		// put them 2 units apart on x at height 5.
		box.trTopChip = chips.transform;
		box.trTopDiamond = diamonds.transform;
		box.trTopTicket = tickets.transform;
		// The counters sit at the top of the screen, where a claimed gift's icon flies to.
		chips.transform.position = new Vector3(-2f, 5f, 0f);
		diamonds.transform.position = new Vector3(0f, 5f, 0f);
		tickets.transform.position = new Vector3(2f, 5f, 0f);
		var boxTabs = Child<ToggleGroup>(box.gameObject, "Tabs");
		box.tglMessage = Tab(boxTabs, "tglMessage", box.OnMessageValueChanged, eNoticeBadgeType.NBT_BOX_MESSAGE_TAB);
		box.tglGift = Tab(boxTabs, "tglGift", box.OnGiftValueChanged, eNoticeBadgeType.NBT_BOX_GIFT_TAB);
		box.tglItem = Tab(boxTabs, "tglItem", box.OnItemValueChanged, eNoticeBadgeType.NBT_BOX_ITEM_TAB);
		UIBoxMessageListItem messageItem = box.uiMessageList.uiBoxMessageListItem;
		// The delete clip is attached to the row template, so every message row cloned from it
		// carries a disabled animator and the end-of-clip event.
		messageItem.animDelete = DeleteClip(messageItem.gameObject);
		// The unread and read buttons are two separate objects with their own labels.
		messageItem.btnRead_NotYet = Labelled(messageItem.gameObject, "btnRead_NotYet", "New", typeof(Button)).GetComponent<Button>();
		messageItem.btnRead_Done = Labelled(messageItem.gameObject, "btnRead_Done", "Read", typeof(Button)).GetComponent<Button>();
		// Both buttons call OnReadBtn. The handler is given as a string, so renaming that method
		// on the row class needs both strings changed here.
		PersistentCall.Add(messageItem.btnRead_NotYet, messageItem, "OnReadBtn");
		PersistentCall.Add(messageItem.btnRead_Done, messageItem, "OnReadBtn");
		// Gift rows get the same delete clip as message rows; item rows get none.
		box.uiGiftList.uiBoxGiftListItem.animDelete = DeleteClip(box.uiGiftList.uiBoxGiftListItem.gameObject);
		// All three box lists start hidden.
		foreach (MonoBehaviour l in new MonoBehaviour[] { box.uiMessageList, box.uiGiftList, box.uiItemList }) l.gameObject.SetActive(false);

		var friends = Pop<UIFriendsPop>(sliding, "FriendsPop");
		friends.uiFriendList = Child<UIFriendList>(friends.gameObject, "FriendList");
		friends.uiFriendList.uiFriendListItem = Prefab<UIFriendListItem>("FriendListItem");
		friends.uiFriendRecommendList = Child<UIFriendRecommendList>(friends.gameObject, "FriendRecommendList");
		friends.uiFriendRecommendList.uiFriendRecommendListItem = Prefab<UIFriendRecommendListItem>("FriendRecommendListItem");
		friends.uiFriendRequestedList = Child<UIFriendRequestedList>(friends.gameObject, "FriendRequestedList");
		friends.uiFriendRequestedList.uiFriendRequestedListItem = Prefab<UIFriendRequestedListItem>("FriendRequestedListItem");
		// The invite list is made by the same helper used for the invite pop further down. Each
		// call creates its own list object under its own parent.
		friends.uiFriendInviteList = InviteList(friends.gameObject);
		var friendTabs = Child<ToggleGroup>(friends.gameObject, "Tabs");
		friends.tglFriend = Tab(friendTabs, "tglFriend", friends.OnFriendTab, eNoticeBadgeType.NBT_FRIENDS_MY_TAB);
		friends.tglRecommend = Tab(friendTabs, "tglRecommend", friends.OnRecommendTab, eNoticeBadgeType.NBT_FRIENDS_RECOMMENDED_TAB);
		friends.tglRequested = Tab(friendTabs, "tglRequested", friends.OnRequestedTab, eNoticeBadgeType.NBT_FRIENDS_REQUEST_TAB);
		friends.tglInvite = Tab(friendTabs, "tglInvite", friends.OnInviteTab, eNoticeBadgeType.NBT_FRIENDS_INVITE_TAB);
		UIFriendList friendList = friends.uiFriendList;
		// The friend filters are a second toggle group nested inside the friend list. They have no
		// badges, and each calls its own handler on the list.
		var friendFilters = Child<ToggleGroup>(friendList.gameObject, "Filters");
		friendList.tglOnline = Tab(friendFilters, "tglOnline", friendList.OnOnlineValueChanged);
		friendList.tglActive = Tab(friendFilters, "tglActive", friendList.OnActiveValueChanged);
		friendList.tglAll = Tab(friendFilters, "tglAll", friendList.OnAllValueChanged);
		// Both empty-state notes start hidden, and their text is fixed here.
		friendList.txtNoFriends = Note(friendList.gameObject, "txtNoFriends", "No friends to show.");
		friends.uiFriendRequestedList.txtNoRequest = Note(friends.uiFriendRequestedList.gameObject, "txtNoRequest", "No friend requests.");
		UIFriendRecommendList recommend = friends.uiFriendRecommendList;
		var recommendTabs = Child<ToggleGroup>(recommend.gameObject, "Tabs");
		recommend.tglRecently = Tab(recommendTabs, "tglRecently", recommend.OnRecentlyValueChanged);
		recommend.tglFacebook = Tab(recommendTabs, "tglFacebook", recommend.OnFacebookValueChanged);

		var missions = Pop<UIMissionPop>(sliding, "MissionPop");
		// One mission row template is shared by all four lists. The animator, reward button and
		// completed label added to missionItem below therefore reach every list.
		var missionItem = Prefab<UIMissionListItem>("MissionListItem");
		missions.uiMissionPlayList = MissionList(missions.gameObject, "MissionPlayList", missionItem);
		missions.uiMissionMoneyList = MissionList(missions.gameObject, "MissionMoneyList", missionItem);
		missions.uiMissionSocialList = MissionList(missions.gameObject, "MissionSocialList", missionItem);
		missions.uiMissionOthersList = MissionList(missions.gameObject, "MissionOthersList", missionItem);
		var missionTabs = Child<ToggleGroup>(missions.gameObject, "Tabs");
		missions.tglPlay = Tab(missionTabs, "tglPlay", missions.OnPlayValueChanged, eNoticeBadgeType.NBT_MISSION_PLAY_TAB);
		missions.tglMoney = Tab(missionTabs, "tglMoney", missions.OnMoneyValueChanged, eNoticeBadgeType.NBT_MISSION_MONEY_TAB);
		missions.tglSocial = Tab(missionTabs, "tglSocial", missions.OnSocialValueChanged, eNoticeBadgeType.NBT_MISSION_SOCIAL_TAB);
		missions.tglOthers = Tab(missionTabs, "tglOthers", missions.OnOthersValueChanged, eNoticeBadgeType.NBT_MISSION_OTHERS_TAB);
		// The Refresh clip is given the method OnNextMissionByAni at 0.5 seconds. The row's code
		// gets its next mission from that animation event.
		missionItem.anim = missionItem.gameObject.AddComponent<Animator>();
		ClipEvent.Add(missionItem.anim, "Refresh", "OnNextMissionByAni", 0.5f);
		// The claim button sits inside goReward, so hiding the reward group also hides the button.
		missionItem.goReward = Child(missionItem.gameObject, "goReward");
		missionItem.btnClaim = Labelled(missionItem.goReward, "btnClaim", "Claim", typeof(Button)).GetComponent<Button>();
		PersistentCall.Add(missionItem.btnClaim, missionItem, "OnClaimBtn");
		missionItem.goCompleted = Labelled(missionItem.gameObject, "goCompleted", "Completed");
		// All four mission lists start hidden.
		foreach (UIMissionList l in new[] { missions.uiMissionPlayList, missions.uiMissionMoneyList, missions.uiMissionSocialList, missions.uiMissionOthersList }) l.gameObject.SetActive(false);

		var roomList = Pop<UIRoomListPop>(sliding, "RoomListPop");
		// All three class tabs share OnToggleValueChanged, which receives only the new on/off
		// value and not which tab changed.
		roomList.uiRoomListItem = Prefab<UIRoomListItem>("RoomListItem");
		var roomClasses = Child<ToggleGroup>(roomList.gameObject, "Classes");
		roomList.tglRookie = Tab(roomClasses, "tglRookie", roomList.OnToggleValueChanged);
		roomList.tglExpert = Tab(roomClasses, "tglExpert", roomList.OnToggleValueChanged);
		roomList.tglMaster = Tab(roomClasses, "tglMaster", roomList.OnToggleValueChanged);
		var tournament = Pop<UITournamentPop>(sliding, "TournamentPop");
		tournament.horScrollSnap = Child<UnityEngine.UI.Extensions.HorizontalScrollSnap>(tournament.gameObject, "horScrollSnap");
		// Page changes of the scroll snap call the pop's OnPageChanged.
		tournament.horScrollSnap.OnSelectionPageChangedEvent.AddListener(tournament.OnPageChanged);
		// The loop length comes from the pop's own leagues array, so this code never sizes it. The
		// names and ids are one-based: i = 0 gives "League1" with nLeagueId 1, and i = 2 gives
		// "League3" with id 3.
		for (int i = 0; i < tournament.leagues.Length; i++)
		{
			tournament.leagues[i] = Child<UITnmtLeaguePan>(tournament.horScrollSnap.gameObject, "League" + (i + 1));
			tournament.leagues[i].nLeagueId = i + 1;
		}
		var wheel = Pop<UIMinigameWheelPop>(sliding, "MinigameWheelPop");
		// The wheel gets room for 18 pieces and a speed of 720.
		wheel.wheelpieces = new BQWheelPiece[18];
		wheel.wheelspeed = 720f;
		// prizetxt is a child of the prize effect, so it moves and hides with it.
		wheel.prizeeffect = Child<RectTransform>(wheel.gameObject, "prizeeffect");
		wheel.prizetxt = Child<Text>(wheel.prizeeffect.gameObject, "prizetxt");
		wheel.lvup_effect = Child(wheel.gameObject, "lvup_effect");
		wheel.lvup_effect_lvimg = Child<Image>(wheel.lvup_effect, "lvup_effect_lvimg");

		// One buy-in row template serves both the play-now pop and the room-make pop.
		var buyinItem = Prefab<UIBuyinListItem>("BuyinListItem");
		// Every play-now toggle calls a handler of its own, grouped by speed and by player count.
		var playNow = Pop<UIPlayNowOptionPop>(scale, "PlayNowOptionPop");
		playNow.uiBuyinListItem = buyinItem;
		var playNowSpeed = Child<ToggleGroup>(playNow.gameObject, "Speed");
		playNow.tglNormal = Tab(playNowSpeed, "tglNormal", playNow.OnNormalValueChanged);
		playNow.tglFast = Tab(playNowSpeed, "tglFast", playNow.OnFastValueChanged);
		playNow.tglAnySpeed = Tab(playNowSpeed, "tglAnySpeed", playNow.OnAnySpeedValueChanged);
		var playNowPlayers = Child<ToggleGroup>(playNow.gameObject, "Players");
		playNow.tgl7Players = Tab(playNowPlayers, "tgl7Players", playNow.On7PlayersValueChanged);
		playNow.tgl5Players = Tab(playNowPlayers, "tgl5Players", playNow.On5PlayersValueChanged);
		playNow.tglAnyPlayers = Tab(playNowPlayers, "tglAnyPlayers", playNow.OnAnyPlayersValueChanged);
		var roomMake = Pop<UIRoomMakePop>(scale, "RoomMakePop");
		roomMake.uiBuyinListItem = buyinItem;
		// The room-make toggles use Radio and have no listener. Only their groups keep one choice
		// on at a time.
		var roomMakeSpeed = Child<ToggleGroup>(roomMake.gameObject, "Speed");
		roomMake.tglNormal = Radio(roomMakeSpeed, "tglNormal");
		roomMake.tglFast = Radio(roomMakeSpeed, "tglFast");
		var roomMakePlayers = Child<ToggleGroup>(roomMake.gameObject, "Players");
		roomMake.tgl7Players = Radio(roomMakePlayers, "tgl7Players");
		roomMake.tgl5Players = Radio(roomMakePlayers, "tgl5Players");
		Pop<UIRoomSearchPop>(scale, "RoomSearchPop");

		// The other-user profile pop is the same helper used by the table scenes.
		OtherUserInfoPop(scale);

		var rankReward = Pop<UITnmtRankRewardPop>(scale, "TnmtRankRewardPop");
		rankReward.uiTnmtRankPan = Child<UITnmtRankPan>(rankReward.gameObject, "TnmtRankPan");
		rankReward.uiTnmtRankPan.uiTnmtRankListItem = Prefab<UITnmtRankListItem>("TnmtRankListItem");
		rankReward.uiTnmtRewardsPan = Child<UITnmtRewardsPan>(rankReward.gameObject, "TnmtRewardsPan");
		rankReward.uiTnmtRewardsPan.uiTnmtRewardsListItem = Prefab<UITnmtRewardsListItem>("TnmtRewardsListItem");
		rankReward.uiTnmtLastweekPan = Child<UITnmtLastweekPan>(rankReward.gameObject, "TnmtLastweekPan");
		rankReward.uiTnmtLastweekPan.uiTnmtLastweekListItem = Prefab<UITnmtLastweekListItem>("TnmtLastweekListItem");
		rankReward.uiTnmtRulePan = Child<UITnmtRulePan>(rankReward.gameObject, "TnmtRulePan");
		var rankTabs = Child<ToggleGroup>(rankReward.gameObject, "Tabs");
		rankReward.tglRank = Tab(rankTabs, "tglRank", rankReward.OnRankValueChanged);
		rankReward.tglRewards = Tab(rankTabs, "tglRewards", rankReward.OnRewardsValueChanged);
		rankReward.tglLastweek = Tab(rankTabs, "tglLastweek", rankReward.OnLastweekValueChanged);
		rankReward.tglRule = Tab(rankTabs, "tglRule", rankReward.OnRuleValueChanged);
		// The four tournament panels start hidden.
		foreach (MonoBehaviour pan in new MonoBehaviour[] { rankReward.uiTnmtRankPan, rankReward.uiTnmtRewardsPan, rankReward.uiTnmtLastweekPan, rankReward.uiTnmtRulePan }) pan.gameObject.SetActive(false);

		var inviteFB = Pop<UIInviteFBFriendsPop>(scale, "InviteFBFriendsPop");
		inviteFB.uiFriendInviteList = InviteList(inviteFB.gameObject);
		// The slot pop is created hidden and then given its reels by SlotMachine.
		SlotMachine(Pop<UIMinigameSlotPop>(scale, "MinigameSlotPop"));
		Pop<UIBankruptcyShopPop>(scale, "BankruptcyShopPop");
		Pop<UIBoxMessagePop>(scale, "BoxMessagePop");
		Pop<UIChangePhotoPop>(scale, "ChangePhotoPop");
		Pop<UICropPhotoPop>(scale, "CropPhotoPop");
		Pop<UISelectPhotoPop>(scale, "SelectPhotoPop");
		var daily = Pop<UIDailyBonusPop>(scale, "DailyBonusPop");
		// The number of day items comes from the pop's days array. Day i + 1 gets a plain check
		// and a check with effect, for example Day1 for i = 0. If a sprite is missing from
		// Resources, the load returns null and its Image gets no sprite.
		for (int i = 0; i < daily.days.Length; i++)
		{
			daily.days[i] = Child<UIDailyBonusListItem>(daily.gameObject, "Day" + (i + 1));
			daily.days[i].goCheck = Child<Image>(daily.days[i].gameObject, "goCheck").gameObject;
			daily.days[i].goCheck.GetComponent<Image>().sprite = Resources.Load<Sprite>("daily_check");
			daily.days[i].goCheckWithEffect = Child<Image>(daily.days[i].gameObject, "goCheckWithEffect").gameObject;
			daily.days[i].goCheckWithEffect.GetComponent<Image>().sprite = Resources.Load<Sprite>("daily_check_new");
		}
		Pop<UIWelcomeBonusPop>(scale, "WelcomeBonusPop");
		Pop<UIEditNickPop>(scale, "EditNickPop");
		// The alert pop's only content is a fixed Text child.
		Child<Text>(Pop<UIFacebookAlertPop>(scale, "FacebookAlertPop").gameObject, "Text").text = "Log in with Facebook to buy and to get every bonus.";
		Pop<UIDisconnectWarningPop>(scale, "DisconnectWarningPop");
		// The web-view root holds the news pop and the payment pop.
		var news = Pop<UIEventNewsPop>(web, "EventNewsPop");
		news.tglDontShowToday = Child<Toggle>(news.gameObject, "tglDontShowToday");
		// The do-not-show-today toggle reports each change to the news pop.
		news.tglDontShowToday.onValueChanged.AddListener(news.OnDontShowTodayValueChanged);
		Pop<UIThirdPartyPaymentPop>(web, "ThirdPartyPaymentPop");

		// The alarm is a direct child of the canvas that stays active; it is not a Pop.
		var alarm = Child<UIAlarmPop>(canvas, "AlarmPop");
		alarm.anim = alarm.gameObject.AddComponent<Animator>();
		// The show event has an empty clip name and is placed at nDuration + 0.5, using
		// nDuration's value at build time. For example, nDuration 3 puts the event at 3.5 seconds.
		// A later change to nDuration does not move it.
		ClipEvent.Add(alarm.anim, "", "OnAlarmPopShow", alarm.nDuration + 0.5f);
		// The hide event is placed 0.5 seconds into AlarmMoveUp.
		ClipEvent.Add(alarm.anim, "AlarmMoveUp", "OnAlarmPopHide", 0.5f);
		// The room-invite and matching pops are active children of the canvas, unlike the hidden
		// Pop popups.
		Child<UIInviteRoomPop>(canvas, "InviteRoomPop");
		Child<UITnmtMatchingPop>(canvas, "TnmtMatchingPop");
	}

	/// <summary>One toggle of a set: it calls its handler, and turning it on turns the others of the set off; a badge type puts that red badge on it.</summary>
	static Toggle Tab(ToggleGroup tabs, string name, UnityEngine.Events.UnityAction<bool> handler, eNoticeBadgeType badge = eNoticeBadgeType.NBT_NONE)
	{
		Toggle t = Child<Toggle>(tabs.gameObject, name);
		// Putting the toggle in the group makes turning one toggle on turn the other toggles of
		// the group off.
		t.group = tabs;
		// The handler runs on every change, both on and off, and receives the new value.
		t.onValueChanged.AddListener(handler);
		if (badge != eNoticeBadgeType.NBT_NONE) Badge(t, badge);
		return t;
	}

	/// <summary>A button that calls its handler.</summary>
	static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction handler)
	{
		// This is a runtime listener, not a persistent call.
		Button b = Child<Button>(parent, name);
		b.onClick.AddListener(handler);
		return b;
	}

	/// <summary>The red badge on a button or tab: its type picks the rule that shows or hides it, and its Text shows the count.</summary>
	static void Badge(Component on, eNoticeBadgeType type)
	{
		// The badge is a child of the button or tab, so it moves and hides with it.
		GameObject badge = Child(on.gameObject, "NoticeBadge", typeof(Image), typeof(UINoticeBadge));
		badge.GetComponent<Image>().sprite = Resources.Load<Sprite>("notice_badge");
		badge.GetComponent<UINoticeBadge>().badgeType = type;
		// The count text is created under the badge with no text set.
		Child<Text>(badge, "txtAmount");
	}

	/// <summary>One toggle of a set that no handler watches: turning it on turns the others of the set off.</summary>
	static Toggle Radio(ToggleGroup group, string name)
	{
		Toggle t = Child<Toggle>(group.gameObject, name);
		// Without a listener, the toggle's state is only read by whoever holds it.
		t.group = group;
		return t;
	}

	/// <summary>A line of text the code shows only when a list is empty.</summary>
	static Text Note(GameObject parent, string name, string text)
	{
		Text t = Child<Text>(parent, name);
		t.text = text;
		// The note's text is set before it is hidden, so the code only has to show it.
		t.gameObject.SetActive(false);
		return t;
	}

	/// <summary>The other player's profile: its two tabs, the player info and the play record, and the "Facebook users only" bubble.</summary>
	static UIOtherUserInfoPop OtherUserInfoPop(GameObject root)
	{
		var other = Pop<UIOtherUserInfoPop>(root, "OtherUserInfoPop");
		// Both panels must be under the pop before ProfileTabs, which places the tabs under the
		// play-record panel's parent.
		other.uiOtherPlayerInfoPan = Child<UIOtherPlayerInfoPan>(other.gameObject, "OtherPlayerInfoPan");
		other.uiPlayRecordPan = Child<UIPlayRecordPan>(other.gameObject, "PlayRecordPan");
		(other.tglPlayerInfo, other.tglPlayRecord) = ProfileTabs(other.uiPlayRecordPan, other.OnPlayerInfoValueChanged, other.OnPlayRecordValueChanged);
		// rtFacebookAlert carries a CanvasGroup next to its RectTransform.
		other.rtFacebookAlert = Child(other.gameObject, "rtFacebookAlert", typeof(RectTransform), typeof(CanvasGroup)).GetComponent<RectTransform>();   // the bubble fades out
		other.txtFacebookAlert = Child<Text>(other.rtFacebookAlert.gameObject, "txtFacebookAlert");
		return other;
	}

	/// <summary>A profile's two tabs beside its play record, which waits hidden behind the player info; the player-info tab is on, as its panel shows.</summary>
	static (Toggle, Toggle) ProfileTabs(UIPlayRecordPan record, UnityEngine.Events.UnityAction<bool> onPlayerInfo, UnityEngine.Events.UnityAction<bool> onPlayRecord)
	{
		// The record panel is hidden first, so the profile opens on the player info.
		record.gameObject.SetActive(false);
		// The tabs go under the record's parent, which is the pop. The record therefore must
		// already be parented when this runs.
		var tabs = Child<ToggleGroup>(record.transform.parent.gameObject, "Tabs");
		Toggle playerInfo = Tab(tabs, "tglPlayerInfo", onPlayerInfo);
		// isOn is set before the second tab exists, so the player-info tab is the one that starts
		// on in the group.
		playerInfo.isOn = true;
		return (playerInfo, Tab(tabs, "tglPlayRecord", onPlayRecord));
	}

	/// <summary>A time-bonus button; its type ("left" or "event") routes the claim's reply to it, and its reward text fades with a canvas group.</summary>
	static UITimeBonusButton TimeBonusButton(GameObject parent, string name, string type)
	{
		// The type string is stored as given; this file only ever passes "left" or "event".
		var button = Child<UITimeBonusButton>(parent, name);
		button.strButtonType = type;
		// The reward text's object also gets a CanvasGroup.
		button.txtRewardAmount = Child(button.gameObject, "txtRewardAmount", typeof(Text), typeof(CanvasGroup)).GetComponent<Text>();
		return button;
	}

	/// <summary>The slot machine: three reels of three icons; the first reel spins four seconds, the others longer.</summary>
	static void SlotMachine(UIMinigameSlotPop pop)
	{
		// spindur is set to 4 seconds on the manager.
		pop.slotgroupmgr = Child<BQSlotGroupMgr>(pop.gameObject, "SlotGroupMgr");
		pop.slotgroupmgr.spindur = 4f;
		// The reels are named Reel1 to Reel3, and each holds Icon1 to Icon3. The loops build nine
		// icons in all.
		pop.slotgroupmgr.slotgoups = new BQSlotGroup[3];
		for (int i = 0; i < 3; i++)
		{
			BQSlotGroup reel = pop.slotgroupmgr.slotgoups[i] = Child<BQSlotGroup>(pop.slotgroupmgr.gameObject, "Reel" + (i + 1));
			reel.icons = new BQSlotIcon[3];
			for (int j = 0; j < 3; j++)
			{
				reel.icons[j] = Child<BQSlotIcon>(reel.gameObject, "Icon" + (j + 1));
				// mRT is the icon's transform cast to RectTransform.
				reel.icons[j].mRT = (RectTransform)reel.icons[j].transform;
			}
		}
	}

	static UIFriendInviteList InviteList(GameObject parent)
	{
		// Each invite list gets two row templates, one for reward rows and one for invite rows.
		var list = Child<UIFriendInviteList>(parent, "FriendInviteList");
		list.uiFriendRewardListItem = Prefab<UIFriendRewardListItem>("FriendRewardListItem");
		list.uiFriendInviteListItem = Prefab<UIFriendInviteListItem>("FriendInviteListItem");
		return list;
	}

	/// <summary>An object with the fixed label its art shows.</summary>
	static GameObject Labelled(GameObject parent, string name, string label, params Type[] components)
	{
		// The label is a Text child named "Text" under the new object. The extra component types
		// are passed through to Child.
		GameObject g = Child(parent, name, components);
		Child<Text>(g, "Text").text = label;
		return g;
	}

	/// <summary>A mailbox row's delete animation: its animator is off until the row is deleted, and the clip ends by removing the row.</summary>
	static Animator DeleteClip(GameObject row)
	{
		// The animator is added disabled, so the clip does not play until the row's code enables
		// it.
		var anim = row.AddComponent<Animator>();
		anim.enabled = false;
		// The event with the method OnDeleteAniFinished is placed 0.5 seconds into a clip with an
		// empty name.
		ClipEvent.Add(anim, "", "OnDeleteAniFinished", 0.5f);
		return anim;
	}

	static UIMissionList MissionList(GameObject parent, string name, UIMissionListItem item)
	{
		var list = Child<UIMissionList>(parent, name);
		// The same row template can be handed to several lists, as MainScene does for its four
		// mission lists.
		list.uiMissionListItem = item;
		return list;
	}

	/// <summary>A table: the HUD view, the mode with its seven seats and the owner's seat (each made from a seat prefab), and the table's popups.</summary>
	static M TableScene<T, M, P, O>() where T : UIGameScene where M : BQNetMode_Classic where P : BQNetPlayer_Classic where O : BQNetOwnerPlayer_Classic
	{
		// The same builder serves the classic and tournament tables through its type arguments. It
		// returns the mode so a caller can extend it.
		T scene = Scene<T>();
		// The HUD holds the chat box, the chat buttons, the invite panel, the menu board, the net
		// status and the two room-info panels, and starts hidden.
		var hud = Child<UIHudView>(scene.goViewRoot, "HudView");
		var chat = Child<UIChatBox>(hud.gameObject, "ChatBox");
		chat.uiChatContents = Child<UIChatContents>(chat.gameObject, "ChatContents");
		chat.uiChatContents.uiQuickWordListItem = Prefab<UIQuickWordListItem>("QuickWordListItem");
		chat.uiEmoticonContents = Child<UIEmoticonContents>(chat.gameObject, "EmoticonContents");
		chat.uiEmoticonContents.uiEmoticonListItem = Prefab<UIEmoticonListItem>("EmoticonListItem");
		chat.uiWhisperContents = Child<UIWhisperContents>(chat.gameObject, "WhisperContents");
		chat.uiWhisperContents.uiWhisperUserListItem = Prefab<UIWhisperUserListItem>("WhisperUserListItem");
		// uiChatBox must be set before ChatPanels, which reads the chat and emoticon contents
		// through it.
		hud.uiChatBox = chat;
		ChatPanels(hud);
		hud.uiInvitePlayerPan = Child<UIInvitePlayerPan>(hud.gameObject, "InvitePlayerPan");
		hud.uiInvitePlayerPan.uiInvitePlayerListItem = Prefab<UIInvitePlayerListItem>("InvitePlayerListItem");
		UIInvitePlayerPan invite = hud.uiInvitePlayerPan;
		var inviteTabs = Child<ToggleGroup>(invite.gameObject, "Tabs");
		invite.tglLobby = Tab(inviteTabs, "tglLobby", invite.OnToggleLobbyChanged);
		invite.tglFriends = Tab(inviteTabs, "tglFriends", invite.OnToggleFriendsChanged);
		invite.goLobbyField = Child(invite.gameObject, "LobbyField");
		invite.goLobbyContents = Child(invite.goLobbyField, "Contents");
		invite.goFriendsField = Child(invite.gameObject, "FriendsField");
		invite.goFriendsContents = Child(invite.goFriendsField, "Contents");
		// The invite panel starts hidden inside the HUD.
		invite.gameObject.SetActive(false);
		Child<UIMenuBoard>(hud.gameObject, "MenuBoard");
		Child<UINetStatus>(hud.gameObject, "NetStatus");
		hud.uiNormalRoomInfo = Child<UIIngameRoomInfo>(hud.gameObject, "uiNormalRoomInfo");
		hud.uiTournamentRoomInfo = Child<UIIngameRoomInfo>(hud.gameObject, "uiTournamentRoomInfo");
		// The two room-info panels share a type; only the tournament one has bTournament set.
		hud.uiTournamentRoomInfo.bTournament = true;
		hud.gameObject.SetActive(false);

		// The table is a child of the canvas next to the view root. TnmtGameScene finds the scene
		// through mode.transform.parent.
		M mode = Child<M>(scene.gameObject, "Table");
		P seat = Seat<P>("Seat");
		// The array has the base seat type but holds seven clones of the P template.
		mode.otherPlayer = new BQNetPlayer_Classic[7];
		for (int i = 0; i < mode.otherPlayer.Length; i++)
		{
			// Each clone is parented under the table. Its name is reset because Instantiate
			// appends "(Clone)". The names are zero-based, Seat0 to Seat6.
			mode.otherPlayer[i] = UnityEngine.Object.Instantiate(seat, mode.transform);
			mode.otherPlayer[i].name = "Seat" + i;
		}
		// The owner template gets its betting buttons and pip images before it is cloned, so the
		// clone carries them.
		O owner = Seat<O>("OwnerSeat");
		owner.bettingBtnGroup = Child(owner.gameObject, "bettingBtnGroup");   // the four betting buttons show and hide together
		owner.raiseBtn = Child<BQBettingBtn>(owner.bettingBtnGroup, "raiseBtn");
		owner.checkBtn = Child<BQBettingBtn>(owner.bettingBtnGroup, "checkBtn");
		owner.callBtn = Child<BQBettingBtn>(owner.bettingBtnGroup, "callBtn");
		owner.dieBtn = Child<BQBettingBtn>(owner.bettingBtnGroup, "dieBtn");
		owner.firstPipCount = Child(owner.gameObject, "firstPipCount", typeof(Image), typeof(CanvasGroup)).GetComponent<Image>();
		owner.secondPipCount = Child(owner.gameObject, "secondPipCount", typeof(Image), typeof(CanvasGroup)).GetComponent<Image>();
		mode.ownerPlayer = UnityEngine.Object.Instantiate(owner, mode.transform);
		mode.ownerPlayer.name = "OwnerSeat";
		BQNetOwnerPlayer_Classic me = mode.ownerPlayer;
		// Listeners are attached to the clone (me) and not to the template, because Instantiate
		// does not copy runtime listeners.
		me.raiseBtn.btn.onClick.AddListener(mode.OnRaise);
		me.checkBtn.btn.onClick.AddListener(mode.OnCheckOrCall);
		me.callBtn.btn.onClick.AddListener(mode.OnCall);
		me.dieBtn.btn.onClick.AddListener(mode.OnDie);
		BQReserveBettingMgr reserve = me.reserveBettingMgr;
		var reserveGroup = reserve.gameObject.AddComponent<ToggleGroup>();
		// With allowSwitchOff set, all reserve toggles can be off at once, so having no
		// reservation is a valid state.
		reserveGroup.allowSwitchOff = true;
		foreach (BQReserveBettingBtn b in new[] { reserve.reservDieBtn, reserve.reservCallBtn, reserve.reservCallAnyBtn, reserve.reservRaiseBtn }) b.toggle.group = reserveGroup;
		// Each reserve listener ignores the value and calls its handler whenever its toggle
		// changes, whether it turns on or off.
		reserve.reservDieBtn.toggle.onValueChanged.AddListener(on => reserve.OnReserve_Die());
		reserve.reservCallBtn.toggle.onValueChanged.AddListener(on => reserve.OnReserve_Check());
		reserve.reservCallAnyBtn.toggle.onValueChanged.AddListener(on => reserve.OnReserve_Call());
		reserve.reservRaiseBtn.toggle.onValueChanged.AddListener(on => reserve.OnReserve_Allin());

		GameObject scale = scene.goScalePopupRoot;
		// The table's own profile pop is a scale pop, built the same way as the lobby's sliding
		// one.
		var myInfo = Pop<UIMyInfoScalePop>(scale, "MyInfoScalePop");
		myInfo.uiPlayerInfoPan = Child<UIPlayerInfoPan>(myInfo.gameObject, "PlayerInfoPan");
		myInfo.uiPlayRecordPan = Child<UIPlayRecordPan>(myInfo.gameObject, "PlayRecordPan");
		(myInfo.tglPlayerInfo, myInfo.tglPlayRecord) = ProfileTabs(myInfo.uiPlayRecordPan, myInfo.OnPlayerInfoValueChanged, myInfo.OnPlayRecordValueChanged);
		OtherUserInfoPop(scale);
		// TableItems must run after the seats are cloned, because it adds a Button to every seat
		// in otherPlayer and to ownerPlayer.
		TableItems(mode, Pop<UITableItemSelectPop>(scale, "TableItemSelectPop"));
		var cardRank = Pop<UICardRankPop>(scale, "CardRankPop");
		cardRank.scrollRect = Child<ScrollRect>(cardRank.gameObject, "scrollRect");
		// Each image's sprite is loaded from Resources under the same name as its object.
		foreach (string rank in new[] { "ranksixdevil", "ranktwins", "ranksmall", "rankbig", "rankdouble" })   // the special hands, best first
			Child<Image>(cardRank.scrollRect.gameObject, rank).sprite = Resources.Load<Sprite>(rank);
		Pop<UINonInputWarningPop>(scale, "NonInputWarningPop");
		Pop<UIDisconnectWarningPop>(scale, "DisconnectWarningPop");
		// The returned mode is the one under the canvas, with its seats and dealer.
		return mode;
	}

	/// <summary>A seat prefab; its status balloon and its winner effect are drawn on images of their own.</summary>
	static P Seat<P>(string name) where P : BQNetPlayer_Classic
	{
		// The balloon and the effect are added to the prefab, so every clone made from it has
		// them.
		P seat = Prefab<P>(name);
		seat.statusballoon = Child(seat.gameObject, "statusballoon", typeof(Image), typeof(BQStatusBalloon)).GetComponent<BQStatusBalloon>();
		seat.winnerEffect = Child(seat.gameObject, "winnerEffect", typeof(Image));
		// The winner effect gets its sprite from Resources as fx_winner.
		seat.winnerEffect.GetComponent<Image>().sprite = Resources.Load<Sprite>("fx_winner");
		return seat;
	}

	/// <summary>The chat's two-line preview and its buttons, its quick-word and log panels and its emoticon panels, each pair behind its tabs.</summary>
	static void ChatPanels(UIHudView hud)
	{
		// The chat button panel is created here, directly under the HUD, next to the chat box.
		UIChatButtonPan pan = hud.uiChatButtonPan = Child<UIChatButtonPan>(hud.gameObject, "ChatButtonPan");
		pan.btnChat = Child<Button>(pan.gameObject, "btnChat");
		pan.btnChat.onClick.AddListener(pan.OnChatBtn);
		pan.btnEmoticon = Child<Button>(pan.gameObject, "btnEmoticon");
		pan.btnEmoticon.onClick.AddListener(pan.OnEmoticonBtn);
		pan.txtChat1 = Child<Text>(pan.gameObject, "txtChat1");
		pan.txtChat2 = Child<Text>(pan.gameObject, "txtChat2");
		// Both preview lines are sized to 400 by 30.
		pan.txtChat1.rectTransform.sizeDelta = pan.txtChat2.rectTransform.sizeDelta = new Vector2(400f, 30f);
		UIChatContents chat = hud.uiChatBox.uiChatContents;
		chat.goQuickWordPan = Child(chat.gameObject, "QuickWordPan");
		chat.goContents = Child(chat.goQuickWordPan, "Contents");
		chat.goChatLogPan = Child(chat.gameObject, "ChatLogPan");
		chat.txtChatLog = Child<Text>(chat.goChatLogPan, "txtChatLog");
		var chatTabs = Child<ToggleGroup>(chat.gameObject, "Tabs");
		chat.tglQuickWords = Tab(chatTabs, "tglQuickWords", chat.OnToggleQuickWordsChanged);
		chat.tglChatLog = Tab(chatTabs, "tglChatLog", chat.OnToggleChatLogChanged);
		UIEmoticonContents emoticons = hud.uiChatBox.uiEmoticonContents;
		emoticons.goNormalPan = Child(emoticons.gameObject, "NormalPan");
		emoticons.goNormalContents = Child(emoticons.goNormalPan, "Contents");
		emoticons.goSpecialPan = Child(emoticons.gameObject, "SpecialPan");
		emoticons.goSpecialContents = Child(emoticons.goSpecialPan, "Contents");
		var emoticonTabs = Child<ToggleGroup>(emoticons.gameObject, "Tabs");
		emoticons.tglNormal = Tab(emoticonTabs, "tglNormal", emoticons.OnToggleNormalChanged);
		emoticons.tglSpecial = Tab(emoticonTabs, "tglSpecial", emoticons.OnToggleSpecialChanged);
		// All four panels start hidden, whichever tab the user picks first.
		foreach (GameObject g in new[] { chat.goQuickWordPan, chat.goChatLogPan, emoticons.goNormalPan, emoticons.goSpecialPan }) g.SetActive(false);
	}

	/// <summary>The table items: a tap on a seat opens the pop for that seat, the pop's button retargets it to every seat, and the dealer's button opens it for the dealer (seat 99).</summary>
	static void TableItems(BQNetMode_Classic mode, UITableItemSelectPop pop)
	{
		pop.uiTableItemListItem = Prefab<UITableItemListItem>("TableItemListItem");
		// The list copies the seven seats and then adds the owner, giving eight seats. Each seat
		// gets a Button that calls that seat's own OnBtn.
		foreach (BQNetPlayer_Classic seat in new List<BQNetPlayer_Classic>(mode.otherPlayer) { mode.ownerPlayer }) seat.gameObject.AddComponent<Button>().onClick.AddListener(seat.OnBtn);
		// The button's listener passes -1 to SetInfo.
		Labelled(pop.gameObject, "btnToAll", "To everyone", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => pop.SetInfo(-1));
		BQGameDealer dealer = mode.dealerplayer = Child<BQGameDealer>(mode.gameObject, "Dealer");
		dealer.speechBalloon = Child(dealer.gameObject, "speechBalloon");
		dealer.speechTxt = Child<Text>(dealer.speechBalloon, "speechTxt");
		// The dealer's listener first calls ActivePop and then SetInfo.
		dealer.gameObject.AddComponent<Button>().onClick.AddListener(() => { pop.ActivePop(); pop.SetInfo(99); });
	}

	/// <summary>The settings prefab: each setting a pair of radio toggles, the language list with its three options (en-US, id, ko), the tutorial and close buttons, each calling its handler.</summary>
	static GameObject OptionPop()
	{
		// The settings pop is a prefab. Every handler is attached through PersistentCall by method
		// name, not as a runtime listener.
		UIOptionPop pop = Prefab<UIOptionPop>("OptionPop");
		ToggleGroup bgm = Child<ToggleGroup>(pop.gameObject, "Bgm"), sfx = Child<ToggleGroup>(pop.gameObject, "Sfx"), voice = Child<ToggleGroup>(pop.gameObject, "Voice");
		ToggleGroup gender = Child<ToggleGroup>(pop.gameObject, "VoiceGender"), friendReq = Child<ToggleGroup>(pop.gameObject, "FriendRequest"), invite = Child<ToggleGroup>(pop.gameObject, "InviteRoom");
		// Each setting is an on/off pair in its own group, and each toggle has a handler of its
		// own.
		pop.tglBgmOn = Choice(bgm, "tglBgmOn", pop, "OnBgmOnValueChanged");
		pop.tglBgmOff = Choice(bgm, "tglBgmOff", pop, "OnBgmOffValueChanged");
		pop.tglSfxOn = Choice(sfx, "tglSfxOn", pop, "OnSfxOnValueChanged");
		pop.tglSfxOff = Choice(sfx, "tglSfxOff", pop, "OnSfxOffValueChanged");
		pop.tglVoiceOn = Choice(voice, "tglVoiceOn", pop, "OnVoiceOnValueChanged");
		pop.tglVoiceOff = Choice(voice, "tglVoiceOff", pop, "OnVoiceOffValueChanged");
		pop.tglMale = Choice(gender, "tglMale", pop, "OnMaleValueChanged");
		pop.tglFemale = Choice(gender, "tglFemale", pop, "OnFemaleValueChanged");
		pop.tglFriendReqOn = Choice(friendReq, "tglFriendReqOn", pop, "OnFriendRequestOnValueChanged");
		pop.tglFriendReqOff = Choice(friendReq, "tglFriendReqOff", pop, "OnFriendRequestOffValueChanged");
		pop.tglInviteRoomOn = Choice(invite, "tglInviteRoomOn", pop, "OnInviteRoomOnValueChanged");
		pop.tglInviteRoomOff = Choice(invite, "tglInviteRoomOff", pop, "OnInviteRoomOffValueChanged");
		pop.ddLanguage = Child<Dropdown>(pop.gameObject, "ddLanguage");
		// AddOptions appends to the dropdown's options. With no earlier entries, English is index
		// 0, Indonesian 1 and Korean 2.
		pop.ddLanguage.AddOptions(new List<string> { "English", "Indonesian", "Korean" });
		PersistentCall.Add(pop.ddLanguage, pop, "OnLanguageChanged");
		pop.btnTutorial = Labelled(pop.gameObject, "btnTutorial", "Tutorial", typeof(Button)).GetComponent<Button>();
		PersistentCall.Add(pop.btnTutorial, pop, "OnTutorialBtn");
		// The close button is wired but not stored on the pop.
		PersistentCall.Add(Labelled(pop.gameObject, "btnClose", "Close", typeof(Button)).GetComponent<Button>(), pop, "OnCloseBtn");
		return pop.gameObject;
	}

	static Toggle Choice(ToggleGroup group, string name, UIOptionPop pop, string handler)
	{
		// Choice is Radio plus a persistent call to the named method on the pop.
		Toggle t = Radio(group, name);
		PersistentCall.Add(t, pop, handler);
		return t;
	}

	static void TnmtGameScene()
	{
		// The tournament table reuses the classic builder and adds the prize flier, the highlight
		// colors and the tournament popups to the mode it returns.
		BQTmntMode_Classic mode = TableScene<UITnmtGameScene, BQTmntMode_Classic, BQTmntPlayer_Classic, BQTmntOwnerPlayer_Classic>();
		mode.prizeIconflier = Child<BQPrizeIconFlier>(mode.gameObject, "PrizeIconFlier");
		// The prize icon template is a prefab with an Image.
		mode.prizeIconflier.iconsrc = Player.Prefab("PrizeIcon", typeof(UnityEngine.UI.Image));
		mode.highlightColors = new[] { new Color(0.3f, 0.8f, 1f), new Color(1f, 0.6f, 0.2f), new Color(1f, 0.85f, 0.2f) };   // one per league
		// The mode is a child of the canvas, so its parent holds the scene component.
		// GetComponent<UIGameScene> finds the UITnmtGameScene added by TableScene.
		GameObject root = mode.transform.parent.gameObject;
		UIGameScene scene = root.GetComponent<UIGameScene>();
		Pop<UITnmtBankruptcyPop>(scene.goScalePopupRoot, "TnmtBankruptcyPop");
		Pop<UITnmtBlindPop>(scene.goScalePopupRoot, "TnmtBlindPop");
		var result = Pop<UITournamentResultPop>(scene.goScalePopupRoot, "TournamentResultPop");
		// The player's own rank is drawn in gold-yellow (255, 200, 0) and the other ranks in
		// white.
		result.colorMyRank = new Color32(255, 200, 0, 255);
		result.colorOtherRank = new Color32(255, 255, 255, 255);
		// The wait-refill and matching pops are active children of the canvas, not hidden Pops.
		Child<UITnmtWaitRefillPop>(root, "TnmtWaitRefillPop");
		Child<UITnmtMatchingPop>(root, "TnmtMatchingPop");   // queueing again from the result
	}

	/// <summary>A step of the tutorial with the line it shows.</summary>
	static T Step<T>(GameObject parent, string name, string line) where T : Component
	{
		// The line goes in a Text child named "Text", and the step object starts hidden.
		T step = Child<T>(parent, name);
		Child<Text>(step.gameObject, "Text").text = line;
		step.gameObject.SetActive(false);
		return step;
	}

	/// <summary>The tutorial, loaded over the lobby: its steps, the skip button and its two popups.</summary>
	static void TutorialScene()
	{
		// The tutorial is one object holding the manager; it has no canvas and no popup roots.
		var mgr = new GameObject("Tutorial", typeof(BQTutorialMgr)).GetComponent<BQTutorialMgr>();
		GameObject g = mgr.gameObject;
		mgr.seqs = new BQTutorialSeq[]
		{
			Step<BQTutorialSeq>(g, "seq_0_welcome", "Welcome! Let's learn to play a hand."),
			Step<BQTutseq_Delay>(g, "seq_1_delay", "Getting the table ready..."),
			Step<BQTutorialSeq>(g, "seq_2_game", "Your table"),
			Step<BQTutorialSeq>(g, "seq_3_complete", "Well done! The tutorial is complete."),
		};
		// Index 2 is seq_2_game, so this index must follow that step if the order changes.
		mgr.seqs[2].bPlayGame = true;
		Button skip = Child<Button>(g, "skipbtn");
		Child<Text>(skip.gameObject, "Text").text = "Skip";
		// Only the skip button is a field of type GameObject; its click listener calls the manager
		// directly.
		skip.onClick.AddListener(mgr.OnSkipTutorialbtn);
		mgr.skipbtn = skip.gameObject;
		mgr.skippop = Child(g, "skippop");
		Child<Text>(mgr.skippop, "Text").text = "Skip the tutorial?";
		// Both tutorial popups are created with their text and start hidden.
		mgr.skippop.SetActive(false);
		mgr.endtutpop = Child(g, "endtutpop");
		Child<Text>(mgr.endtutpop, "Text").text = "You can play the tutorial again from the settings.";
		mgr.endtutpop.SetActive(false);
		mgr.blockimg = Child<Image>(g, "blockimg");
		// Only the blocking image component is disabled, while its object stays active.
		mgr.blockimg.enabled = false;
	}

	/// <summary>The tutorial's scripted table and the steps that stop its hand.</summary>
	static void TutorialGameScene()
	{
		// The tutorial table is built on Scene<T>, so it has the usual canvas, roots and message
		// prefabs, but no seats.
		UITutorialScene scene = Scene<UITutorialScene>();
		Child(scene.goViewRoot, "TutorialHudView", typeof(BQTutorialHudView)).SetActive(false);
		var mode = Child<BQTutoMode_Classic>(scene.gameObject, "Table");
		GameObject steps = Child(scene.gameObject, "Steps");
		mode.seqs = new BQGameTutseq[]
		{
			Step<BQGameTutseq_Hightlight>(steps, "step_seat", "This is you. Everyone puts in the blind."),
			Step<BQGameTutseq_Hightlight>(steps, "step_pot", "The blinds go to the pot in the middle."),
			Step<BQGameTutseq_Hightlight>(steps, "step_bones", "You get three tiles, then a fourth."),
			Step<BQGameTutseq_Input>(steps, "step_call", "Tap Call to match the bet."),
			Step<BQGameTutseq_Input>(steps, "step_open", "Drag to open your last tile."),
			Step<BQGameTutseq_Input>(steps, "step_bet", "You have a good hand: tap Bet."),
			Step<BQGameTutseq_Input>(steps, "step_confirm", "Make two pairs and tap Confirm."),
			Step<BQGameTutseq_Hightlight>(steps, "step_result", "The higher pairs win the pot!"),
			Step<BQGameTutseq_Endseq>(steps, "step_end", "Back to the lobby"),
		};
		// The labels go in order to the Input steps only: step_call gets Call, step_open gets
		// Open, step_bet gets Bet and step_confirm gets Confirm.
		string[] labels = { "Call", "Open", "Bet", "Confirm" };
		// n counts Input steps. A fifth Input step without a fifth label would run past the end of
		// labels.
		int n = 0;
		foreach (BQGameTutseq step in mode.seqs)
			if (step is BQGameTutseq_Input input)
			{
				// The target button is a child of its step, so it shows and hides with the step.
				Button target = Child<Button>(step.gameObject, "Target");
				Child<Text>(target.gameObject, "Text").text = labels[n++];
				target.onClick.AddListener(input.OnTargetClick);
				// Disabling the Button component stops it from taking clicks until the step's code
				// enables it.
				target.enabled = false;
				// Each Input step holds exactly one target button.
				input.targetbtns = new[] { target };
			}
	}
}
