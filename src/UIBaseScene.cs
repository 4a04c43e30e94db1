/*
 * Acts as the shared base for every screen scene. It registers itself as the active scene and
 * sends friend, profile, mail, block, time-bonus and tournament-queue requests to the SmartFox
 * server. It then turns extension responses into updates of the data manager's lists and of
 * whichever popups are open. Request methods with empty bodies are hooks that each scene
 * overrides. Sliding popups and scale/web popups are kept in two stacks: opening one hides the
 * previous top, and closing the top brings back the one below. Start pre-activates all views and
 * popups before the app manager is initialized, and Update routes the Escape key to the top popup,
 * the current view or a quit prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

using TapjoyUnity;

public class UIBaseScene : MonoBehaviour {
	
	/// <summary>
	/// Static handle to the scene whose Awake ran last. Any instance's base Awake overwrites it, so
	/// it always points at the newest scene.
	/// </summary>
	public static UIBaseScene active = null;
	
	/// <summary>
	/// Holds the web view made by OpenWebView. Each call overwrites it, so CloseWebView and
	/// GetWebViewObject only see the latest one.
	/// </summary>
	WebViewObject webViewObject;

	/// <summary>
	/// Popups under goSlidingPopupRoot, in opening order. The top one sits in the center and the
	/// ones below it have been moved up out of view.
	/// </summary>
	private Stack<UIBasePop> stackSlidingPopup = new Stack<UIBasePop>();
	/// <summary>
	/// Popups under both goScalePopupRoot and goWebViewPopupRoot share this one stack. The top one
	/// is scaled up and lower ones are scaled down or cleared.
	/// </summary>
	private Stack<UIBasePop> stackScalePopup = new Stack<UIBasePop>();
	
	/// <summary>
	/// Parent of every view. GetCurView takes the first active UIBaseView under it, so with a
	/// single active view that view is the current one.
	/// </summary>
	public GameObject goViewRoot = null;
	
	/// <summary>
	/// Children of this root get PET_MOVE in Start and are stacked in stackSlidingPopup by
	/// ActivePopup.
	/// </summary>
	public GameObject goSlidingPopupRoot = null;
	/// <summary>
	/// Children of this root get PET_SCALE in Start and are stacked in stackScalePopup.
	/// </summary>
	public GameObject goScalePopupRoot = null;
	/// <summary>
	/// Parent for the message, option and send-message clones. These clones are not stacked and are
	/// destroyed on close; GetTopPopup checks this root second.
	/// </summary>
	public GameObject goDynamicPopupRoot = null;
	/// <summary>
	/// Children get PET_SCALE and share stackScalePopup. When one of them opens, the previous top
	/// is cleared instead of scaled down.
	/// </summary>
	public GameObject goWebViewPopupRoot = null;
	
	/// <summary>
	/// Start switches this popup on and off once, so it begins hidden.
	/// </summary>
	public UIWaitingPop uiWaitingPop = null;
	
	/// <summary>
	/// Prefabs for the Active*Pop methods, which clone them under goDynamicPopupRoot. When a prefab
	/// is null, its method does nothing.
	/// </summary>
	public GameObject goMessagePop = null;
	public GameObject goOneBtnMessagePop = null;
	public GameObject goTwoBtnMessagePop = null;
	public GameObject goOptionPop = null;
	public GameObject goSendMessagePop = null;

    public bool bUseBgm = false;

    /// <summary>
    /// Subclasses that override this without calling base.Awake leave active pointing at the
    /// earlier scene.
    /// </summary>
    public virtual void Awake() {
		active = this;
	}
	
	/// <summary>
	/// Scene-specific hooks with empty default bodies; in a scene that does not override them, the
	/// call does nothing.
	/// </summary>
	public virtual void SignUp(string strNick, string strToken) {}
	public virtual void Login(string strAddr, int nPort, string strId, string strToken) {}
	public virtual void Login(ISFSObject signupResponse) {}
	
	public virtual void GoToLobby() {}
	
	public virtual void MakeRoom() {}
	public virtual void JoinRoom() {}
	public virtual void SendToServer_ReqQuickJoinRoom() {}
	
	public virtual void SendToServer_ReqDepoList() {}
	public virtual void SendToServer_ReqClaimDepo(long nDepoId) {}
	public virtual void SendToServer_ReqClaimAllDepo() {}
	public virtual void SendToServer_ReqSetReadCheck(long nDepoId) {}
	
	public virtual void SendToServer_ReqShopList() {}
	public virtual void SendToServer_ReqBuyShop(int nId) {}
	public virtual void SendToServer_ReqBuyCashShop(string strProductId) {}
	
	public virtual void SendToServer_ReqGooglePayload(string strProductId) {}
	public virtual void SendToServer_ReqGoogleDeliver(string strReceipt) {}

	public virtual void SendToServer_ReqAppStoreDeliver(string strReceipt) {}

	public virtual void SendToServer_ReqFacebookPayload(string strProductId) {}
	
	public virtual void SendToServer_ReqMissionList() {}
	public virtual void SendToServer_ReqMissionReward(string strCategory, long nMissionUuid) {}
	
	public virtual void SendToServer_ReqFriendList() {}
	
	/// <summary>
	/// Clears the related friend data before sending. The "request_friend" response handled in
	/// OnExtensionResponse then adds the server's friend lists back into the data manager.
	/// </summary>
	public virtual void SendToServer_ReqFriendReq(string strAccount) {
		BQSingleton<BQDataManager>.Instance.ClearRelatedFriendList();

		ISFSObject outData = new SFSObject();
		outData.PutUtfString("request_friend_target", strAccount);
		
		ExtensionRequest request = new ExtensionRequest("request_friend", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	/// <summary>
	/// Runs only when the local user IsFacebookUser; for any other user nothing is cleared or sent.
	/// </summary>
	public virtual void SendToServer_ReqFriendAns(bool bAccept, string strUuid) {
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			BQSingleton<BQDataManager>.Instance.ClearRelatedFriendList();
			ISFSObject outData = new SFSObject();
			outData.PutBool("is_accept", bAccept);
			outData.PutUtfString("uuid", strUuid);
			
			ExtensionRequest request = new ExtensionRequest("answer_request_friend", outData);
			BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
		}
	}
	
	public virtual void SendToServer_ReqSendFriendTicket(string strUuid) {}
	
	/// <summary>
	/// Same gate as the answer request. The "unfriend" response removes the returned account from
	/// friendList and refreshes the friend popups.
	/// </summary>
	public virtual void SendToServer_ReqUnfriend(string strUuid) {
		if(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser())
		{
			ISFSObject outData = new SFSObject();
			outData.PutUtfString("unfriend", strUuid);
			
			BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("unfriend", outData));
		}
	}
	
	/// <summary>
	/// The response for both block_user and unblock carries friend_obj, which OnExtensionResponse
	/// shows in the other-user popup's player panel.
	/// </summary>
	public virtual void SendToServer_ReqBlock(long nFriendId) {
		ISFSObject outData = new SFSObject();
		outData.PutLong("friend_id", nFriendId);
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("block_user", outData));
	}
	
	public virtual void SendToServer_ReqUnblock(long nFriendId) {
		ISFSObject outData = new SFSObject();
		outData.PutLong("friend_id", nFriendId);
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("unblock", outData));
	}
	
	public virtual void SendToServer_ReqReportFriendInvite(int nInviteCount) {}
	public virtual void SendToServer_ReqClaimInviteReward(int nRewardIndex) {}
	
	public virtual void SendToServer_ReqWheelInfo() {}
	public virtual void SendToServer_ReqSpinWheel() {}
	public virtual void SendToServer_ReqEventInfo() {}
	public virtual void SendToServer_ReqFinishTutorial() {}
	
	public virtual void SendToServer_ReqAlertObj() {}
	public virtual void SendToServer_ReqShopAlertChecked(string strShopType) {}
	
	/// <summary>
	/// Sends an empty payload. The "claim_timebonus" response stores the new timers and shows
	/// reward_amount in the lobby or HUD.
	/// </summary>
	public virtual void SendToServer_ReqClaimTimeBonus() {
		ISFSObject outData = new SFSObject();
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("claim_timebonus", outData));
	}
	
	public virtual void SendToServer_ReqOffKickedNoblind() {}
	
	public virtual void SendToServer_ReqGuestToFacebook(string strToken) {}
	
	public virtual void SendToServer_ReqInviteRoom(string strUserAccount) {}
	public virtual void SendToServer_ReqOnlineFriendInvitees() {}
	public virtual void SendToServer_ReqLobbyInvitees() {}
	
	/// <summary>
	/// The three profile requests all send "single_profile" and differ only in the lookup key: int
	/// "id", long "friend_id" or string "account". The reply fills the matching info popup.
	/// </summary>
	public void SendToServer_ReqProfileByUserId(int nUserId) {
		ISFSObject outData = new SFSObject();
		outData.PutInt("id", nUserId);
		
		ExtensionRequest request = new ExtensionRequest("single_profile", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	public void SendToServer_ReqProfileByFriendId(long nFriendId) {
		ISFSObject outData = new SFSObject();
		outData.PutLong("friend_id", nFriendId);
		
		ExtensionRequest request = new ExtensionRequest("single_profile", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	public void SendToServer_ReqProfileByAccount(string strAccount) {
		ISFSObject outData = new SFSObject();
		outData.PutUtfString("account", strAccount);
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("single_profile", outData));
	}
	
	/// <summary>
	/// Mail can target a user id or a friend id. The "send_mail" reply is only logged.
	/// </summary>
	public void SendToServer_ReqSendMailByUserId(int nUserId, string strTitle, string strBody) {
		ISFSObject outData = new SFSObject();
		outData.PutInt("id", nUserId);
		outData.PutUtfString("title", strTitle);
		outData.PutUtfString("body", strBody);
		
		ExtensionRequest request = new ExtensionRequest("send_mail", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	public void SendToServer_ReqSendMailByFriendId(long nFriendId, string strTitle, string strBody) {
		ISFSObject outData = new SFSObject();
		outData.PutLong("friend_id", nFriendId);
		outData.PutUtfString("title", strTitle);
		outData.PutUtfString("body", strBody);
		
		ExtensionRequest request = new ExtensionRequest("send_mail", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	/// <summary>
	/// The "like_user" reply is handled together with "single_profile", so a like refreshes the
	/// profile popup with the returned data.
	/// </summary>
	public void SendToServer_ReqLikeUserByUserId(int nUserId) {
		ISFSObject outData = new SFSObject();
		outData.PutInt("id", nUserId);
		
		ExtensionRequest request = new ExtensionRequest("like_user", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	public void SendToServer_ReqLikeUserByFriendId(long nFriendId) {
		ISFSObject outData = new SFSObject();
		outData.PutLong("friend_id", nFriendId);
		
		ExtensionRequest request = new ExtensionRequest("like_user", outData);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}
	
	/// <summary>
	/// No response case handles "friend_request_option"; the reply is only logged.
	/// </summary>
	public void SendToServer_ReqFriendRequestOption(bool bRefuse) {
		SFSObject outData = new SFSObject();
		outData.PutBool("refuse_friend_req", bRefuse);
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("friend_request_option", outData));
	}
	
	public virtual void SendToServer_Betting(string strBetType, long nRaiseAmount) {}
	
	public virtual void SendToServer_ConfirmHand(int[] handOrder) {}
	public virtual void SendToServer_ResendHand() {}
	
	public virtual void SendToServer_PublicMessage(string strMsg) {}
	public virtual void SendToServer_PrivateMessage(string strRecipientName, string strMsg) {}
	
	public virtual void SendToServer_SitUp() {}
	public virtual void SendToServer_SitDown(int nSeatNum) {}
	public virtual void SendToServer_ReqBetDeadline() {}
	public virtual void SendToServer_ReqOffKickedIdleCheck() {}
	public virtual void SendToServer_ReqResetIdle() {}
	public virtual void SendToServer_ReqLeagueInfos() {}
	/// <summary>
	/// While the player is queued, "tournament_queue_size" messages keep nTnmtMatchingQueueSize
	/// current.
	/// </summary>
	public void SendToServer_ReqJoinTournamentQueue(int nLeagueId) {
		SFSObject outData = new SFSObject();
		outData.PutInt("league_id", nLeagueId);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("join_tournament_queue", outData));
	}
	/// <summary>
	/// strParam defaults to an empty string, so the "param" key is sent on every call.
	/// </summary>
	public void SendToServer_ReqLeaveTournamentQueue(string strCmd, string strParam = "") {
		SFSObject outData = new SFSObject();
		outData.PutUtfString("leave_code", strCmd);
		outData.PutUtfString("param", strParam);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("leave_tournament_queue", outData));
	}

    /// <summary>
    /// Expects evt.Params to hold "changedVars" as an ArrayList of names and "user" as a User. Each
    /// changed variable is logged with its typed value. The only side effect is that an INT "level"
    /// is forwarded to Tapjoy once myUserInfo exists.
    /// </summary>
    public virtual void OnUserVarUpdate(BaseEvent evt) {
        ArrayList changedVars = (ArrayList)evt.Params["changedVars"];
        User user = (User)evt.Params["user"];

        BQUtil.DebugLog("=== OnUserVarUpdate, User ID : " + user.Name);

        foreach (string key in changedVars)
        {
			string strDebug = " == key : " + key;
            // The variable is looked up again in each case rather than stored, so every branch
            // reads the user's current value.
            switch (user.GetVariable(key).Type)
            {
				case Sfs2X.Entities.Variables.VariableType.NULL : 
	                strDebug += ", value : (null)";
	                break;
	            case Sfs2X.Entities.Variables.VariableType.BOOL : 
	                strDebug += ", value : " + user.GetVariable(key).GetBoolValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.INT : 
	                strDebug += ", value : " + user.GetVariable(key).GetIntValue();
					// Tapjoy receives the level only after the local user info has been set.
					if(key == "level" && BQSingleton<BQDataManager>.Instance.myUserInfo != null)
						Tapjoy.SetUserLevel(user.GetVariable(key).GetIntValue());
	                break;
	            case Sfs2X.Entities.Variables.VariableType.DOUBLE :
	                strDebug += ", value : " + user.GetVariable(key).GetDoubleValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.STRING : 
	                strDebug += ", value : " + user.GetVariable(key).GetStringValue();
	                break;
	            // Object and array values are logged as JSON. A null value is logged as "(null)"
	            // so the log line still ends with a value.
	            case Sfs2X.Entities.Variables.VariableType.SFS_OBJECT : 
					ISFSObject objValue = user.GetVariable(key).GetSFSObjectValue();
					if(objValue != null)
						strDebug += ", value : " + objValue.ToJson();
	                else
						strDebug += ", value : (null)";
	                break;
	            case Sfs2X.Entities.Variables.VariableType.SFS_ARRAY : 
					ISFSArray arrayValue = user.GetVariable(key).GetSFSArrayValue();
					if(arrayValue != null)
						strDebug += ", value : " + arrayValue.ToJson();
					else
						strDebug += ", value : (null)";
	                break;
				// Types not listed above are logged with the key only.
				default :
					break;
			}
			
			BQUtil.DebugLog(strDebug);
        }
    }
    
	/// <summary>
	/// Mirrors OnUserVarUpdate for room variables, reading "room" from the event. It only logs and
	/// changes no state.
	/// </summary>
	public virtual void OnRoomVarUpdate(BaseEvent evt) {
        ArrayList changedVars = (ArrayList)evt.Params["changedVars"];
        Room room = (Room)evt.Params["room"];

        BQUtil.DebugLog("=== OnRoomVarUpdate, Room Name : " + room.Name);
        
        foreach (string key in changedVars)
        {
			string strDebug = " == key : " + key;

            switch (room.GetVariable(key).Type)
            {
				case Sfs2X.Entities.Variables.VariableType.NULL : 
	                strDebug += ", value : (null)";
	                break;
	            case Sfs2X.Entities.Variables.VariableType.BOOL : 
	                strDebug += ", value : " + room.GetVariable(key).GetBoolValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.INT : 
	                strDebug += ", value : " + room.GetVariable(key).GetIntValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.DOUBLE : 
	                strDebug += ", value : " + room.GetVariable(key).GetDoubleValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.STRING : 
	                strDebug += ", value : " + room.GetVariable(key).GetStringValue();
	                break;
	            case Sfs2X.Entities.Variables.VariableType.SFS_OBJECT :
					ISFSObject objValue = room.GetVariable(key).GetSFSObjectValue();
	                if(objValue != null)
						strDebug += ", value : " + objValue.ToJson();
					else
						strDebug += ", value : (null)";
	                break;
	            case Sfs2X.Entities.Variables.VariableType.SFS_ARRAY : 
					ISFSArray arrayValue = room.GetVariable(key).GetSFSArrayValue();
	                if(arrayValue != null)
						strDebug += ", value : " + arrayValue.ToJson();
					else
						strDebug += ", value : (null)";
	                break;
				default :
					break;
			}
			
			BQUtil.DebugLog(strDebug);
        }
    }
    
	/// <summary>
	/// Handles every extension response: it logs the response except heartbeats, shows a server
	/// error in a one-button popup, or else updates data and open popups by cmd. Any exception in a
	/// handler is caught below, so updates made before the throw stay in place and later steps are
	/// skipped.
	/// </summary>
	public virtual void OnExtensionResponse(BaseEvent evt) {
		try {
			string strCmd = (string)evt.Params["cmd"];
	        SFSObject data = (SFSObject)evt.Params["params"];
	        
	        // Heartbeat responses are not logged.
	        if(strCmd != "inroom_heartbeat")
	        {
		        BQUtil.DebugLog("=== OnExtensionResponse, cmd : " + strCmd);
		        
				// A response without params is logged as null and dropped before any handler runs.
				if(data == null)
				{
					BQUtil.DebugLog(" == params : " + "null");
					return;
				}
				else
					BQUtil.DebugLog(" == params : " + data.ToJson());
			}

			// An error object takes precedence over cmd: when "error_obj" is present, no
			// cmd-specific handling happens.
			if(data.ContainsKey("error_obj") == true) { // api 에러 발생시, 공통으로 처리할 경우
				// Hides the native progress indicator so the error popup is not covered by it.
				BQPlugin.ShowProgress(false);
				
				SFSObject errorObj = (SFSObject)data.GetSFSObject("error_obj");
				// err_msg is used as a localization key. If it has no text, the raw key is shown;
				// for example, key K with exceptionLog_id 42 and no translation shows "K[42]".
				string strErrorMsg = LanguageManager.Instance.GetTextValue(errorObj.GetUtfString("err_msg"));
				string strExceptionLogId = string.Empty;
				// The log id is appended in square brackets after the message, whichever text is
				// used.
				if(errorObj.ContainsKey("exceptionLog_id"))
					strExceptionLogId = "[" + errorObj.GetLong("exceptionLog_id") + "]";
				
				if(string.IsNullOrEmpty(strErrorMsg) == true)
					ActiveOneBtnMessagePop(errorObj.GetUtfString("err_msg")+strExceptionLogId, null, true);
				else
					ActiveOneBtnMessagePop(strErrorMsg+strExceptionLogId, null, true);
			}
			else {
				switch(strCmd) {
					// A mission alarm is queued only when quest_id exists in the mission table;
					// unknown ids are ignored.
					case "quest_completed" :
						int nId = data.GetInt("quest_id");
						Xl_mission.Data missionData = BQSingleton<BQDataManager>.Instance.xlMission.GetData(nId);
						if(missionData != null)
						{
							AlarmInfo alarmInfo = new AlarmInfo();
							alarmInfo.alarmType = BQGlobal.eAlarmType.AT_MISSION;
							alarmInfo.missionData = missionData;
							
							BQSingleton<BQDataManager>.Instance.alarmList.Add(alarmInfo);
						}
						break;
						
					// Queues a friend-request alarm and keeps friendRequestedList to one entry for
					// this requester's account.
					case "notice_friend_request" :
						SFSObject requestSFSObject = (SFSObject)data.GetSFSObject("requester");
						if(requestSFSObject != null) {
							AlarmInfo alarmInfo = new AlarmInfo();
							alarmInfo.alarmType = BQGlobal.eAlarmType.AT_REQUEST_FRIEND;
							alarmInfo.friendInfo = JsonUtility.FromJson<FriendInfo>(requestSFSObject.ToJson());
							// The request uuid comes from the outer data, not from the requester
							// object.
							alarmInfo.friendInfo.friend_uuid = data.GetUtfString("uuid");
							BQSingleton<BQDataManager>.Instance.alarmList.Add(alarmInfo);
							
							// Removes only the first entry with the same account, then appends the
							// new info at the end of the list.
							for(int i = 0; i < BQSingleton<BQDataManager>.Instance.friendRequestedList.Count; ++i) {
								if(BQSingleton<BQDataManager>.Instance.friendRequestedList[i].account == alarmInfo.friendInfo.account) {
									BQSingleton<BQDataManager>.Instance.friendRequestedList.RemoveAt(i);
									break;
								}
							}
							
							BQSingleton<BQDataManager>.Instance.friendRequestedList.Add(alarmInfo.friendInfo);
						}
						break;
						
					case "notice_level_up" :
						// Queues a level-up alarm holding the level the server reports.
						AlarmInfo levelUpAlarmInfo = new AlarmInfo();
						levelUpAlarmInfo.alarmType = BQGlobal.eAlarmType.AT_LEVELUP;
						levelUpAlarmInfo.nReachedLevel = data.GetInt("level");
						BQSingleton<BQDataManager>.Instance.alarmList.Add(levelUpAlarmInfo);
						break;
						
					// Both commands reply with friend_obj and profile_obj. A missing friend_obj
					// means nothing is shown. A missing profile_obj passes a null play record to
					// SetInfo.
					case "single_profile" :
					case "like_user" :
						SFSObject friendSFSObject = (SFSObject)data.GetSFSObject("friend_obj");
						SFSObject profileSFSObject = (SFSObject)data.GetSFSObject("profile_obj");
						
						FriendInfo friendInfo = null;
						PlayRecordInfo playRecordInfo = null;
						if(friendSFSObject != null) {
							friendInfo = new FriendInfo();
							friendInfo = JsonUtility.FromJson<FriendInfo>(friendSFSObject.ToJson());
						}
						if(profileSFSObject != null) {
							playRecordInfo = new PlayRecordInfo();
							playRecordInfo = JsonUtility.FromJson<PlayRecordInfo>(profileSFSObject.ToJson());
						}
						
						if(friendInfo != null) {
							// The player's own account goes to a my-info popup: the scale variant
							// in game and tournament scenes, the sliding variant elsewhere. Anyone
							// else goes to the other-user popup, and each popup is updated only
							// while active in the hierarchy.
							if(friendInfo.account == BQSingleton<BQDataManager>.Instance.myUserInfo.user_account) {
								if(BQSingleton<BQSceneManager>.Instance.IsGameScene() || BQSingleton<BQSceneManager>.Instance.IsTnmtGameScene())
								{
									if(UIMyInfoScalePop.active.gameObject.activeInHierarchy == true)
										UIMyInfoScalePop.active.SetInfo(friendInfo, playRecordInfo);
								}
								else
								{
									if(UIMyInfoSlidingPop.active.gameObject.activeInHierarchy == true)
										UIMyInfoSlidingPop.active.SetInfo(friendInfo, playRecordInfo);
								}
							}
							else {
								if(UIOtherUserInfoPop.active.gameObject.activeInHierarchy == true)
									UIOtherUserInfoPop.active.SetInfo(friendInfo, playRecordInfo);
							}
						}
						break;
						
					// Copies the invite counters from bonus_obj.
					case "report_friend_invite" :
					case "claim_invite_reward" :
						SFSObject inviteBonusSFSObject = (SFSObject)data.GetSFSObject("bonus_obj");
						BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total = inviteBonusSFSObject.GetInt("invite_count_total");
						BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_today = inviteBonusSFSObject.GetInt("invite_count_today");
						BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.daily_max_invite = inviteBonusSFSObject.GetInt("daily_max_invite");
						SFSObject rewardIdxSFSObject = (SFSObject)inviteBonusSFSObject.GetSFSObject("invite_reward_idx");
						// The history is cleared before the null check, so a missing
						// invite_reward_idx leaves it empty.
						BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_reward_index_history.Clear();
						if(rewardIdxSFSObject != null) {
							// Reward indices are the object's keys parsed as ints; keys "1" and
							// "3" give [1, 3]. A key that is not a number makes int.Parse throw
							// into the catch below.
							string[] keyList = rewardIdxSFSObject.GetKeys();
							for(int i = 0; i < keyList.Length; ++i)
								BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_reward_index_history.Add(int.Parse(keyList[i]));
						}
						
						// Both checks are needed, because the friends popup may not exist in this
						// scene or may be hidden.
						if(UIFriendsPop.active != null)
							if(UIFriendsPop.active.gameObject.activeInHierarchy == true)
								UIFriendsPop.active.SetInfo();

						break;
					case "friend_list" :
					case "request_friend" :
					// Friend entries are merged into the data manager's collections from
					// friend_obj. friendList and requestedAccountList are dictionaries filled with
					// Add, so an account already present throws and stops the remaining steps.
					case "answer_request_friend" : // 본인 수락 내용은 소켓 서버에서 보내지 않기로함
						SFSObject friendListSFSObject = (SFSObject)data.GetSFSObject("friend_obj");
						
						SFSObject friendMapSFSObject = (SFSObject)friendListSFSObject.GetSFSObject("friend_list");
						if(friendMapSFSObject != null)
						{
							foreach(string sfsObjectKey in friendMapSFSObject.GetKeys())
							{
								SFSObject friendObject = (SFSObject)friendMapSFSObject.GetSFSObject(sfsObjectKey);
								if(friendObject != null)
								{
									FriendInfo listedFriendInfo = new FriendInfo();
									listedFriendInfo = JsonUtility.FromJson<FriendInfo>(friendObject.ToJson());
									// The map key is kept as friend_uuid; the account becomes the
									// friendList key.
									listedFriendInfo.friend_uuid = sfsObjectKey;
									// Every listed friend starts as able to receive a ticket;
									// accounts listed under daily_ticket_obj.friend_accounts are
									// switched off below.
									listedFriendInfo.is_sendable_ticket = true;
									
									BQSingleton<BQDataManager>.Instance.friendList.Add(listedFriendInfo.account, listedFriendInfo);
								}
							}
						}
						
						// Tapjoy gets the friend count after this response's entries have been
						// added.
						Tapjoy.SetUserFriendCount(BQSingleton<BQDataManager>.Instance.friendList.Count);

						// These two values are optional; when a key is absent, the earlier value
						// stays.
						if(data.ContainsKey("daily_ticket_resets_in") == true)
							BQSingleton<BQDataManager>.Instance.dailyTicketInfo.daily_ticket_resets_in = data.GetLong("daily_ticket_resets_in");
						
						if(data.ContainsKey("max_daily_ticket_send") == true)
							BQSingleton<BQDataManager>.Instance.dailyTicketInfo.max_daily_ticket_send = data.GetInt("max_daily_ticket_send");
						
						SFSObject dailyTicketSFSObject = (SFSObject)friendListSFSObject.GetSFSObject("daily_ticket_obj");
						if(dailyTicketSFSObject != null)
						{
							SFSObject friendAccountsSFSObject = (SFSObject)dailyTicketSFSObject.GetSFSObject("friend_accounts");
							if(friendAccountsSFSObject != null)
							{
								string[] sfsObjectKeys = friendAccountsSFSObject.GetKeys();
								foreach(string sfsObjectKey in sfsObjectKeys)
								{
									if(BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(sfsObjectKey) == true)
									{
										BQSingleton<BQDataManager>.Instance.friendList[sfsObjectKey].is_sendable_ticket = false;
									}
								}
								
								// Uses max_daily_ticket_send as possibly updated just above. With
								// a max of 10 and 3 listed accounts, ticket_left is 7, even if
								// some of those accounts are not in friendList.
								BQSingleton<BQDataManager>.Instance.dailyTicketInfo.ticket_left = BQSingleton<BQDataManager>.Instance.dailyTicketInfo.max_daily_ticket_send - sfsObjectKeys.Length;
							}
							else
							{
								// daily_ticket_obj without friend_accounts restores the full daily
								// allowance. Without daily_ticket_obj at all, ticket_left is left
								// unchanged.
								BQSingleton<BQDataManager>.Instance.dailyTicketInfo.ticket_left = BQSingleton<BQDataManager>.Instance.dailyTicketInfo.max_daily_ticket_send;
							}
						}
						
						// Pending requests to the player are appended with their map key as
						// friend_uuid. Unlike the notice path, earlier entries for the same
						// account are not removed.
						SFSObject friendRequestSFSObject = (SFSObject)friendListSFSObject.GetSFSObject("friend_request");
						if(friendRequestSFSObject != null)
						{
							string[] sfsObjectKeys = friendRequestSFSObject.GetKeys();
							foreach(string sfsObjectKey in sfsObjectKeys)
							{
								SFSObject friendObject = (SFSObject)friendRequestSFSObject.GetSFSObject(sfsObjectKey);
								if(friendObject != null)
								{
									FriendInfo requesterInfo = new FriendInfo();
									requesterInfo = JsonUtility.FromJson<FriendInfo>(friendObject.ToJson());
									requesterInfo.friend_uuid = sfsObjectKey;
									
									BQSingleton<BQDataManager>.Instance.friendRequestedList.Add(requesterInfo);
								}
							}
						}
						
						// requested_accounts is read without a null check. Each account is stored
						// as both key and value.
						SFSArray requestedAccountsSFSArray = (SFSArray)friendListSFSObject.GetSFSArray("requested_accounts");
						for(int i = 0; i < requestedAccountsSFSArray.Size(); ++i)
						{
							string strRequestAccount = requestedAccountsSFSArray.GetUtfString(i);
							BQSingleton<BQDataManager>.Instance.requestedAccountList.Add(strRequestAccount, strRequestAccount);
						}

						// Recently played users are appended as parsed; no uuid is set for them.
						SFSArray recentPlayedSFSArray = (SFSArray)friendListSFSObject.GetSFSArray("recent_played");
						for(int i = 0; i < recentPlayedSFSArray.Size(); ++i)
						{
							SFSObject recentObject = (SFSObject)recentPlayedSFSArray.GetSFSObject(i);
							FriendInfo recentFriendInfo = new FriendInfo();
							recentFriendInfo = JsonUtility.FromJson<FriendInfo>(recentObject.ToJson());
							
							BQSingleton<BQDataManager>.Instance.friendRecentlyList.Add(recentFriendInfo);
						}

						// Only "friend_list" carries bonus_obj; it is parsed the same way as in
						// the invite case above.
						if(strCmd == "friend_list") {
							SFSObject friendListBonusSFSObject = (SFSObject)data.GetSFSObject("bonus_obj");
							BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_total = friendListBonusSFSObject.GetInt("invite_count_total");
							BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_count_today = friendListBonusSFSObject.GetInt("invite_count_today");
							BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.daily_max_invite = friendListBonusSFSObject.GetInt("daily_max_invite");
							SFSObject friendListRewardIdxSFSObject = (SFSObject)friendListBonusSFSObject.GetSFSObject("invite_reward_idx");
							BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_reward_index_history.Clear();
							if(friendListRewardIdxSFSObject != null) {
								string[] keyList = friendListRewardIdxSFSObject.GetKeys();
								for(int i = 0; i < keyList.Length; ++i)
									BQSingleton<BQDataManager>.Instance.fbFriendInviteBonusInfo.invite_reward_index_history.Add(int.Parse(keyList[i]));
							}
						}
						break;
						
					case "send_mail" :
						// 여기에서는 처리하는 것이 없음, 단순 응답만 받게 됨
						break;
						
					case "claim_timebonus" :
						// Stores the next time-bonus timers before the reward is shown.
						BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_term_max = data.GetLong("time_bonus_term_max");
						BQSingleton<BQDataManager>.Instance.eventInfo.time_bonus_resets_in = data.GetLong("time_bonus_resets_in");
						
						// The main scene shows the reward in the lobby view; every other scene
						// uses the HUD.
						if(BQSingleton<BQSceneManager>.Instance.IsMainScene()) {
							UIMainLobbyView.active.TimeBonusResult(data.GetLong("reward_amount"));
						}
						else {
							UIHudView.active.TimeBonusResult(data.GetLong("reward_amount"));
						}
						break;

					case "unfriend" :
						// Removing an account that is not in friendList is skipped quietly.
						string account = data.GetUtfString("account");
						if(BQSingleton<BQDataManager>.Instance.friendList.ContainsKey(account) == true)
							BQSingleton<BQDataManager>.Instance.friendList.Remove(account);

						// The friends popup is refreshed only in the main scene. The other-user
						// popup, when visible, switches to a non-friend state in any scene.
						if(BQSingleton<BQSceneManager>.Instance.IsMainScene()) {
							if(UIFriendsPop.active.gameObject.activeInHierarchy == true)
								UIFriendsPop.active.SetInfo();
						}
						
						if(UIOtherUserInfoPop.active.gameObject.activeInHierarchy == true)
							UIOtherUserInfoPop.active.UpdateFriendStatus(false);
						break;
					case "block_user" :
					case "unblock" :
						// Block and unblock replies both refresh the other-user popup's player
						// panel with the returned friend data.
						SFSObject blockFriendObject = (SFSObject)data.GetSFSObject("friend_obj");
						FriendInfo blockUnblockFriendInfo = new FriendInfo();
						blockUnblockFriendInfo = JsonUtility.FromJson<FriendInfo>(blockFriendObject.ToJson());
						UIOtherUserInfoPop.active.uiOtherPlayerInfoPan.SetInfo(blockUnblockFriendInfo);
						break;
					
					
					case "server_announce" :
						string noticeMessage = data.GetUtfString("msg");
						
						// Empty or missing announcements are dropped; others are queued in
						// noticeList.
						if(string.IsNullOrEmpty(noticeMessage) == false)
							BQSingleton<BQDataManager>.Instance.noticeList.Add(noticeMessage);
						break;
						
					case "set_as_inviter" :
						// On success, the localized template gets the inviter nick in its first
						// placeholder and the referral button on a visible other-user popup is
						// hidden. On failure, a fixed localized message is shown.
						bool bCompleted = data.GetBool("is_completed");
						if(bCompleted == true) {
							ActiveOneBtnMessagePop(string.Format(LanguageManager.Instance.GetTextValue("Referral.Button.Success"), data.GetUtfString("nick")), null, true);
							
							if(UIOtherUserInfoPop.active != null)
							{
								if(UIOtherUserInfoPop.active.gameObject.activeInHierarchy == true)
									UIOtherUserInfoPop.active.HideReffalBtn();
							}
						}
						else
							ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue ("Referral.Button.Fail"), null, true);
						break;
						
					case "tournament_queue_size" :
						// Keeps the matchmaking queue size current while the player waits in a
						// tournament queue.
						BQSingleton<BQDataManager>.Instance.nTnmtMatchingQueueSize = data.GetInt("queue_size");
						break;
				}
			}
		} catch (System.Exception e) {
			// Logs the message and stack trace without rethrowing, so the event loop keeps
			// running.
			Debug.LogError("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		// 초기 Waiting이 있고 복원이 어렵기 때문에 임시코드지만 넣어줌
		uiWaitingPop.gameObject.SetActive(true);
		// Turning it on and off runs Unity's first-activation callbacks once and leaves it hidden.
		uiWaitingPop.gameObject.SetActive(false);

		BQPlugin.ShowProgress (false);
		
		if(goViewRoot != null)
		{
			// includeInactive is true so hidden views are found. Every view ends inactive, so
			// GetCurView returns null until SetCurView runs.
			UIBaseView[] aViewList = goViewRoot.GetComponentsInChildren<UIBaseView>(true);
			if(aViewList != null)
			{
				for(int i = 0; i < aViewList.Length; ++i)
				{
					aViewList[i].gameObject.SetActive(true);
					aViewList[i].gameObject.SetActive(false);
				}	
			}
		}
		
		if(goSlidingPopupRoot != null) {
			UIBasePop[] aPopupList = goSlidingPopupRoot.GetComponentsInChildren<UIBasePop>(true);
			for(int i = 0; i < aPopupList.Length; ++i) {
				// Each root decides the popup's effect: sliding popups move, while scale and
				// web-view popups scale. Toggling each one also runs its first-activation
				// callbacks before any popup is opened.
				aPopupList[i].popupEffectType = POPUP_EFFECT_TYPE.PET_MOVE;
				aPopupList[i].gameObject.SetActive(true);
				aPopupList[i].gameObject.SetActive(false);
			}
		}
		if(goScalePopupRoot != null) {
			UIBasePop[] aPopupList = goScalePopupRoot.GetComponentsInChildren<UIBasePop>(true);
			for(int i = 0; i < aPopupList.Length; ++i) {
				aPopupList[i].popupEffectType = POPUP_EFFECT_TYPE.PET_SCALE;
				aPopupList[i].gameObject.SetActive(true);
				aPopupList[i].gameObject.SetActive(false);
			}
		}
		if(goWebViewPopupRoot != null) {
			UIBasePop[] aPopupList = goWebViewPopupRoot.GetComponentsInChildren<UIBasePop>(true);
			for(int i = 0; i < aPopupList.Length; ++i) {
				aPopupList[i].popupEffectType = POPUP_EFFECT_TYPE.PET_SCALE;
				aPopupList[i].gameObject.SetActive(true);
				aPopupList[i].gameObject.SetActive(false);
			}
		}
		
		// The app manager is initialized last, after every view and popup has gone through its
		// first activation.
		BQSingleton<BQAppManager>.Instance.Init();
	}
	
	/// <summary>
	/// Popups without a parent are ignored, because the parent decides which stack and animation
	/// apply.
	/// </summary>
	public virtual void ActivePopup(UIBasePop popup) {
		if(popup == null || popup.gameObject.transform == null || popup.gameObject.transform.parent == null) {
			return;
		}
		
		GameObject rootObj = popup.gameObject.transform.parent.gameObject;
		if(rootObj == goSlidingPopupRoot) {
			// Reopening the popup already on top does nothing. Otherwise the top slides up, and
			// the new popup is pushed and slides in from the bottom, even if it is already deeper
			// in the stack.
			if(stackSlidingPopup.Count > 0) {
				UIBasePop topPopup = stackSlidingPopup.Peek();
				if(topPopup != popup) {
					topPopup.MoveCenterToTop();
					stackSlidingPopup.Push(popup);
					popup.MoveBottomToCenter();
				}
			}
			else {
				stackSlidingPopup.Push(popup);
				popup.MoveBottomToCenter();
			}
		}
		else if(rootObj == goScalePopupRoot || rootObj == goWebViewPopupRoot) {
			if(stackScalePopup.Count > 0) {
				UIBasePop topPopup = stackScalePopup.Peek();
				// Type names are compared. Only when a UIOtherUserInfoPop opens over a
				// UITnmtRankRewardPop does the reward popup stay visible; every other case hides
				// the previous top.
				if(topPopup.GetType().Name != typeof(UITnmtRankRewardPop).Name || popup.GetType().Name != typeof(UIOtherUserInfoPop).Name) {
					// The root of the popup being opened picks the action: a web-view popup clears
					// the previous top instead of scaling it down.
					if(rootObj == goWebViewPopupRoot)
						topPopup.ClearPop();
					else
						topPopup.ScaleDown();
				}
			}
				
			// Unlike the sliding branch, this always pushes and scales up, even when the popup is
			// already on top.
			stackScalePopup.Push(popup);
			popup.ScaleUp();
		}
	}
	
	/// <summary>
	/// Acts only when the popup is the top of its stack; closing a lower or unstacked popup, such
	/// as a dynamic clone, is ignored here.
	/// </summary>
	public virtual void ClearPopup(UIBasePop popup) {
		if(popup == null || popup.gameObject.transform == null || popup.gameObject.transform.parent == null) {
			return;
		}
		
		GameObject rootObj = popup.gameObject.transform.parent.gameObject;
		if(rootObj == goSlidingPopupRoot) {
			if(stackSlidingPopup.Count > 0) {
				UIBasePop topPopup = stackSlidingPopup.Peek();
				if(topPopup == popup) {
					// The popup is animated out and popped. The one below then slides back down
					// from the top or scales back up, undoing what ActivePopup did to it.
					popup.MoveCenterToBottom();
					stackSlidingPopup.Pop();
					
					if(stackSlidingPopup.Count > 0) {
						stackSlidingPopup.Peek().MoveTopToCenter();
					}
				}
			}
		}
		else if(rootObj == goScalePopupRoot || rootObj == goWebViewPopupRoot) {
			if(stackScalePopup.Count > 0) {
				UIBasePop topPopup = stackScalePopup.Peek();
				if(topPopup == popup) {
					popup.ScaleDown();
					stackScalePopup.Pop();

					if(stackScalePopup.Count > 0) {
						stackScalePopup.Peek().ScaleUp();
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Finds the popup that Escape should close by scanning roots in order: web view, dynamic,
	/// scale, then sliding. Without includeInactive, only active popups count, and the last one in
	/// hierarchy order of the first non-empty root wins. The stacks are not consulted.
	/// </summary>
	public UIBasePop GetTopPopup() {
		UIBasePop resultPopup = null;
		
		if(goWebViewPopupRoot != null) {
			UIBasePop[] aPopupList = goWebViewPopupRoot.GetComponentsInChildren<UIBasePop>();
			if(aPopupList != null) {
				if(aPopupList.Length > 0) {
					resultPopup = aPopupList[aPopupList.Length-1];
				}
			}
		}
		
		if(resultPopup == null && goDynamicPopupRoot != null) {
			UIBasePop[] aPopupList = goDynamicPopupRoot.GetComponentsInChildren<UIBasePop>();
			if(aPopupList != null) {
				if(aPopupList.Length > 0) {
					resultPopup = aPopupList[aPopupList.Length-1];
				}
			}
		}
		
		if(resultPopup == null && goScalePopupRoot != null) {
			UIBasePop[] aPopupList = goScalePopupRoot.GetComponentsInChildren<UIBasePop>();
			if(aPopupList != null) {
				if(aPopupList.Length > 0) {
					resultPopup = aPopupList[aPopupList.Length-1];
				}
			}
		}
		
		if(resultPopup == null && goSlidingPopupRoot != null) {
			UIBasePop[] aPopupList = goSlidingPopupRoot.GetComponentsInChildren<UIBasePop>();
			if(aPopupList != null) {
				if(aPopupList.Length > 0) {
					resultPopup = aPopupList[aPopupList.Length-1];
				}
			}
		}
		
		return resultPopup;
	}

	/// <summary>
	/// Returns the first active UIBaseView under goViewRoot, or null when every view is inactive.
	/// </summary>
	public UIBaseView GetCurView() {
		return goViewRoot.GetComponentInChildren<UIBaseView>();
	}
	
	/// <summary>
	/// A different view replaces the current one. Passing the current view again only reactivates
	/// it and calls NotifyActive a second time. Passing null hides the current view and activates
	/// nothing.
	/// </summary>
	public void SetCurView(UIBaseView view) {
		UIBaseView curView = GetCurView();		
		if(curView != null && view != curView) {
			ActiveView(curView, false);
			ActiveView(view, true);
		}
		else {
			ActiveView(view, true);
		}
	}
	
	/// <summary>
	/// SetActive runs before the notification, so the view is already active inside NotifyActive
	/// and already inactive inside NotifyInActive.
	/// </summary>
	void ActiveView(UIBaseView view, bool bActive) {
		if(view == null) {
			return;
		}
		
		view.gameObject.SetActive(bActive);
		
		if(bActive) {
			view.NotifyActive();
		}
		else {
			view.NotifyInActive();
		}
	}
	
	public void ActiveMessagePop(string strMsg, float fDuration = 1.0f) {
		if(goMessagePop != null) {
			GameObject newObj = Instantiate(goMessagePop);
			// worldPositionStays is false and the scale is reset, so the clone takes the dynamic
			// root's layout instead of its prefab world transform.
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UIMessagePop uiMessagePop = newObj.GetComponent<UIMessagePop>();
			if(uiMessagePop != null) {
				// PCT_DESTROY makes closing destroy the clone instead of hiding it, since each
				// call makes a new one. Here ScaleUp runs before SetInfo, with the display time
				// defaulting to 1 second.
				uiMessagePop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiMessagePop.ScaleUp();
				uiMessagePop.SetInfo(strMsg, fDuration);
			}
		}
	}
	
	/// <summary>
	/// The callback is optional. Error responses use this popup with a null callback and bOkClear
	/// set to true.
	/// </summary>
	public void ActiveOneBtnMessagePop(string strMsg, System.Action callback = null, bool bOkClear = true, string strOkBtn = "") {
		if(goOneBtnMessagePop != null) {
			GameObject newObj = Instantiate(goOneBtnMessagePop);
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UIOneBtnMessagePop uiOneBtnMessagePop = newObj.GetComponent<UIOneBtnMessagePop>();
			if(uiOneBtnMessagePop != null) {
				uiOneBtnMessagePop.SetInfo(strMsg, callback, bOkClear, strOkBtn);
				uiOneBtnMessagePop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiOneBtnMessagePop.ScaleUp();
			}
		}
	}
	
	/// <summary>
	/// Update passes OnQuitOk as the callback when the back key is pressed on the lobby or login
	/// view.
	/// </summary>
	public void ActiveTwoBtnMessagePop(string strMsg, System.Action callback, bool bOkClear = true, string strOkBtn = "") {
		if(goTwoBtnMessagePop != null) {
			GameObject newObj = Instantiate(goTwoBtnMessagePop);
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UITwoBtnMessagePop uiTwoBtnMessagePop = newObj.GetComponent<UITwoBtnMessagePop>();
			if(uiTwoBtnMessagePop != null) {
				uiTwoBtnMessagePop.SetInfo(strMsg, callback, bOkClear, strOkBtn);
				uiTwoBtnMessagePop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiTwoBtnMessagePop.ScaleUp();
			}
		}
	}
	
	/// <summary>
	/// The option popup is a fresh clone each time and is destroyed when closed.
	/// </summary>
	public void ActiveOptionPop() {
		if(goOptionPop != null) {
			GameObject newObj = Instantiate(goOptionPop);
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UIOptionPop uiOptionPop = newObj.GetComponent<UIOptionPop>();
			if(uiOptionPop != null) {
				uiOptionPop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiOptionPop.ScaleUp();
				uiOptionPop.SetInfo();
			}
		}
	}
	
	/// <summary>
	/// Two overloads open the same send-message prefab: one addressed to a friend, one prefilled
	/// from box content and a title.
	/// </summary>
	public void ActiveSendMessagePop(FriendInfo friendInfo) {
		if(goSendMessagePop != null) {
			GameObject newObj = Instantiate(goSendMessagePop);
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UISendMessagePop uiSendMessagePop = newObj.GetComponent<UISendMessagePop>();
			if(uiSendMessagePop != null) {
				uiSendMessagePop.SetInfo(friendInfo);
				uiSendMessagePop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiSendMessagePop.ScaleUp();
			}
		}
	}
	
	public void ActiveSendMessagePop(BoxContentInfo boxContentInfo, string strTitle) {
		if(goSendMessagePop != null) {
			GameObject newObj = Instantiate(goSendMessagePop);
			newObj.transform.SetParent(goDynamicPopupRoot.transform, false);
			newObj.transform.localScale = Vector3.one;
			UISendMessagePop uiSendMessagePop = newObj.GetComponent<UISendMessagePop>();
			if(uiSendMessagePop != null) {
				uiSendMessagePop.SetInfo(boxContentInfo, strTitle);
				uiSendMessagePop.popupCloseType = POPUP_CLOSE_TYPE.PCT_DESTROY;
				uiSendMessagePop.ScaleUp();
			}
		}
	}
	
	/// <summary>
	/// Confirm callback of the quit prompt shown from Update.
	/// </summary>
	void OnQuitOk() {
		Application.Quit();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Escape, which is also the Android back button, first closes the top popup found by
		// GetTopPopup. With no popup open, the lobby and login views ask before quitting, and any
		// other view handles the key itself. Views are matched by GameObject name.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			UIBasePop topPopup = GetTopPopup();
			if(topPopup != null) {
				topPopup.ClearPop();
			}
			else {
				UIBaseView curView = GetCurView();
				if(curView != null) {
					if(curView.name == "MainLobbyView" || curView.name == "LoginView") {
						ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("MainLobbyView.QuitGame"), OnQuitOk, true);
					}
					else {
						curView.OnBackKeyPressed();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Creates a new GameObject with a WebViewObject on each call and keeps only the latest in
	/// webViewObject. Messages from page JavaScript are logged. Margins are given in left, top,
	/// right, bottom order.
	/// </summary>
	public void OpenWebView(string strUrl, int nBaseWidth, int nBaseHeight, int nLef, int nTop, int nRight, int nBottom) {
		webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
		webViewObject.Init((msg)=>{
			BQUtil.DebugLog(string.Format("CallFromJS[{0}])", msg));
		}, false);//inShowLoading
		// right, bottom의 바뀐 값이 0으로 온다는 가정하에 큰 문제는 없으나 필요시, 해당 값을 고려해봐만 함
		webViewObject.SetMargins(nLef, nTop, nRight, nBottom);
		webViewObject.SetVisibility(true);
		webViewObject.LoadURL(strUrl);
	}
	
	/// <summary>
	/// Returns the latest web view, or null if none was ever opened.
	/// </summary>
	public WebViewObject GetWebViewObject() {
		return webViewObject;
	}
	
	/// <summary>
	/// Destroys the web view's whole GameObject. After that, Unity's overloaded equality makes the
	/// destroyed object compare equal to null, so a second call does nothing.
	/// </summary>
	public void CloseWebView() {
		if(webViewObject != null) {
			Destroy(webViewObject.gameObject);
		}
	}
}
