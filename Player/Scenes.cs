// The scene table: each scene by name in build-index order, with its root objects and their
// components, which views and popups sit under which root, and the prefabs that fields clone.
// What a scene file would have set beyond this is filled by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Player.Scenes.Clear();
		Add("Logo", () => new GameObject("LogoView", typeof(UILogoView)));
		Add("Intro", IntroScene);
		Add("Main", MainScene);
		Add("Game", () => TableScene<UIGameScene, BQNetMode_Classic, BQNetPlayer_Classic, BQNetOwnerPlayer_Classic>());
		Add("TnmtGame", TnmtGameScene);
		Add("Tutorial", TutorialScene);
		Add("TutorialGame", TutorialGameScene);
	}

	static void Add(string name, Action build)
	{
		Player.Scenes.Add(new KeyValuePair<string, Action>(name, build));
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var g = new GameObject(name, components);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	/// <summary>A popup waits hidden under its root; the scene shows and hides it once at Start.</summary>
	static T Pop<T>(GameObject root, string name) where T : Component
	{
		T pop = Child<T>(root, name);
		pop.gameObject.SetActive(false);
		return pop;
	}

	static T Prefab<T>(string name) where T : Component
	{
		return Player.Prefab(name, typeof(T)).GetComponent<T>();
	}

	/// <summary>The canvas with the scene's component, the view root and the popup roots, and the message prefabs.</summary>
	static T Scene<T>() where T : UIBaseScene
	{
		var canvas = new GameObject("Canvas", typeof(Canvas));
		T scene = canvas.AddComponent<T>();
		scene.goViewRoot = Child(canvas, "Views");
		scene.goSlidingPopupRoot = Child(canvas, "SlidingPopups");
		scene.goScalePopupRoot = Child(canvas, "ScalePopups");
		scene.goWebViewPopupRoot = Child(canvas, "WebViewPopups");
		scene.goDynamicPopupRoot = Child(canvas, "DynamicPopups");
		scene.uiWaitingPop = Child<UIWaitingPop>(canvas, "WaitingPop");
		scene.goMessagePop = Player.Prefab("MessagePop", typeof(UIMessagePop));
		scene.goOneBtnMessagePop = Player.Prefab("OneBtnMessagePop", typeof(UIOneBtnMessagePop));
		scene.goTwoBtnMessagePop = Player.Prefab("TwoBtnMessagePop", typeof(UITwoBtnMessagePop));
		scene.goOptionPop = Player.Prefab("OptionPop", typeof(UIOptionPop));
		scene.goSendMessagePop = Player.Prefab("SendMessagePop", typeof(UISendMessagePop));
		return scene;
	}

	static void IntroScene()
	{
		UIIntroScene scene = Scene<UIIntroScene>();
		Child(scene.goViewRoot, "LoginView", typeof(UILoginView)).SetActive(false);
		Pop<UIUpdateClientWarningPop>(scene.goScalePopupRoot, "UpdateClientWarningPop");
	}

	static void MainScene()
	{
		UIMainScene scene = Scene<UIMainScene>();
		GameObject canvas = scene.gameObject;

		var lobby = Child(scene.goViewRoot, "MainLobbyView", typeof(UIMainLobbyView)).GetComponent<UIMainLobbyView>();
		lobby.uiTimeBonusButtonInLeftMenu = Child<UITimeBonusButton>(lobby.gameObject, "TimeBonusButtonInLeftMenu");
		lobby.uiTimeBonusButtonInEventMenu = Child<UITimeBonusButton>(lobby.gameObject, "TimeBonusButtonInEventMenu");
		var chips = Child<UIMoneyInfo>(lobby.gameObject, "ChipInfo");
		var diamonds = Child<UIMoneyInfo>(lobby.gameObject, "DiamondInfo");
		diamonds.shopTab = BQGlobal.eShopTabType.STT_DIAMOND;
		var tickets = Child<UITicketInfo>(lobby.gameObject, "TicketInfo");
		lobby.gameObject.SetActive(false);

		GameObject sliding = scene.goSlidingPopupRoot, scale = scene.goScalePopupRoot, web = scene.goWebViewPopupRoot;

		var myInfo = Pop<UIMyInfoSlidingPop>(sliding, "MyInfoSlidingPop");
		myInfo.uiPlayerInfoPan = Child<UIPlayerInfoPan>(myInfo.gameObject, "PlayerInfoPan");
		myInfo.uiPlayRecordPan = Child<UIPlayRecordPan>(myInfo.gameObject, "PlayRecordPan");

		var shop = Pop<UIShopPop>(sliding, "ShopPop");
		shop.uiShopChipList = Child<UIShopChipList>(shop.gameObject, "ShopChipList");
		shop.uiShopChipList.uiShopChipListItem = Prefab<UIShopChipListItem>("ShopChipListItem");
		shop.uiShopDiamondList = Child<UIShopDiamondList>(shop.gameObject, "ShopDiamondList");
		shop.uiShopDiamondList.uiShopDiamondListItem = Prefab<UIShopDiamondListItem>("ShopDiamondListItem");
		shop.uiShopTicketList = Child<UIShopTicketList>(shop.gameObject, "ShopTicketList");
		shop.uiShopTicketList.uiShopTicketListItem = Prefab<UIShopTicketListItem>("ShopTicketListItem");

		var box = Pop<UIBoxPop>(sliding, "BoxPop");
		box.uiMessageList = Child<UIBoxMessageList>(box.gameObject, "MessageList");
		box.uiMessageList.uiBoxMessageListItem = Prefab<UIBoxMessageListItem>("BoxMessageListItem");
		box.uiGiftList = Child<UIBoxGiftList>(box.gameObject, "GiftList");
		box.uiGiftList.uiBoxGiftListItem = Prefab<UIBoxGiftListItem>("BoxGiftListItem");
		box.uiItemList = Child<UIBoxItemList>(box.gameObject, "ItemList");
		box.uiItemList.uiBoxItemListItem = Prefab<UIBoxItemListItem>("BoxItemListItem");
		box.trTopChip = chips.transform;
		box.trTopDiamond = diamonds.transform;
		box.trTopTicket = tickets.transform;

		var friends = Pop<UIFriendsPop>(sliding, "FriendsPop");
		friends.uiFriendList = Child<UIFriendList>(friends.gameObject, "FriendList");
		friends.uiFriendList.uiFriendListItem = Prefab<UIFriendListItem>("FriendListItem");
		friends.uiFriendRecommendList = Child<UIFriendRecommendList>(friends.gameObject, "FriendRecommendList");
		friends.uiFriendRecommendList.uiFriendRecommendListItem = Prefab<UIFriendRecommendListItem>("FriendRecommendListItem");
		friends.uiFriendRequestedList = Child<UIFriendRequestedList>(friends.gameObject, "FriendRequestedList");
		friends.uiFriendRequestedList.uiFriendRequestedListItem = Prefab<UIFriendRequestedListItem>("FriendRequestedListItem");
		friends.uiFriendInviteList = InviteList(friends.gameObject);

		var missions = Pop<UIMissionPop>(sliding, "MissionPop");
		var missionItem = Prefab<UIMissionListItem>("MissionListItem");
		missions.uiMissionPlayList = MissionList(missions.gameObject, "MissionPlayList", missionItem);
		missions.uiMissionMoneyList = MissionList(missions.gameObject, "MissionMoneyList", missionItem);
		missions.uiMissionSocialList = MissionList(missions.gameObject, "MissionSocialList", missionItem);
		missions.uiMissionOthersList = MissionList(missions.gameObject, "MissionOthersList", missionItem);

		Pop<UIRoomListPop>(sliding, "RoomListPop").uiRoomListItem = Prefab<UIRoomListItem>("RoomListItem");
		Pop<UITournamentPop>(sliding, "TournamentPop");
		Pop<UIMinigameWheelPop>(sliding, "MinigameWheelPop").wheelpieces = new BQWheelPiece[18];

		var buyinItem = Prefab<UIBuyinListItem>("BuyinListItem");
		Pop<UIPlayNowOptionPop>(scale, "PlayNowOptionPop").uiBuyinListItem = buyinItem;
		Pop<UIRoomMakePop>(scale, "RoomMakePop").uiBuyinListItem = buyinItem;
		Pop<UIRoomSearchPop>(scale, "RoomSearchPop");

		var other = Pop<UIOtherUserInfoPop>(scale, "OtherUserInfoPop");
		other.uiOtherPlayerInfoPan = Child<UIOtherPlayerInfoPan>(other.gameObject, "OtherPlayerInfoPan");
		other.uiPlayRecordPan = Child<UIPlayRecordPan>(other.gameObject, "PlayRecordPan");

		var rankReward = Pop<UITnmtRankRewardPop>(scale, "TnmtRankRewardPop");
		rankReward.uiTnmtRankPan = Child<UITnmtRankPan>(rankReward.gameObject, "TnmtRankPan");
		rankReward.uiTnmtRankPan.uiTnmtRankListItem = Prefab<UITnmtRankListItem>("TnmtRankListItem");
		rankReward.uiTnmtRewardsPan = Child<UITnmtRewardsPan>(rankReward.gameObject, "TnmtRewardsPan");
		rankReward.uiTnmtRewardsPan.uiTnmtRewardsListItem = Prefab<UITnmtRewardsListItem>("TnmtRewardsListItem");
		rankReward.uiTnmtLastweekPan = Child<UITnmtLastweekPan>(rankReward.gameObject, "TnmtLastweekPan");
		rankReward.uiTnmtLastweekPan.uiTnmtLastweekListItem = Prefab<UITnmtLastweekListItem>("TnmtLastweekListItem");

		var inviteFB = Pop<UIInviteFBFriendsPop>(scale, "InviteFBFriendsPop");
		inviteFB.uiFriendInviteList = InviteList(inviteFB.gameObject);
		Pop<UIMinigameSlotPop>(scale, "MinigameSlotPop");
		Pop<UIBankruptcyShopPop>(scale, "BankruptcyShopPop");
		Pop<UIBoxMessagePop>(scale, "BoxMessagePop");
		Pop<UIChangePhotoPop>(scale, "ChangePhotoPop");
		Pop<UICropPhotoPop>(scale, "CropPhotoPop");
		Pop<UISelectPhotoPop>(scale, "SelectPhotoPop");
		Pop<UIDailyBonusPop>(scale, "DailyBonusPop");
		Pop<UIWelcomeBonusPop>(scale, "WelcomeBonusPop");
		Pop<UIEditNickPop>(scale, "EditNickPop");
		Pop<UIFacebookAlertPop>(scale, "FacebookAlertPop");
		Pop<UIDisconnectWarningPop>(scale, "DisconnectWarningPop");
		Pop<UIEventNewsPop>(web, "EventNewsPop");
		Pop<UIThirdPartyPaymentPop>(web, "ThirdPartyPaymentPop");

		Child<UIAlarmPop>(canvas, "AlarmPop");
		Child<UIInviteRoomPop>(canvas, "InviteRoomPop");
		Child<UITnmtMatchingPop>(canvas, "TnmtMatchingPop");
	}

	static UIFriendInviteList InviteList(GameObject parent)
	{
		var list = Child<UIFriendInviteList>(parent, "FriendInviteList");
		list.uiFriendRewardListItem = Prefab<UIFriendRewardListItem>("FriendRewardListItem");
		list.uiFriendInviteListItem = Prefab<UIFriendInviteListItem>("FriendInviteListItem");
		return list;
	}

	static UIMissionList MissionList(GameObject parent, string name, UIMissionListItem item)
	{
		var list = Child<UIMissionList>(parent, name);
		list.uiMissionListItem = item;
		return list;
	}

	/// <summary>A table: the HUD view, the mode with its seven seats and the owner's seat (each made from a seat prefab), and the table's popups.</summary>
	static M TableScene<T, M, P, O>() where T : UIGameScene where M : BQNetMode_Classic where P : BQNetPlayer_Classic where O : BQNetOwnerPlayer_Classic
	{
		T scene = Scene<T>();
		var hud = Child<UIHudView>(scene.goViewRoot, "HudView");
		var chat = Child<UIChatBox>(hud.gameObject, "ChatBox");
		chat.uiChatContents = Child<UIChatContents>(chat.gameObject, "ChatContents");
		chat.uiChatContents.uiQuickWordListItem = Prefab<UIQuickWordListItem>("QuickWordListItem");
		chat.uiEmoticonContents = Child<UIEmoticonContents>(chat.gameObject, "EmoticonContents");
		chat.uiEmoticonContents.uiEmoticonListItem = Prefab<UIEmoticonListItem>("EmoticonListItem");
		chat.uiWhisperContents = Child<UIWhisperContents>(chat.gameObject, "WhisperContents");
		chat.uiWhisperContents.uiWhisperUserListItem = Prefab<UIWhisperUserListItem>("WhisperUserListItem");
		hud.uiChatBox = chat;
		hud.uiInvitePlayerPan = Child<UIInvitePlayerPan>(hud.gameObject, "InvitePlayerPan");
		hud.uiInvitePlayerPan.uiInvitePlayerListItem = Prefab<UIInvitePlayerListItem>("InvitePlayerListItem");
		Child<UIMenuBoard>(hud.gameObject, "MenuBoard");
		Child<UINetStatus>(hud.gameObject, "NetStatus");
		hud.gameObject.SetActive(false);

		M mode = Child<M>(scene.gameObject, "Table");
		P seat = Seat<P>("Seat");
		mode.otherPlayer = new BQNetPlayer_Classic[7];
		for (int i = 0; i < mode.otherPlayer.Length; i++)
		{
			mode.otherPlayer[i] = UnityEngine.Object.Instantiate(seat, mode.transform);
			mode.otherPlayer[i].name = "Seat" + i;
		}
		O owner = Seat<O>("OwnerSeat");
		owner.firstPipCount = Child(owner.gameObject, "firstPipCount", typeof(Image), typeof(CanvasGroup)).GetComponent<Image>();
		owner.secondPipCount = Child(owner.gameObject, "secondPipCount", typeof(Image), typeof(CanvasGroup)).GetComponent<Image>();
		mode.ownerPlayer = UnityEngine.Object.Instantiate(owner, mode.transform);
		mode.ownerPlayer.name = "OwnerSeat";

		GameObject scale = scene.goScalePopupRoot;
		var myInfo = Pop<UIMyInfoScalePop>(scale, "MyInfoScalePop");
		myInfo.uiPlayerInfoPan = Child<UIPlayerInfoPan>(myInfo.gameObject, "PlayerInfoPan");
		myInfo.uiPlayRecordPan = Child<UIPlayRecordPan>(myInfo.gameObject, "PlayRecordPan");
		var other = Pop<UIOtherUserInfoPop>(scale, "OtherUserInfoPop");
		other.uiOtherPlayerInfoPan = Child<UIOtherPlayerInfoPan>(other.gameObject, "OtherPlayerInfoPan");
		other.uiPlayRecordPan = Child<UIPlayRecordPan>(other.gameObject, "PlayRecordPan");
		Pop<UITableItemSelectPop>(scale, "TableItemSelectPop").uiTableItemListItem = Prefab<UITableItemListItem>("TableItemListItem");
		Pop<UICardRankPop>(scale, "CardRankPop");
		Pop<UINonInputWarningPop>(scale, "NonInputWarningPop");
		Pop<UIDisconnectWarningPop>(scale, "DisconnectWarningPop");
		return mode;
	}

	/// <summary>A seat prefab; its status balloon is drawn on an image of its own.</summary>
	static P Seat<P>(string name) where P : BQNetPlayer_Classic
	{
		P seat = Prefab<P>(name);
		seat.statusballoon = Child(seat.gameObject, "statusballoon", typeof(Image), typeof(BQStatusBalloon)).GetComponent<BQStatusBalloon>();
		return seat;
	}

	static void TnmtGameScene()
	{
		BQTmntMode_Classic mode = TableScene<UITnmtGameScene, BQTmntMode_Classic, BQTmntPlayer_Classic, BQTmntOwnerPlayer_Classic>();
		mode.prizeIconflier = Child<BQPrizeIconFlier>(mode.gameObject, "PrizeIconFlier");
		mode.prizeIconflier.iconsrc = Player.Prefab("PrizeIcon", typeof(UnityEngine.UI.Image));
		GameObject root = mode.transform.parent.gameObject;
		UIGameScene scene = root.GetComponent<UIGameScene>();
		Pop<UITnmtBankruptcyPop>(scene.goScalePopupRoot, "TnmtBankruptcyPop");
		Pop<UITnmtBlindPop>(scene.goScalePopupRoot, "TnmtBlindPop");
		Pop<UITournamentResultPop>(scene.goScalePopupRoot, "TournamentResultPop");
		Child<UITnmtWaitRefillPop>(root, "TnmtWaitRefillPop");
	}

	/// <summary>A step of the tutorial with the line it shows.</summary>
	static T Step<T>(GameObject parent, string name, string line) where T : Component
	{
		T step = Child<T>(parent, name);
		Child<Text>(step.gameObject, "Text").text = line;
		step.gameObject.SetActive(false);
		return step;
	}

	/// <summary>The tutorial, loaded over the lobby: its steps, the skip button and its two popups.</summary>
	static void TutorialScene()
	{
		var mgr = new GameObject("Tutorial", typeof(BQTutorialMgr)).GetComponent<BQTutorialMgr>();
		GameObject g = mgr.gameObject;
		mgr.seqs = new BQTutorialSeq[]
		{
			Step<BQTutorialSeq>(g, "seq_0_welcome", "Welcome! Let's learn to play a hand."),
			Step<BQTutseq_Delay>(g, "seq_1_delay", "Getting the table ready..."),
			Step<BQTutorialSeq>(g, "seq_2_game", "Your table"),
			Step<BQTutorialSeq>(g, "seq_3_complete", "Well done! The tutorial is complete."),
		};
		mgr.seqs[2].bPlayGame = true;
		mgr.skippop = Child(g, "skippop");
		Child<Text>(mgr.skippop, "Text").text = "Skip the tutorial?";
		mgr.skippop.SetActive(false);
		mgr.endtutpop = Child(g, "endtutpop");
		Child<Text>(mgr.endtutpop, "Text").text = "You can play the tutorial again from the settings.";
		mgr.endtutpop.SetActive(false);
		mgr.blockimg = Child<Image>(g, "blockimg");
		mgr.blockimg.enabled = false;
	}

	/// <summary>The tutorial's scripted table and the steps that stop its hand.</summary>
	static void TutorialGameScene()
	{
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
		foreach (BQGameTutseq step in mode.seqs)
			if (step is BQGameTutseq_Input input)
			{
				Button target = Child<Button>(step.gameObject, "Target");
				target.onClick.AddListener(input.OnTargetClick);
				target.enabled = false;
				input.targetbtns = new[] { target };
			}
	}
}
