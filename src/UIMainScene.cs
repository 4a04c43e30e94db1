/*
 * Drives the main lobby scene over a SmartFox connection. Start checks that a client exists,
 * registers event handlers, fires the opening requests, and shows the lobby either at once or
 * after the Graph API returns invitable friends; with no client it goes back to Intro. Each
 * SendToServer override calls its base version and then sends an extension request named after the
 * command. Some overrides first clear the cached lists that the matching reply refills.
 * OnExtensionResponse switches on the reply's cmd string, writes results into the BQDataManager
 * singleton and redraws whichever popup is visible. Replies can also load the Game, TnmtGame, Main
 * or Intro scene.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using Facebook.Unity;
using SFSLitJson;

/// <summary>
/// Lobby scene built on UIBaseScene. Every request override calls its base method before building
/// its own payload, so base-side work happens before the request is sent.
/// </summary>
public class UIMainScene: UIBaseScene
{
	public UIMainScene()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// All setup below dereferences smartFox, so it runs only when a client exists; otherwise
	/// control returns to the Intro scene.
	/// </summary>
	public override void Start()
	{
		base.Start();

		if (BQSingleton<BQNetManager>.Instance.smartFox != null)
		{
			// Keeps the device screen on for as long as the lobby holds a live connection.
			Screen.sleepTimeout = (SleepTimeout.NeverSleep);

			// Every listener added here is dropped at once by RemoveAllEventListeners in
			// OnConnectionLost, so none of them fires after a lost connection.
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_COUNT_CHANGE, OnUserCountChange);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_ADD, OnRoomAdded);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_REMOVE, OnRoomRemoved);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
			BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);

			// The shop is fetched only while the chip list is empty. A list cached from an earlier
			// visit is reused, because SendToServer_ReqShopList clears all three shop lists and
			// only the list_shop reply refills them.
			if(BQSingleton<BQDataManager>.Instance.normalShopChipList.Count == 0)
			{
				UIBaseScene.active.SendToServer_ReqShopList();
			}
			// Event info and the friend list are gated inside their overrides (judgement day or
			// Facebook user, and Facebook user), so for some accounts these calls send nothing.
			UIBaseScene.active.SendToServer_ReqEventInfo();
			UIBaseScene.active.SendToServer_ReqAlertObj();
			// Friend List
			UIBaseScene.active.SendToServer_ReqFriendList();
			// Facebook Invitable Friend List
			if(BQSingleton<BQDataManager>.Instance.invitableFBFriendList.Count == 0)
			{
				// The lobby view is shown from the Graph callback rather than here, so a first
				// visit waits for the invitable-friend fetch; a cached list shows the lobby at
				// once. Only one page of at most 500 entries is requested.
				FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, InvitableFBFriendsCallback);
			}
			else
			{
				ShowLobbyView();
			}
			// bTnmt is set true by GoToTnmt and false by the quick_join reply, so returning from a
			// tournament game asks for league infos, and that reply opens the tournament popup.
			if(BQSingleton<BQDataManager>.Instance.bTnmt)
			{
				UIBaseScene.active.SendToServer_ReqLeagueInfos();
			}
			// The shop popup opens on a tab only when exactly one of bChipShop and bTicketShop is
			// set; with both or neither it stays closed.
			if(BQSingleton<BQDataManager>.Instance.bChipShop && !BQSingleton<BQDataManager>.Instance.bTicketShop)
			{
				UIShopPop.active.ActivePop();
				UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_CHIP);
			}
			else if(!BQSingleton<BQDataManager>.Instance.bChipShop && BQSingleton<BQDataManager>.Instance.bTicketShop)
			{
				UIShopPop.active.ActivePop();
				UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_TICKET);
			}
		}
		else
		{
			BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
		}
	}

	/// <summary>
	/// Reached once per Start, either directly from Start or from the Graph callback. It selects
	/// the lobby view and starts the lobby music and welcome voice.
	/// </summary>
	void ShowLobbyView()
	{
		UIMainLobbyView.active.SetCurView();

		BQSingleton<BQSoundManager>.Instance.PlayBGM("bgm");
		BQSingleton<BQSoundManager>.Instance.PlayWelcomeVoice();
	}

	/// <summary>
	/// Parses the raw Graph response with LitJson. If the "data" key is missing, the list is left
	/// unchanged, but the progress indicator is still hidden and the lobby still shown.
	/// LoadInvitedFBFriends runs first so the already-invited check below uses current data.
	/// </summary>
	void InvitableFBFriendsCallback(IGraphResult result)
	{
		BQSingleton<BQDataManager>.Instance.LoadInvitedFBFriends();
		var resultData = JsonMapper.ToObject(result.RawResult);
		if(resultData != null)
		{
			if(resultData.Keys.Contains("data"))
			{
				JsonData users = resultData["data"];
				// Each entry is read as {id, name, picture:{data:{url}}}. Any missing field stays
				// an empty string and causes the entry to be dropped below.
				for(int i = 0; i< users.Count; i++)
				{
					string id = string.Empty;
					string name = string.Empty;
					string photoUrl = string.Empty;

					JsonData user = users[i];
					if(user.Keys.Contains("id"))
					{
						id = user["id"].ToString();
					}
					if(user.Keys.Contains("name"))
					{
						name = user["name"].ToString();
					}
					if(user.Keys.Contains("picture"))
					{
						var picture = user["picture"];
						if(picture.Keys.Contains("data"))
						{
							var photo = picture["data"];
							if(photo.Keys.Contains("url"))
							{
								photoUrl = photo["url"].ToString();
							}
						}
					}
					// Entries are keyed by display name, not id. A name already invited or already
					// listed is skipped, so of two friends sharing a name only the first is kept.
					// Checking ContainsKey first keeps Add from meeting an existing key. Entries
					// without an id, name or photo URL are never added.
					if(!BQSingleton<BQDataManager>.Instance.invitedFBFriends.ContainsKey(name)
						&& !BQSingleton<BQDataManager>.Instance.invitableFBFriendList.ContainsKey(name)
						&& !string.IsNullOrEmpty(id)
						&& !string.IsNullOrEmpty(name)
						&& !string.IsNullOrEmpty(photoUrl))
					{
						FBUser user_info = new FBUser(id, name, photoUrl);
						BQSingleton<BQDataManager>.Instance.invitableFBFriendList.Add(name, user_info);
					}
				}
			}
		}

		// Hides the progress indicator and shows the lobby whether or not any friends were parsed.
		BQPlugin.ShowProgress(false, string.Empty);
		ShowLobbyView();
	}

	/// <summary>
	/// Listeners are removed first, so no further network events reach this scene while the popup
	/// is up. The reason string is matched against the SFS2X disconnection constants. IDLE gives a
	/// one-button popup whose button goes to Intro. KICK shows the duplicate-account text. Any
	/// other reason shows the generic warning popup.
	/// </summary>
	void OnConnectionLost(BaseEvent evt)
	{
		BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners();

		string reason = (string)evt.Params["reason"];
		if(reason == ClientDisconnectionReason.IDLE)
		{
			//An idle disconnection was detected by the SFS2X API
			ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("ConnectLost.IdleTooLong"), GoToIntro, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
		}
		else if(reason == ClientDisconnectionReason.KICK)
		{
			//Kicked by moderator (normal kick, not ban)
			UIDisconnectWarningPop.active.ActivePop();
			UIDisconnectWarningPop.active.SetInfo(LanguageManager.Instance.GetTextValue("ConnectLost.DuplicateAccount"));
		}
		else
		{
			//Other disconnection causes...
			UIDisconnectWarningPop.active.ActivePop();
			UIDisconnectWarningPop.active.SetInfo(LanguageManager.Instance.GetTextValue("DisconnectWarningPop.Message"));
		}
	}

	void OnConnectionRetry(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Retry...");
	}

	void OnConnectionResume(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Resume...");
	}

	void GoToIntro()
	{
		BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
	}

	void OnUserCountChange(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		if(room.IsGame && UIRoomListPop.active.gameObject.activeInHierarchy)
		{
		}
	}

	void OnRoomAdded(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		if(room.IsGame && UIRoomListPop.active.gameObject.activeInHierarchy)
		{
		}
	}

	public void OnRoomRemoved(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		if(room.IsGame && UIRoomListPop.active.gameObject.activeInHierarchy)
		{
		}
	}

	/// <summary>
	/// Message, gift and item lists are emptied before list_depo is sent, so the reply rebuilds
	/// them from scratch instead of appending duplicates.
	/// </summary>
	public override void SendToServer_ReqDepoList()
	{
		base.SendToServer_ReqDepoList();

		BQSingleton<BQDataManager>.Instance.myMessageList.Clear();
		BQSingleton<BQDataManager>.Instance.myGiftList.Clear();
		BQSingleton<BQDataManager>.Instance.myItemList.Clear();
		ISFSObject sfso = new SFSObject();
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("list_depo", sfso));
	}

	/// <summary>
	/// The server answers with deleted_depo_id, which the claim_depo case uses to drop the entry
	/// from the popup and from the local lists.
	/// </summary>
	public override void SendToServer_ReqClaimDepo(long nDepoId)
	{
		base.SendToServer_ReqClaimDepo(nDepoId);

		ISFSObject sfso = new SFSObject();
		sfso.PutLong("depo_id", nDepoId);

		ExtensionRequest request = new ExtensionRequest("claim_depo", sfso);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	/// <summary>
	/// The request time is logged here and the reply time in the claim_all_depo case, so the round
	/// trip can be read from the log.
	/// </summary>
	public override void SendToServer_ReqClaimAllDepo()
	{
		BQUtil.DebugLog("=== REQ ClaimAllDepo Time : " + System.DateTime.Now.ToLongTimeString());
		base.SendToServer_ReqClaimAllDepo();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("claim_all_depo", new SFSObject()));
	}

	public override void SendToServer_ReqSetReadCheck(long nDepoId)
	{
		base.SendToServer_ReqSetReadCheck(nDepoId);

		ISFSObject sfso = new SFSObject();
		sfso.PutLong("depo_id", nDepoId);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("set_read_check", sfso));
	}

	/// <summary>
	/// Clears the chip, ticket and cash lists before list_shop is sent. Start relies on this: an
	/// empty chip list is its signal to ask again.
	/// </summary>
	public override void SendToServer_ReqShopList()
	{
		base.SendToServer_ReqShopList();

		BQSingleton<BQDataManager>.Instance.normalShopChipList.Clear();
		BQSingleton<BQDataManager>.Instance.normalShopTicketList.Clear();
		BQSingleton<BQDataManager>.Instance.cashShopList.Clear();
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("list_shop", new SFSObject()));
	}

	/// <summary>
	/// The buy_shop reply has no handling in this class beyond the empty case.
	/// </summary>
	public override void SendToServer_ReqBuyShop(int nId)
	{
		base.SendToServer_ReqBuyShop(nId);

		ISFSObject sfso = new SFSObject();
		sfso.PutInt("id", nId);

		ExtensionRequest request = new ExtensionRequest("buy_shop", sfso);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	public override void SendToServer_ReqBuyCashShop(string strProductId)
	{
		base.SendToServer_ReqBuyCashShop(strProductId);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("id", strProductId);

		ExtensionRequest request = new ExtensionRequest("buy_cash_shop", sfso);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	/// <summary>
	/// First step of a store purchase. The google_payload reply hands productId and the server
	/// payload to BQIAPManager.Purchase, and the resulting receipt is later sent through
	/// SendToServer_ReqGoogleDeliver.
	/// </summary>
	public override void SendToServer_ReqGooglePayload(string strProductId)
	{
		base.SendToServer_ReqGooglePayload(strProductId);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("productId", strProductId);

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("google_payload", sfso));
	}

	public override void SendToServer_ReqGoogleDeliver(string strReceipt)
	{
		base.SendToServer_ReqGoogleDeliver(strReceipt);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("google_receipt", strReceipt);

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("google_deliver", sfso));
	}

	public override void SendToServer_ReqAppStoreDeliver(string strReceipt)
	{
		base.SendToServer_ReqAppStoreDeliver(strReceipt);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("appstore_reciept", strReceipt);

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("appstore_deliver", sfso));
	}

	/// <summary>
	/// The facebook_payload reply passes fb_url and the payload to BQIAPManager.PurchaseFB.
	/// </summary>
	public override void SendToServer_ReqFacebookPayload(string strProductId)
	{
		base.SendToServer_ReqFacebookPayload(strProductId);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("productId", strProductId);

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("facebook_payload", sfso));
	}

	public override void SendToServer_ReqMissionList()
	{
		// Sent only on judgement day or for a Facebook user; otherwise neither the base method nor
		// the request runs, and the mission lists keep their old contents.
		if(BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			base.SendToServer_ReqMissionList();

			BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("quest_list", new SFSObject()));
		}
	}

	/// <summary>
	/// The quest_reward reply finds the category again from xlMission by quest_id, not from the
	/// category string sent here.
	/// </summary>
	public override void SendToServer_ReqMissionReward(string strCategory, long nMissionUuid)
	{
		base.SendToServer_ReqMissionReward(strCategory, nMissionUuid);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("category", strCategory);
		sfso.PutLong("quest_uuid", nMissionUuid);

		ExtensionRequest request = new ExtensionRequest("quest_reward", sfso);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	public override void SendToServer_ReqFriendList()
	{
		// Only Facebook users get a friend list. Related friend data is cleared before the request
		// so the reply does not mix with stale entries.
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			base.SendToServer_ReqFriendList();

			BQSingleton<BQDataManager>.Instance.ClearRelatedFriendList();
			BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("friend_list", new SFSObject()));
		}
	}

	/// <summary>
	/// The reply marks the friend as no longer sendable and lowers the local daily ticket count by
	/// one.
	/// </summary>
	public override void SendToServer_ReqSendFriendTicket(string strUuid)
	{
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			base.SendToServer_ReqSendFriendTicket(strUuid);

			ISFSObject sfso = new SFSObject();
			sfso.PutUtfString("friendship_id", strUuid);

			ExtensionRequest request = new ExtensionRequest("send_friend_ticket", sfso);
			BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
		}
	}

	public override void SendToServer_ReqReportFriendInvite(int nInviteCount)
	{
		base.SendToServer_ReqReportFriendInvite(nInviteCount);

		ISFSObject sfso = new SFSObject();
		sfso.PutInt("invite_count", nInviteCount);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("report_friend_invite", sfso));
	}

	public override void SendToServer_ReqClaimInviteReward(int nRewardIndex)
	{
		base.SendToServer_ReqClaimInviteReward(nRewardIndex);

		ISFSObject sfso = new SFSObject();
		sfso.PutInt("reward_idx", nRewardIndex);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("claim_invite_reward", sfso));
	}

	/// <summary>
	/// Example: nRoomType 2, strRoomSpeed "slow" and nRoomMaxPlayer 0 send room_type 2, room_speed
	/// "slow" and max_player 5. The quick_join reply's fallback stores the raw BQOption values,
	/// "any" or 0, not these substitutes.
	/// </summary>
	public override void SendToServer_ReqQuickJoinRoom()
	{
		base.SendToServer_ReqQuickJoinRoom();

		ISFSObject sfso = new SFSObject();
		sfso.PutInt("room_type", BQOption.nRoomType);

		// 설정에서 방속도Any = fast로 요청
		if(BQOption.strRoomSpeed == "any")
		{
			sfso.PutUtfString("room_speed", "fast");
		}
		else
		{
			sfso.PutUtfString("room_speed", BQOption.strRoomSpeed);
		}

		// if you don't select max players, it will be selected "max5". 
		if(BQOption.nRoomMaxPlayer == 0)
		{
			sfso.PutInt("max_player", 5);
		}
		else
		{
			sfso.PutInt("max_player", BQOption.nRoomMaxPlayer);
		}

		ExtensionRequest request = new ExtensionRequest("quick_join", sfso);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	public override void SendToServer_ReqWheelInfo()
	{
		base.SendToServer_ReqWheelInfo();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("wheel_info", new SFSObject()));
	}

	public override void SendToServer_ReqSpinWheel()
	{
		base.SendToServer_ReqSpinWheel();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("spin_wheel", new SFSObject()));
	}

	/// <summary>
	/// Same gate as the mission list: judgement day or a Facebook user, otherwise nothing is sent.
	/// </summary>
	public override void SendToServer_ReqEventInfo()
	{
		if(BQSingleton<BQDataManager>.Instance.IsJudgementday || BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			base.SendToServer_ReqEventInfo();

			BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("event_info", new SFSObject()));
		}
	}

	/// <summary>
	/// The alert_obj and shop_alert_checked replies share one handler, since both carry an
	/// alert_obj payload.
	/// </summary>
	public override void SendToServer_ReqAlertObj()
	{
		base.SendToServer_ReqAlertObj();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("alert_obj", new SFSObject()));
	}

	public override void SendToServer_ReqShopAlertChecked(string strShopType)
	{
		base.SendToServer_ReqShopAlertChecked(strShopType);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("type_shop", strShopType);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("shop_alert_checked", sfso));
	}

	public override void SendToServer_ReqFinishTutorial()
	{
		base.SendToServer_ReqFinishTutorial();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("finish_tutorial", new SFSObject()));
	}

	/// <summary>
	/// The reply resets cached data, stores the new account in PlayerPrefs and goes back to Intro
	/// to log in again.
	/// </summary>
	public override void SendToServer_ReqGuestToFacebook(string strToken)
	{
		base.SendToServer_ReqGuestToFacebook(strToken);

		ISFSObject sfso = new SFSObject();
		sfso.PutUtfString("fb_token", strToken);

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("guest_to_facebook", sfso));
	}

	public override void SendToServer_ReqOffKickedNoblind()
	{
		base.SendToServer_ReqOffKickedNoblind();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("off_kicked_noblind", new SFSObject()));
	}

	public override void SendToServer_ReqOffKickedIdleCheck()
	{
		base.SendToServer_ReqOffKickedIdleCheck();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("off_kicked_idle_check", new SFSObject()));
	}

	/// <summary>
	/// TnmtLeagueList is emptied before the request so the reply's Add calls by league_id start
	/// from an empty list.
	/// </summary>
	public override void SendToServer_ReqLeagueInfos()
	{
		base.SendToServer_ReqLeagueInfos();

		BQSingleton<BQDataManager>.Instance.TnmtLeagueList.Clear();
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("league_infos", new SFSObject()));
	}

	/// <summary>
	/// The base handler runs first, then the cmd switch runs inside a try block. A cast error,
	/// missing key or absent popup is only logged, so it does not leave this method. Replies with
	/// no params or with an error_obj are ignored here.
	/// </summary>
	public override void OnExtensionResponse(BaseEvent evt)
	{
		base.OnExtensionResponse(evt);

		try
		{
			String cmd = (String)evt.Params["cmd"];
			ISFSObject dt = (SFSObject)evt.Params["params"];
			if(dt == null)
				return;

			if(dt.ContainsKey("error_obj"))
				return;

			switch(cmd)
			{
			// Each entry is converted SFSObject to JSON to BoxContentInfo through JsonUtility.
			// Then json_obj is set straight from the SFSObject. Content types "text" and
			// "json_text" go to messages; any other type goes to gifts.
			case "list_depo":
				{
					ISFSArray depoArray = dt.GetSFSArray("list_depo");
					for(int k = 0; k < depoArray.Size(); k++)
					{
						BoxContentInfo boxInfo = new BoxContentInfo();
						SFSObject sfso = (SFSObject)depoArray.GetSFSObject(k);
						boxInfo = JsonUtility.FromJson<BoxContentInfo>(sfso.ToJson());
						boxInfo.json_obj = sfso.GetSFSObject("json_obj");
						if(boxInfo.content_type == "text" || boxInfo.content_type == "json_text")
						{
							BQSingleton<BQDataManager>.Instance.myMessageList.Add(boxInfo);
						}
						else
						{
							BQSingleton<BQDataManager>.Instance.myGiftList.Add(boxInfo);
						}
					}
					// Messages are sorted by depo_id in descending order, e.g. ids 3, 9, 5 become
					// 9, 5, 3. The gift list keeps server order.
					BQSingleton<BQDataManager>.Instance.myMessageList.Sort((x, y) => {
						if(x.depo_id == y.depo_id)
						{
							return 0;
						}
						else
						{
							if(x.depo_id < y.depo_id)
							{
								return 1;
							}
							else
							{
								return -1;
							}
						}
					});
					if(UIBoxPop.active.gameObject.activeInHierarchy)
					{
						UIBoxPop.active.SetInfo();
					}
					break;
				}

			case "claim_depo":
				{
					// The popup entry is removed first. Then at most one local entry is removed:
					// the first message with that id, or, only if no message matched, the first
					// gift with it.
					long nDepoId = dt.GetLong("deleted_depo_id");
					UIBoxPop.active.DeleteBoxInfo(nDepoId);
					bool bDeleted = false;
					for(int i = 0; i < BQSingleton<BQDataManager>.Instance.myMessageList.Count; i++)
					{
						if(BQSingleton<BQDataManager>.Instance.myMessageList[i].depo_id == nDepoId)
						{
							BQSingleton<BQDataManager>.Instance.myMessageList.RemoveAt(i);
							bDeleted = true;
							break;
						}
					}
					if(bDeleted == false)
					{
						for(int i = 0; i < BQSingleton<BQDataManager>.Instance.myGiftList.Count; i++)
						{
							if(BQSingleton<BQDataManager>.Instance.myGiftList[i].depo_id == nDepoId)
							{
								BQSingleton<BQDataManager>.Instance.myGiftList.RemoveAt(i);
								break;
							}
						}
					}
					break;
				}

			case "claim_all_depo":
				{
					BQUtil.DebugLog("=== RES ClaimAllDepo Time : " + System.DateTime.Now.ToLongTimeString());
					// Only gifts are cleared; messages stay in myMessageList.
					BQSingleton<BQDataManager>.Instance.myGiftList.Clear();
					UIBoxPop.active.AllGiftReceived();
					break;
				}

			case "set_read_check":
				// Only the visible popup's message list is marked read; myMessageList itself is
				// not changed here.
				if(UIBoxPop.active.gameObject.activeInHierarchy)
				{
					long nDepoId = dt.GetLong("depo_id");
					UIBoxPop.active.uiMessageList.SetReadCheck(nDepoId);
				}
				break;

			case "list_shop":
				{
					// Only items with on_sale 1 are kept. Normal items of product_type 1 go to
					// chips and type 2 go to tickets; any other type is dropped.
					ISFSArray normalShopArray = dt.GetSFSArray("shop_normal");
					for(int i = 0; i < normalShopArray.Size(); i++)
					{
						NormalShopInfo normalShopInfo = new NormalShopInfo();
						SFSObject sfso = (SFSObject)normalShopArray.GetSFSObject(i);
						normalShopInfo = JsonUtility.FromJson<NormalShopInfo>(sfso.ToJson());
						if(normalShopInfo.on_sale == 1)
						{
							if(normalShopInfo.product_type == 1)
							{
								BQSingleton<BQDataManager>.Instance.normalShopChipList.Add(normalShopInfo);
							}
							else if(normalShopInfo.product_type == 2)
							{
								BQSingleton<BQDataManager>.Instance.normalShopTicketList.Add(normalShopInfo);
							}
						}
					}
					ISFSArray cashShopArray = dt.GetSFSArray("shop_cash");
					for(int i = 0; i < cashShopArray.Size(); i++)
					{
						CashShopInfo cashShopInfo = new CashShopInfo();
						SFSObject sfso = (SFSObject)cashShopArray.GetSFSObject(i);
						cashShopInfo = JsonUtility.FromJson<CashShopInfo>(sfso.ToJson());
						if(cashShopInfo.on_sale == 1)
						{
							BQSingleton<BQDataManager>.Instance.cashShopList.Add(cashShopInfo);
						}
					}

					// The three lists are sorted by show_order in ascending order, e.g. 3, 1, 2
					// become 1, 2, 3. List.Sort is not stable, so items with equal show_order may
					// change order.
					BQSingleton<BQDataManager>.Instance.normalShopChipList.Sort((x, y) => {
						if(x.show_order == y.show_order)
						{
							return 0;
						}
						else
						{
							if(x.show_order > y.show_order)
							{
								return 1;
							}
							else
							{
								return -1;
							}
						}
					});
					BQSingleton<BQDataManager>.Instance.normalShopTicketList.Sort((x, y) => {
						if(x.show_order == y.show_order)
						{
							return 0;
						}
						else
						{
							if(x.show_order > y.show_order)
							{
								return 1;
							}
							else
							{
								return -1;
							}
						}
					});
					BQSingleton<BQDataManager>.Instance.cashShopList.Sort((x, y) => {
						if(x.show_order == y.show_order)
						{
							return 0;
						}
						else
						{
							if(x.show_order > y.show_order)
							{
								return 1;
							}
							else
							{
								return -1;
							}
						}
					});
					break;
				}

			case "buy_shop":   break;

			case "buy_cash_shop":
				UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("ThePurchaseHasBeenCompleted"));
				break;

			case "google_payload":
				BQSingleton<BQIAPManager>.Instance.Purchase(dt.GetUtfString("productId"), dt.GetUtfString("google_payload"));
				break;

			case "facebook_payload":
				BQSingleton<BQIAPManager>.Instance.PurchaseFB(dt.GetUtfString("fb_url"), dt.GetUtfString("facebook_payload"));
				break;

			// Four delivery commands share this handling. Only google_deliver hides the progress
			// indicator. A visible bankruptcy shop is cleared in every case.
			case "google_deliver":
			case "appstore_deliver":
			case "facebook_deliver":
			case "notice_purchase_finish":
				if(cmd == "google_deliver")
				{
					BQPlugin.ShowProgress(false, string.Empty);
				}
				if(UIBankruptcyShopPop.active != null && UIBankruptcyShopPop.active.gameObject.activeInHierarchy)
				{
					UIBankruptcyShopPop.active.ClearPop();
				}
				int nDeliverType = dt.GetInt("deliver_type");
				int nDeliverAmount = dt.GetInt("deliver_amount");
				// Nothing more happens when deliver_amount is 0 or below. Otherwise
				// notice_purchase_finish shows the message only while the third-party payment
				// popup is hidden. Example: amount 100 with that popup visible shows no message
				// but still requests a placement. deliver_type 1 requests "PurchaseDia"; any other
				// type requests "PurchaseChip".
				if(nDeliverAmount > 0)
				{
					if(cmd != "notice_purchase_finish" || UIThirdPartyPaymentPop.active.gameObject.activeInHierarchy == false)
					{
						UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("ThePurchaseHasBeenCompleted"));
					}

					if(nDeliverType == 1)
					{
						BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("PurchaseDia");
					}
					else
					{
						BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("PurchaseChip");
					}
				}
				break;

			case "quest_list":
				{
					// All four mission lists are rebuilt. Each key of quest_list picks the target
					// list, and entries under any key other than play, money, social or other are
					// parsed and dropped.
					BQSingleton<BQDataManager>.Instance.missionPlayList.Clear();
					BQSingleton<BQDataManager>.Instance.missionMoneyList.Clear();
					BQSingleton<BQDataManager>.Instance.missionSocialList.Clear();
					BQSingleton<BQDataManager>.Instance.missionOthersList.Clear();
					SFSObject questListObject = (SFSObject)dt.GetSFSObject("quest_list");
					foreach(string key in questListObject.GetKeys())
					{
						ISFSArray questArray = questListObject.GetSFSArray(key);
						for(int k = 0; k < questArray.Size(); k++)
						{
							SFSObject sfso = (SFSObject)questArray.GetSFSObject(k);

							MissionInfo info = new MissionInfo();
							info = JsonUtility.FromJson<MissionInfo>(sfso.ToJson());
							switch(key)
							{
							case "play":
								BQSingleton<BQDataManager>.Instance.missionPlayList.Add(info);
								break;
							case "money":
								BQSingleton<BQDataManager>.Instance.missionMoneyList.Add(info);
								break;
							case "social":
								BQSingleton<BQDataManager>.Instance.missionSocialList.Add(info);
								break;
							case "other":
								BQSingleton<BQDataManager>.Instance.missionOthersList.Add(info);
								break;
							}
						}
					}
					// The lists are sorted before the visible popup redraws from them.
					BQSingleton<BQDataManager>.Instance.SortMissionList();
					if(UIMissionPop.active.gameObject.activeInHierarchy)
					{
						UIMissionPop.active.SetInfo();
					}
					break;
				}

			case "quest_reward":
				// The category comes from xlMission data for quest_id. Switching on null matches
				// no case, so an unknown quest id or category leaves missionList null and nothing
				// changes.
				int quest_id = dt.GetInt("quest_id");
				var xlMissionData = BQSingleton<BQDataManager>.Instance.xlMission.GetData(quest_id);
				List<MissionInfo> missionList = null;
				switch(xlMissionData != null ? xlMissionData.catagory : null)
				{
				case "play":
					missionList = BQSingleton<BQDataManager>.Instance.missionPlayList;
					break;
				case "money":
					missionList = BQSingleton<BQDataManager>.Instance.missionMoneyList;
					break;
				case "social":
					missionList = BQSingleton<BQDataManager>.Instance.missionSocialList;
					break;
				case "other":
					missionList = BQSingleton<BQDataManager>.Instance.missionOthersList;
					break;
				}

				if(missionList != null)
				{
					// With new_quest present, the finished mission is replaced: the first entry
					// with the old quest_id is removed, the new one is appended, and all lists are
					// sorted again. Without it, the entry is only marked rewarded. In both paths
					// the popup is updated before the list.
					if(dt.ContainsKey("new_quest"))
					{
						SFSObject sfso = (SFSObject)dt.GetSFSObject("new_quest");
						MissionInfo missionInfo = new MissionInfo();
						missionInfo = JsonUtility.FromJson<MissionInfo>(sfso.ToJson());
						UIMissionPop.active.SetMissionItemToNextMission(quest_id, missionInfo);
						for(int i = 0; i < missionList.Count; i++)
						{
							if(missionList[i].quest_id == quest_id)
							{
								missionList.RemoveAt(i);
								break;
							}
						}
						missionList.Add(missionInfo);
						BQSingleton<BQDataManager>.Instance.SortMissionList();
					}
					else
					{
						UIMissionPop.active.SetMissionItemToComplete(quest_id);
						for(int i = 0; i < missionList.Count; i++)
						{
							if(missionList[i].quest_id == quest_id)
							{
								missionList[i].is_rewarded = true;
								break;
							}
						}
					}
				}
				break;

			case "send_friend_ticket":
				// The friend is looked up by the account echoed back; an unknown account skips the
				// flag update, but the count and message below still run.
				string account = dt.GetUtfString("account");
				if(BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(account))
				{
					BQSingleton<BQDataManager>.Instance.friendList[account].is_sendable_ticket = false;
					if(UIFriendsPop.active.gameObject.activeInHierarchy)
					{
						UIFriendsPop.active.SetSendableTicket(account, false);
					}
				}

				if(dt.ContainsKey("friend_ticket_send_reward"))
				{
					BQSingleton<BQDataManager>.Instance.nFriendTicketSendReward = dt.GetLong("friend_ticket_send_reward");
				}
				// The remaining count is lowered locally, not read from the reply. Example:
				// ticket_left 5 becomes 4, and the success text is formatted with 4 and the reward
				// from ConvertGoldstring.
				BQSingleton<BQDataManager>.Instance.dailyTicketInfo.ticket_left -= 1;
				var strDesc = string.Format(LanguageManager.Instance.GetTextValue("FriendsPop.SendTicketSuccess"),
					BQSingleton<BQDataManager>.Instance.dailyTicketInfo.ticket_left, BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.nFriendTicketSendReward));

				ActiveOneBtnMessagePop(strDesc);
				break;

			case "friend_list":
			case "request_friend":
			case "answer_request_friend":
				// No friend entries are parsed here. These commands only refresh the stored send
				// reward and redraw the friends popup if it is visible.
				if(dt.ContainsKey("friend_ticket_send_reward"))
				{
					BQSingleton<BQDataManager>.Instance.nFriendTicketSendReward = dt.GetLong("friend_ticket_send_reward");
				}

				if(UIFriendsPop.active.gameObject.activeInHierarchy)
				{
					UIFriendsPop.active.SetInfo();
				}

				if(cmd == "request_friend" && dt.GetUtfString("request_result") == "ALREADY_HAVE_REQUEST")
				{
					// 이미 요청됨.
					ActiveOneBtnMessagePop("Already requested, please go to Friend Request.");
				}
				break;

			case "quick_join":
				{
					// The room id is looked up in the client's own room list. If it is found, the
					// player enters that room as a player; if not, the next scene is told to
					// create a room from the current BQOption values.
					int nRoomId = dt.GetInt("room_id");

					// 입장할 방을 찾음
					Room goToRoom = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(nRoomId);
					if(goToRoom != null)
					{
						// 방 정보 Setting
						BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
						BQSingleton<BQDataManager>.Instance.curGameRoomInfo = new RoomInfo(goToRoom);
						BQSingleton<BQDataManager>.Instance.bAsSpectator = false;
					}
					else  // 입장할 방이 없으면 방을 만드는쪽으로
					{
						BQSingleton<BQDataManager>.Instance.bMakeGameRoom = true;
						BQSingleton<BQDataManager>.Instance.nMakeGameRoomType = BQOption.nRoomType;
						BQSingleton<BQDataManager>.Instance.strMakeGameRoomSpeed = BQOption.strRoomSpeed;
						BQSingleton<BQDataManager>.Instance.nMakeGameRoomMaxPlayer = BQOption.nRoomMaxPlayer;
						BQSingleton<BQDataManager>.Instance.curGameRoomInfo = null;
					}
				}
				// Either path clears the tournament flag and loads the Game scene.
				BQSingleton<BQDataManager>.Instance.bTnmt = false;
				BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
				break;

			case "wheel_info":
				// The cached wheel state is updated before the popup opens with the same three
				// values.
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_level = dt.GetInt("wheel_level");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count = dt.GetInt("wheel_today_spin_count");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max = dt.GetInt("wheel_today_spin_max");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.daily_wheel_resets_in = dt.GetLong("daily_wheel_resets_in");
				UIMinigameWheelPop.active.ActivePop();
				UIMinigameWheelPop.active.SetInfo(dt.GetInt("wheel_level"), dt.GetInt("wheel_today_spin_count"), dt.GetInt("wheel_today_spin_max"));
				break;


			case "spin_wheel":
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_level = dt.GetInt("wheel_level");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count = dt.GetInt("wheel_today_spin_count");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max = dt.GetInt("wheel_today_spin_max");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.daily_wheel_resets_in = dt.GetLong("daily_wheel_resets_in");
				// A wheel level-up also requests a placement for the new level; SpinResult
				// receives the win amount, the landed number and the level-up flag.
				if(dt.GetBool("has_wheel_lv_up"))
				{
					BQSingleton<BQTapjoyManager>.Instance.RequestWheelLevelupPlacement(dt.GetInt("wheel_level"));
				}
				UIMinigameWheelPop.active.SpinResult(dt.GetLong("win_amount"), dt.GetInt("wheel_num"), dt.GetBool("has_wheel_lv_up"));
				break;

			case "event_info":
				// Stores the bonus timers and wheel counters, but not wheel_level, then restarts
				// the lobby's time-bonus refresh.
				BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max = dt.GetLong("time_bonus_term_max");
				BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in = dt.GetLong("time_bonus_resets_in");
				BQSingleton<BQDataManager>.Instance.eventInfo.weekly_bonus_resets_in = dt.GetLong("weekly_bonus_resets_in");
				BQSingleton<BQDataManager>.Instance.eventInfo.last_weekly_bonus_idx = dt.GetInt("last_weekly_bonus_idx");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count = dt.GetInt("wheel_today_spin_count");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max = dt.GetInt("wheel_today_spin_max");
				BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.daily_wheel_resets_in = dt.GetLong("daily_wheel_resets_in");
				UIMainLobbyView.active.StartTimeBonusRefresh();
				break;

			case "guest_to_facebook":
				{
					// Cached data is reset before the account is checked, so an empty account
					// leaves the data cleared while the scene stays.
					BQSingleton<BQDataManager>.Instance.InitData();
					string strAccount = dt.GetUtfString("account");
					if(!string.IsNullOrEmpty(strAccount))
					{
						PlayerPrefs.SetString("bq_account", strAccount);
						PlayerPrefs.SetString("bq_acc_type", "facebook");
						// With CONNECTION_LOST removed first, a connection loss after this point
						// no longer reaches OnConnectionLost and its popups.
						BQSingleton<BQNetManager>.Instance.smartFox.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
						GoToIntro();
					}
				}
				break;

			case "room_invitation":
				// Invitations are dropped while BQOption.bInviteRoom is off. A room unknown to the
				// client is passed as a null RoomInfo, with the inviter parsed into FriendInfo.
				if(BQOption.bInviteRoom)
				{
					RoomInfo roomInfo = null;
					Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(dt.GetInt("room_id"));
					if(room != null)
					{
						roomInfo = new RoomInfo(room);
					}
					SFSObject sfso = (SFSObject)dt.GetSFSObject("inviter");
					FriendInfo friendInfo = new FriendInfo();
					friendInfo = JsonUtility.FromJson<FriendInfo>(sfso.ToJson());
					UIInviteRoomPop.active.SetInfo(friendInfo, roomInfo);
				}
				break;

			// The placement is requested only when the tutorial was not yet marked done. The Main
			// scene is then reloaded with the flag set.
			case "finish_tutorial":
				if(BQSingleton<BQDataManager>.Instance.is_tutorial_done == false)
				{
					BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("CompleteTutorial");
				}
				BQSingleton<BQDataManager>.Instance.is_tutorial_done = true;
				BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");
				break;

			case "alert_obj":
			case "shop_alert_checked":
				{
					// alertInfo is replaced only when shop_alert is present, and shop_alert is
					// deserialized separately into its own field. A reply without alert_obj throws
					// on the next line and ends in the outer catch.
					SFSObject alertObject = (SFSObject)dt.GetSFSObject("alert_obj");
					SFSObject shopAlertObject = (SFSObject)alertObject.GetSFSObject("shop_alert");
					if(shopAlertObject != null)
					{
						BQSingleton<BQDataManager>.Instance.alertInfo = JsonUtility.FromJson<AlertInfo>(alertObject.ToJson());
						BQSingleton<BQDataManager>.Instance.alertInfo.shop_alert = JsonUtility.FromJson<ShopAlertInfo>(shopAlertObject.ToJson());
					}
					break;
				}

			case "change_nickname":
				// Each popup is touched only when its instance exists and is visible.
				if(UIEditNickPop.active != null && UIEditNickPop.active.gameObject.activeInHierarchy)
				{
					UIEditNickPop.active.ClearPop();
				}
				if (UIMyInfoSlidingPop.active != null && UIMyInfoSlidingPop.active.gameObject.activeInHierarchy)
				{
					UIMyInfoSlidingPop.active.SetNickname(dt.GetUtfString("nick"));
				}
				break;

			case "finish_profile_photo":
				{
					// The cached picture for the user's own account is removed, so later lookups
					// cannot reuse the old photo. UIMyInfo is updated only when the sliding info
					// popup is visible.
					BQSingleton<BQDataManager>.Instance.savedProfilePicList.Remove(BQSingleton<BQDataManager>.Instance.myUserInfo.user_account);
					if(UISelectPhotoPop.active != null && UISelectPhotoPop.active.gameObject.activeInHierarchy)
					{
						UISelectPhotoPop.active.ClearPop();
					}
					if(UIMyInfoSlidingPop.active != null && UIMyInfoSlidingPop.active.gameObject.activeInHierarchy)
					{
						UIMyInfoSlidingPop.active.OnPhotoChanged();
						UIMyInfo.active.OnPhotoChanged();
					}
					break;
				}

			case "photo_info":
				// The custom photo URL and account go to the box message popup only while it is
				// visible.
				if(UIBoxMessagePop.active != null && UIBoxMessagePop.active.gameObject.activeInHierarchy)
				{
					UIBoxMessagePop.active.OnResponsePhotoInfo(dt.GetUtfString("custom_photo_url"), dt.GetUtfString("account"));
				}
				break;

			case "league_infos":
				// Each key holds one league object, which is added under its league_id. The
				// tournament popup is opened even when league_infos is missing.
				var leagueInfos = (SFSObject)dt.GetSFSObject("league_infos");
				if(leagueInfos != null)
				{
					foreach(var key in leagueInfos.GetKeys())
					{
						var leagueInfo = (SFSObject)leagueInfos.GetSFSObject(key);
						if(leagueInfo != null)
						{
							TnmtLeagueInfo tnmtLeagueInfo = new TnmtLeagueInfo();
							tnmtLeagueInfo = JsonUtility.FromJson<TnmtLeagueInfo>(leagueInfo.ToJson());
							BQSingleton<BQDataManager>.Instance.TnmtLeagueList.Add(tnmtLeagueInfo.league_id, tnmtLeagueInfo);
						}
					}
				}
				UITournamentPop.active.ActivePop();
				UITournamentPop.active.SetInfo();
				break;

			case "join_tournament_queue":
				break;

			// The server reports why the queue was left; the helper resumes the action that was
			// interrupted.
			case "leave_tournament_queue":
				OnLeaveTournamentQueue(dt);
				break;

			case "season_rank_list":
				{
					// Ranks are sorted in ascending order, e.g. 3, 1, 2 become 1, 2, 3, before the
					// current-season rank panel is filled.
					List<TnmtSeasonRankInfo> rankList = new List<TnmtSeasonRankInfo>();

					var seasonRankList = dt.GetSFSArray("season_rank_list");
					for(int i = 0; i < seasonRankList.Size(); i++)
					{
						var sfso = seasonRankList.GetSFSObject(i);
						var tnmtSeasonRankInfo = JsonUtility.FromJson<TnmtSeasonRankInfo>(sfso.ToJson());
						rankList.Add(tnmtSeasonRankInfo);
					}

					rankList.Sort((x, y) => {
						if(x.rank == y.rank)
						{
							return 0;
						}
						else
						{
							if(x.rank < y.rank)
							{
								return -1;
							}
							else
							{
								return 1;
							}
						}
					});

					UITnmtRankRewardPop.active.uiTnmtRankPan.SetInfo(rankList);
				}
				break;

			case "last_season_rank":
				{
					List<TnmtSeasonRankInfo> rankList = new List<TnmtSeasonRankInfo>();

					// This reply reuses the season_rank_list key and the same ascending sort. It
					// adds my_rank, my_score and rank_pct for the last-week panel.
					var seasonRankList = dt.GetSFSArray("season_rank_list");
					for(int i = 0; i < seasonRankList.Size(); i++)
					{
						var sfso = seasonRankList.GetSFSObject(i);
						var tnmtSeasonRankInfo = JsonUtility.FromJson<TnmtSeasonRankInfo>(sfso.ToJson());
						rankList.Add(tnmtSeasonRankInfo);
					}

					rankList.Sort((x, y) => {
						if(x.rank == y.rank)
						{
							return 0;
						}
						else
						{
							if(x.rank < y.rank)
							{
								return -1;
							}
							else
							{
								return 1;
							}
						}
					});

					UITnmtRankRewardPop.active.uiTnmtLastweekPan.SetInfo(rankList, dt.GetInt("my_rank"), dt.GetLong("my_score"), dt.GetInt("rank_pct"));
				}
				break;

			case "season_prize_board":
				{
					// Prizes keep server order; no sort is applied.
					List<TnmtRewardsInfo> prizeList = new List<TnmtRewardsInfo>();

					var seasonPrizeBoard = dt.GetSFSArray("season_prize_board");
					for(int i = 0; i < seasonPrizeBoard.Size(); i++)
					{
						var sfso = (SFSObject)seasonPrizeBoard.GetSFSObject(i);
						var tnmtPrizeInfo = JsonUtility.FromJson<TnmtRewardsInfo>(sfso.ToJson());
						prizeList.Add(tnmtPrizeInfo);
					}

					UITnmtRankRewardPop.active.uiTnmtRewardsPan.SetInfo(prizeList);
				}
				break;

			default:  break;
			}
		}
		catch(Exception e)
		{
			// The failing response is dropped after its message and stack trace are logged.
			Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
		}
	}

	/// <summary>
	/// leave_code is compared with UI class names from typeof(...).Name, so renaming one of these
	/// classes changes the string expected here. param carries that action's argument. Example:
	/// leave_code equal to UIRoomListItem's name with param "42" resumes entering room 42. A
	/// non-numeric param makes int.Parse throw, which OnExtensionResponse catches. Codes that match
	/// no class do nothing.
	/// </summary>
	void OnLeaveTournamentQueue(ISFSObject dt)
	{
		String leaveCode = dt.GetUtfString("leave_code");
		String param = dt.GetUtfString("param");
		if(leaveCode == typeof(UITnmtLeaguePan).Name)
		{
			int leagueId = int.Parse(dt.GetUtfString("param"));
			UIBaseScene.active.SendToServer_ReqJoinTournamentQueue(leagueId);
		}
		else if(leaveCode == typeof(UIShopDiamondListItem).Name)
		{
			UIShopPop.active.OnContinuePurchase(param);
		}
		else if(leaveCode == typeof(UIMainLobbyView).Name)
		{
			// Only "playnow" and "charge" are acted on; any other param does nothing.
			if(param == "playnow")
			{
				UIMainLobbyView.active.OnPlayNowBtn();
			}
			else if(param == "charge")
			{
				UIMainLobbyView.active.OnThirdPartyPaymentBtn();
			}
		}
		else if(leaveCode == typeof(UIRoomListItem).Name)
		{
			int nRoomId = int.Parse(param);
			UIRoomListPop.active.OnContinueRoomEnter(nRoomId);
		}
		else if(leaveCode == typeof(UIRoomListPop).Name)
		{
			UIRoomListPop.active.OnMakeRoomBtn();
		}
		else if(leaveCode == typeof(UIPlayNowOptionPop).Name)
		{
			UIPlayNowOptionPop.active.OnEnterBtn();
		}
		else if(leaveCode == typeof(UIShopPop).Name)
		{
			UIShopPop.active.OnThirdPartyPaymentBtn();
		}
	}

	/// <summary>
	/// Any game room joined while this scene listens is handled as a tournament match. Quick join
	/// does not pass through here; it changes scene from its reply.
	/// </summary>
	void OnRoomJoin(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];
		BQUtil.DebugLog(string.Format("=== You joined a Room: {0}, {1}", room.Name, DateTime.Now.ToString()));

		if(room.IsGame)
		{
			StartCoroutine(GoToTnmt(room));
		}
	}

	/// <summary>
	/// Shows the moving state and waits one frame so it can draw. It then records the room as a
	/// player entry with bTnmt set, which makes Start ask for league infos on the next lobby visit.
	/// </summary>
	IEnumerator GoToTnmt(Room room)
	{
		UITnmtMatchingPop.active.ShowMoving();
		yield return null;

		// 방 정보 Setting
		BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
		BQSingleton<BQDataManager>.Instance.curGameRoomInfo = new RoomInfo(room);
		BQSingleton<BQDataManager>.Instance.bAsSpectator = false;
		BQSingleton<BQDataManager>.Instance.bTnmt = true;

		BQSingleton<BQSceneManager>.Instance.ChangeScene("TnmtGame");

	}
}
