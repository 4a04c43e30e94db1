/*
 * Runs the in-game table scene on top of a SmartFox connection. On start it either returns to the
 * Intro scene when no connection object exists, or registers server event handlers and then
 * creates or joins a game room. Outgoing player actions such as seating, betting, hand
 * confirmation, chat, invites and idle reset are packed into SFSObject payloads and sent as
 * extension or built-in requests. Incoming events are unpacked here and forwarded to
 * BQGameMode.active, UIHudView.active or UINetStatus.active. State shared across calls lives in
 * BQDataManager (room choice, spectator flag, join error flag) and in bFirstHeartbeat, which the
 * in-room heartbeat handler uses to treat its first reply differently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class UIGameScene : UIBaseScene
{
	/// <summary>
	/// True until the first "inroom_heartbeat" reply arrives. Start sets it again, so each entry
	/// into the scene treats its first heartbeat as good without measuring a gap.
	/// </summary>
	private bool bFirstHeartbeat = true;

	
	// ========================================= UNITY FUNCTIONS =========================================	
	
	public UIGameScene() : base()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		
		// Without a connection object nothing below can register listeners or send requests, so
		// the scene falls back to Intro.
		if(BQSingleton<BQNetManager>.Instance.smartFox == null) // No managed instance of smartFox
			BQSingleton<BQSceneManager>.Instance.ChangeScene( "Intro" );

		else
		{
			// Keeps the device screen from dimming while a game is in progress.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			bFirstHeartbeat = true;

			// These sprites are loaded before ReadyScene sends the room request that leads to game
			// events arriving.
			BQSingleton<BQDataManager>.Instance.spriteSet.LoadTableItemSprite();
			BQSingleton<BQDataManager>.Instance.spriteSet.LoadEmoticonSprite();

			ReadyScene();
            // Pinging starts only after the listeners are registered. OnConnectionRetry stops it
            // and OnConnectionResume restarts it.
            BQSingleton<BQNetManager>.Instance.StartPing();
		}
	}


	// ========================================= CUSTOM FUNCTIONS =========================================

	public virtual void ReadyScene()
	{
		// All listeners are attached before MakeRoom or JoinRoom sends its request, so the
		// ROOM_JOIN or ROOM_JOIN_ERROR reply is handled. OnConnectionLost removes them all again.
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVarUpdate);				
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
        BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
        BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PRIVATE_MESSAGE, OnPrivateMessage);
        BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER, OnSpectatorToPlayer);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR, OnPlayerToSpectator);
        BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
		UIHudView.active.SetCurView();
        
        // Cleared on each entry so that a previous failure does not carry over. OnRoomJoinError
        // sets it to true before switching to the Main scene.
        BQSingleton<BQDataManager>.Instance.IsRoomJoinError = false;
        
        // bMakeGameRoom picks the path: creating a room through the server extension, or joining
        // the room stored in curGameRoomInfo. OnRoomJoin checks the same flag to decide how to set
        // up the table.
        if(BQSingleton<BQDataManager>.Instance.bMakeGameRoom)
            MakeRoom();
        else
			JoinRoom();
	}

	private void GoToIntro()
	{
		BQSingleton<BQSceneManager>.Instance.ChangeScene( "Intro" );
	}


	// ========================================= CLIENT -> SERVER =========================================
	//--- public override void MakeRoom() ------
	public override void MakeRoom()
	{
		base.MakeRoom();

		var settings = new RoomSettings( BQSingleton<BQNetManager>.Instance.smartFox.MySelf.Name + "'s game");
		settings.GroupId = "games";
		settings.IsGame = true;
		settings.MaxUsers = 7;
		settings.MaxSpectators = 5;
        settings.MaxVariables = 100;
        
        ISFSObject obj = new SFSObject();
		// The "create_room" extension receives the type, speed and player limit chosen earlier in
		// BQDataManager. The joined room is then handled in OnRoomJoin.
		obj.PutInt("room_type", BQSingleton<BQDataManager>.Instance.nMakeGameRoomType);
        obj.PutUtfString("room_speed", BQSingleton<BQDataManager>.Instance.strMakeGameRoomSpeed);
		obj.PutInt("max_player", BQSingleton<BQDataManager>.Instance.nMakeGameRoomMaxPlayer);

		ExtensionRequest request = new ExtensionRequest("create_room", obj);
		BQSingleton<BQNetManager>.Instance.smartFox.Send( request );
	}

	//--- public override void JoinRoom() ------
	public override void JoinRoom()
	{
		base.JoinRoom();

		// Does nothing when no room was chosen. The last argument joins as a spectator when
		// bAsSpectator is set.
		if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
			BQSingleton<BQNetManager>.Instance.smartFox.Send(new JoinRoomRequest(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.room_id, string.Empty, -1, BQSingleton<BQDataManager>.Instance.bAsSpectator));
	}

	//--- public override void GoToLobby() ------
	public override void GoToLobby()
	{
		base.GoToLobby();

		// Only asks the server to leave. The scene change happens in OnUserExitRoom once the
		// server reports that the local user left.
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new LeaveRoomRequest());
	}	


	// ========================================= SERVER -> CLIENT =========================================
	private void OnConnectionLost(BaseEvent evt)
	{
		// Hides any progress indicator and detaches every listener, so no further server events
		// reach this scene after the connection is gone.
		BQPlugin.ShowProgress(false, string.Empty);
        BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners();

		string reason = (string)evt.Params["reason"];
		// IDLE offers a single button that restarts at Intro. KICK shows the duplicate-account
		// text, and any other reason shows the generic disconnect warning.
		if(reason == ClientDisconnectionReason.IDLE)
			ActiveOneBtnMessagePop( LanguageManager.Instance.GetTextValue("ConnectLost.IdleTooLong"), GoToIntro, true, LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton") );

        else if(reason == ClientDisconnectionReason.KICK)
        {
            UIDisconnectWarningPop.active.ActivePop();
			UIDisconnectWarningPop.active.SetInfo(LanguageManager.Instance.GetTextValue("ConnectLost.DuplicateAccount"));
        }
		else
		{
			UIDisconnectWarningPop.active.ActivePop();
			UIDisconnectWarningPop.active.SetInfo(LanguageManager.Instance.GetTextValue("DisconnectWarningPop.Message"));
		}
	}

	private void OnConnectionRetry(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Retry...");

		// Pinging pauses while the client tries to reconnect.
		BQSingleton<BQNetManager>.Instance.StopPing();
	}

	private void OnConnectionResume(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Resume...");

        BQSingleton<BQNetManager>.Instance.StartPing();
	}


    // ********** CHAT
    // - public override void SendToServer_PublicMessage(string strMsg)
    // - public void OnPublicMessage(BaseEvent evt)
    
	//--- public override void SendToServer_PublicMessage(string strMsg) ------
    public override void SendToServer_PublicMessage(string strMsg)
    {
		base.SendToServer_PublicMessage(strMsg);

		// Send public message request
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new PublicMessageRequest(strMsg));
    }

	// RECV FROM SERVER 
	//--- public void OnPublicMessage(BaseEvent evt) ------
	public void OnPublicMessage(BaseEvent evt) 
	{		
		User sender = (User)evt.Params["sender"];
		string message = (string)evt.Params["message"];
        
		// Each log line is the sender's "nick" user variable, a colon and the text. sender.IsItMe
		// is passed so the log can tell the local user's lines apart. The same text also appears
		// as a balloon over the sender, looked up by user id.
		UIHudView.active.uiChatBox.uiChatContents.AddChatMsgToLog(sender.GetVariable("nick").GetStringValue() + ": " + message, sender.IsItMe); 
		BQGameMode.active.ShowChatBalloon(sender.Id, message);
	}            
	
    
    // ********** Private Message
    // - public override void SendToServer_PrivateMessage(string strRecipientName, string strMsg)
    // - public void OnPrivateMessage(BaseEvent evt)
    
	//--- public override void SendToServer_PrivateMessage(string strRecipientName, string strMsg) ------
    public override void SendToServer_PrivateMessage(string strRecipientName, string strMsg)
    {
		base.SendToServer_PrivateMessage(strRecipientName, strMsg);

		// The recipient is looked up by name among the users the client knows. An unknown name
		// sends nothing.
		User user = BQSingleton<BQNetManager>.Instance.smartFox.UserManager.GetUserByName(strRecipientName);
		if(user != null)
		{
			// Send private message request
			BQSingleton<BQNetManager>.Instance.smartFox.Send( new PrivateMessageRequest(strMsg, user.Id) );
		}
    }
	
	// RECV FROM SERVER 
	//--- public void OnPrivateMessage(BaseEvent evt) ------
	public void OnPrivateMessage(BaseEvent evt) {		
		
		User sender = (User)evt.Params["sender"];
		string message = (string)evt.Params["message"];
		
		// Lines from other users start with "From" and lines echoed for the local user start with
		// "To". Both end with a newline.
		if(sender != BQSingleton<BQNetManager>.Instance.smartFox.MySelf) {
			UIHudView.active.uiChatBox.uiChatContents.AddChatMsgToLog("From " + sender.GetVariable("nick").GetStringValue()  + "> " + message + "\n", sender.IsItMe);
		} else {					          
			UIHudView.active.uiChatBox.uiChatContents.AddChatMsgToLog("To " + sender.GetVariable("nick").GetStringValue()  + "< " + message + "\n", sender.IsItMe);
		}
	}
	
	//--- private void OnRoomJoin(BaseEvent evt) ------
	private void OnRoomJoin(BaseEvent evt)
	{
		//Show Room
		Room room = (Room)evt.Params["room"];
		BQUtil.DebugLog( "=== You joined a Room: " + room.Name + ", " + System.DateTime.Now.ToString() );

		// Only game rooms are handled; joins to other rooms are only logged.
		if(room.IsGame)
		{
			// Starts the heartbeat watch that the "inroom_heartbeat" handler cancels and restarts
			// on each reply.
			UINetStatus.active.CheckLastHeartbeat();

			// The creator stores the joined room as curGameRoomInfo, because MakeRoom never set
			// one. A joiner already had it set before JoinRoom, and it also applies the room
			// variables that existed before it arrived.
			if(BQSingleton<BQDataManager>.Instance.bMakeGameRoom)
			{
		        // * CLIENT LOGIC! Store room info
		        BQSingleton<BQDataManager>.Instance.curGameRoomInfo = new RoomInfo(room);

				BQGameMode.active.NetworkRoomCreated();
			}
			else
			{
				BQGameMode.active.NetworkRoomCreated();
				BQGameMode.active.ApplyRoomVariableAtJoinTime();
			}

			// Dealer
			BQSingleton<BQSoundManager>.Instance.PlayDealerVoice();
		}
	}
	
	//--- private void OnRoomJoinError(BaseEvent evt) ------
	void OnRoomJoinError(BaseEvent evt)
	{
		BQUtil.DebugLog("Room join failed: " + (string)evt.Params["errorMessage"]);

		// Flags the failure and leaves for the Main scene.
		BQSingleton<BQDataManager>.Instance.IsRoomJoinError = true;
		BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");
	}

	//--- public void OnUserExitRoom(BaseEvent evt) ------
	public void OnUserExitRoom(BaseEvent evt) {
		
		User user = (User)evt.Params["user"];	
		Room room = (Room)evt.Params["room"];        		
      
        BQUtil.DebugLog( "=== User [" + user.Name + "] just left Room [" + room.Name + "]" );

        // Other users leaving are only logged. When the local user leaves, for example after
        // GoToLobby, the scene switches to Main.
        if(user.IsItMe)
        {
        	// Exit Room is calling!!!
        	BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("ExitRoom");

        	BQSingleton<BQSceneManager>.Instance.ChangeScene("Main");
        }
	}

    //--- public override void OnRoomVarUpdate(BaseEvent evt) ------
    public override void OnRoomVarUpdate(BaseEvent evt)
	{
		base.OnRoomVarUpdate(evt);
		
		ArrayList changedVars = (ArrayList)evt.Params["changedVars"];
		Room room = (Room)evt.Params["room"];
		
		// The changed names are copied from the untyped ArrayList into a List<string>. An empty
		// change list forwards nothing.
		if(changedVars.Count > 0)
		{
			List<string> changedVarNames = new List<string>();
			foreach(string key in changedVars)
				changedVarNames.Add(key);

			BQGameMode.active.OnServerCmd_RoomVarUpdate(changedVarNames);
		}
	}
	
	
	// ********** GAME LOGIC
	
	//--- public override void SendToServer_SitUp() ------
	public override void SendToServer_SitUp()
	{
		base.SendToServer_SitUp();
		
		ISFSObject obj = new SFSObject();
        // Standing up and sitting down share the "change_sit_status" command and differ only in
        // "sit_command". Only sit_down carries a seat number.
        obj.PutUtfString("sit_command", "sit_up");

		ExtensionRequest request = new ExtensionRequest("change_sit_status", obj);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	//--- public override void SendToServer_SitDown(int nSeatNum) ------
	public override void SendToServer_SitDown(int nSeatNum)
	{
		base.SendToServer_SitDown(nSeatNum);

		ISFSObject obj = new SFSObject();
        obj.PutInt("seat_num", nSeatNum);
        obj.PutUtfString("sit_command", "sit_down");

		ExtensionRequest request = new ExtensionRequest("change_sit_status", obj);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	//--- public override void SendToServer_ReqBetDeadline() ------
	public override void SendToServer_ReqBetDeadline()
	{
		base.SendToServer_ReqBetDeadline();
		
		// bet_deadline and reset_idle carry no data. Their replies come back under the same
		// command names in OnExtensionResponse.
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("bet_deadline", new SFSObject()));
	}

	//--- public override void SendToServer_ReqResetIdle() ------
	public override void SendToServer_ReqResetIdle()
	{
		base.SendToServer_ReqResetIdle();
		
		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("reset_idle", new SFSObject()));
	}

    public override void SendToServer_ReqInviteRoom(string strUserAccount)
    {
        base.SendToServer_ReqInviteRoom(strUserAccount);
        
		ISFSObject obj = new SFSObject();
        obj.PutUtfString("target_account", strUserAccount);
        
        BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("invite_room", obj));
    }
    
    public override void SendToServer_ReqOnlineFriendInvitees()
    {
        base.SendToServer_ReqOnlineFriendInvitees();

        // Both invitee requests are answered in OnExtensionResponse, which fills the invite panel
        // from the returned "invitees" array.
        BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("online_friend_invitees", new SFSObject()));        
    }
    
    public override void SendToServer_ReqLobbyInvitees()
    {
        base.SendToServer_ReqLobbyInvitees();

        BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("lobby_invitees", new SFSObject()));        
    }
    
	//--- public void OnPlayerToSpectator(BaseEvent evt) ------
	public void OnPlayerToSpectator(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		
		// Seat changes arrive as built-in player and spectator switches rather than as extension
		// replies. BQGameMode receives only the user id.
		BQGameMode.active.OnServerCmd_SitUp(user.Id);
	}
	
	//--- public void OnSpectatorToPlayer(BaseEvent evt) ------
	public void OnSpectatorToPlayer(BaseEvent evt)
	{
		User user = (User)evt.Params["user"];
		
		BQGameMode.active.OnServerCmd_SitDown(user.Id);
	}
	
	//--- public override void SendToServer_Betting( string strBetType, long nRaiseAmount ) ------
	public override void SendToServer_Betting( string strBetType, long nRaiseAmount )
	{
		base.SendToServer_Betting( strBetType, nRaiseAmount );
		
		ISFSObject obj = new SFSObject();
        obj.PutUtfString("bet_type", strBetType);
        obj.PutLong("raise_amount", nRaiseAmount);

		ExtensionRequest request = new ExtensionRequest("betting", obj);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	//--- public override void SendToServer_ConfirmHand( int[] handOrder ) ------
	public override void SendToServer_ConfirmHand( int[] handOrder )
	{
		base.SendToServer_ConfirmHand( handOrder );
		
		ISFSObject obj = new SFSObject();
        // handOrder is sent as given; no ordering or length check happens here.
        obj.PutIntArray("hand_order", handOrder);

		ExtensionRequest request = new ExtensionRequest("confirm_hand", obj);
		BQSingleton<BQNetManager>.Instance.smartFox.Send(request);
	}

	//--- public override void SendToServer_ResendHand() ------
	public override void SendToServer_ResendHand()
	{
        base.SendToServer_ResendHand();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("resend_hand", new SFSObject()));
	}

	//--- public override void OnExtensionResponse(BaseEvent evt) ------
	public override void OnExtensionResponse(BaseEvent evt)
	{
		base.OnExtensionResponse(evt);

		// Every reply passes through one try block, so a missing key or wrong type in any case is
		// logged with its stack trace instead of propagating out of the handler.
		try
		{
			string cmd = (string)evt.Params["cmd"];
			ISFSObject obj = (ISFSObject)evt.Params["params"];

			// Replies without a payload, or carrying "error_obj", are dropped without further
			// handling.
			if(obj == null)
			{
				return;
			}

			if(obj.ContainsKey("error_obj"))
			{
				return;
			}
			
			switch(cmd)
			{
				case "resend_hand":
				{
					int nResendSize = obj.Size();
					if(nResendSize > 0)
					{
						List<int[]> cardList = new List<int[]>();
			            for(int i=0; i<nResendSize-1; i++)
			            {
			                int[] card = new int[2];
			                ISFSArray arrCard = obj.GetSFSArray(i.ToString());
			                card[0] = arrCard.GetInt(0);	// PatternType
			                card[1] = arrCard.GetInt(1);	// number
			                
			                cardList.Add(card);
			            }
			            
			           // Resent cards reach OnServerCmd_ResendHand as [pattern, number] pairs, the
			           // same shape my_hand uses.
			           BQGameMode.active.OnServerCmd_ResendHand(cardList);
					}
			        
				}break;
				
				case "my_hand":
				{
				    // Cards are stored under keys "0", "1", and so on, each as a two-int array
				    // [pattern, number]. obj.Size() counts the keys, so a four-key payload yields
				    // the cards under "0" to "3".
				    int nCardSize = obj.Size();
                    if ( nCardSize > 0 )
                    {
						List<int[]> cardList = new List<int[]>();
                        for(int i=0; i<nCardSize; i++)
                        {
                            int[] card = new int[2];
                            ISFSArray arrCard = obj.GetSFSArray(i.ToString());
                            card[0] = arrCard.GetInt(0);   // PatternType
                            card[1] = arrCard.GetInt(1);  // number
                            
                            cardList.Add(card);
                        }
                        
						BQGameMode.active.OnServerCmd_MyHand(cardList);
                    }
					
				}break;
				
				case "last_hand":
				{
				    // Only the card under key "3" is read, which is the fourth slot in the key
				    // scheme my_hand uses.
				    ISFSArray arrCard = obj.GetSFSArray("3");
                    int[] card = new int[2];
                    card[0] = arrCard.GetInt(0);   // PatternType
                    card[1] = arrCard.GetInt(1);  // number
					BQGameMode.active.OnServerCmd_LastHand(card);

				}break;

		        case "notice_refill_buyin":
				{
					long buyin_amount = obj.GetLong("buy_in");
					long bank_chip = obj.GetLong("bank_chip");
					BQGameMode.active.OnServerCmd_NoticeRefillBuyin(buyin_amount, bank_chip);

				}break;

		        case "notice_betting_turn":
				{
					ISFSArray arrOptions = obj.GetSFSArray("options");
                    // A turn notice with no options is ignored. Otherwise the options keep the
                    // server's order.
                    if ( arrOptions.Size() > 0 )
                    {
						List<string> options = new List<string>();
                        for(int i=0; i<arrOptions.Size(); i++)
							options.Add(arrOptions.GetUtfString(i));

						int nTurnSeatNum = obj.GetInt("betting_seat");
						long raise_max = obj.GetLong("raise_max");

						BQGameMode.active.OnServerCmd_NoticeBettingTurn(options, nTurnSeatNum, raise_max);
                    }

				}break;

		        // *** GAMEEND REPORT ***
		        case "open_hands":
				{
					// All user's hands
					Dictionary<int, sUserHand> pUserHands = new Dictionary<int, sUserHand>();
					// hands_obj maps user id strings to objects holding cards under "0" to "3" and
					// a "hand_score" int array. int.Parse throws on a non-numeric key, and the
					// outer catch then logs the error and drops the whole report.
					ISFSObject hands_obj = obj.GetSFSObject("user_hands");
			        if(hands_obj != null)
			        {
						string[] aKeys = hands_obj.GetKeys();
						foreach(string strUserId in aKeys)
						{
						    int nUserId = int.Parse(strUserId);
							sUserHand userHand = new sUserHand();
							userHand.cards = new List<int[]>();

					    	ISFSObject one_user_obj = hands_obj.GetSFSObject(strUserId);
							// Exactly four cards are read per user, from keys "0", "1", "2" and
							// "3".
							for(int i = 0; i < 4; i++)
							{
								int[] card = new int[2];
								ISFSArray arrCard = one_user_obj.GetSFSArray(i.ToString());
								card[0] = arrCard.GetInt(0);
								card[1] = arrCard.GetInt(1);

								userHand.cards.Add(card);
							}

							// Hand Score
							userHand.handScore = one_user_obj.GetIntArray("hand_score");

							// Add to dictionary
							pUserHands.Add(nUserId, userHand);
						}
					}

					// WInners
					ISFSArray arrPot = obj.GetSFSArray("pot_result");

					List<sPotResult> aWinners = new List<sPotResult>();
					// Each pot entry holds its total and a "pot_winner" object mapping user id
					// strings to the amount won. A pot split between users 12 and 34 gives two
					// dictionary entries.
					for(int i = 0; i < arrPot.Size(); i++)
					{
						sPotResult pot;
						ISFSObject potObj = arrPot.GetSFSObject(i);
						pot.prize_total = potObj.GetLong("prize_amount");

						ISFSObject potWinnerObj = potObj.GetSFSObject("pot_winner");
						pot.pot_winner = new Dictionary<int, long>();  // Key: 유저ID / Value: 획득 금액
						string[] aKeys = potWinnerObj.GetKeys();
						foreach(string strUserId in aKeys)
						{
							pot.pot_winner.Add(int.Parse(strUserId), potWinnerObj.GetLong(strUserId));
						}

						aWinners.Add(pot);
					}
                    
                    int[] hand_winners = obj.GetIntArray("hand_winners");   // 0~6 array
					int[] front_hand_winners = obj.GetIntArray("front_hand_winners");   // by max_player
					int[] back_hand_winners = obj.GetIntArray("back_hand_winners");   // by max_player
                    
			        // The three winner arrays are forwarded as received, with no length check
			        // here.
			        BQGameMode.active.OnServerCmd_OpenHands(pUserHands, aWinners, hand_winners, front_hand_winners, back_hand_winners);

				}break;

		        case "notice_betting_action":
				{
					string strBetType = obj.GetUtfString("bet_type");
					int nUserId = obj.GetInt("better");
					int nSeatNum = obj.GetInt("seat_num");
					long nRaise = obj.GetLong("raise_amount");
					bool bAllIn = obj.GetBool("is_allin");

					BQGameMode.active.OnServerCmd_NoticeBettingAction(nUserId, nSeatNum, strBetType, nRaise, bAllIn);

				}break;
                
		        case "bet_deadline":
				{
					long big_blind_place_countdown = obj.GetLong("betting_ends_in");

					BQGameMode.active.OnServerCmd_NoticeBetDeadline(big_blind_place_countdown);
				}break;

		        case "emoticon":
				{
                    int nSeatNum = obj.GetInt("seat_num");
					
                    // An emoticon for a seat with no player is ignored.
                    BQGamePlayer player = BQGameMode.active.GetPlayerSeat(nSeatNum);
                    if(player != null)
                        player.ShowEmoticon(obj.GetUtfString("emo_string"));
				}break;
			        
		        case "lobby_invitees":
				{
				    ISFSArray arrInvitees = obj.GetSFSArray("invitees");
					if(arrInvitees != null)
                    {
						List<InviteeInfo> invite_list = new List<InviteeInfo>();
				        for(int i=0; i<arrInvitees.Size(); i++)
				        {
                            ISFSObject inviteeObj = arrInvitees.GetSFSObject(i);
                            
							InviteeInfo invitee = new InviteeInfo();
							// Each SFSObject goes through its JSON form into InviteeInfo, so only
							// the fields whose names match the JSON keys are filled. This replaces
							// the object created on the line above.
							invitee = JsonUtility.FromJson<InviteeInfo>(inviteeObj.ToJson());
                            
                            invite_list.Add(invitee);
				        }

						UIHudView.active.uiInvitePlayerPan.BindInvieeListView(invite_list);
				    }
				}break;
				
		        case "online_friend_invitees":
				{
				    ISFSArray arrInvitees = obj.GetSFSArray("invitees");
					if(arrInvitees != null)
                    {
						int nCount = 0;
						List<InviteeInfo> invite_list = new List<InviteeInfo>();
				        for(int i=0; i<arrInvitees.Size(); i++)
				        {
							ISFSObject inviteeObj = arrInvitees.GetSFSObject(i);

							InviteeInfo invitee = new InviteeInfo();
							invitee = JsonUtility.FromJson<InviteeInfo>(inviteeObj.ToJson());

							invite_list.Add(invitee);

							nCount++;
							// At most 20 friends are listed. nCount reaches 20 right after the
							// twentieth add, so a 35-entry array binds entries 0 to 19.
							if(nCount >= 20)
								break;
				        }

						UIHudView.active.uiInvitePlayerPan.BindInvieeListView(invite_list);
				    }
				}break;
				
		        case "use_table_item":
				{
					int nItemId = obj.GetInt("item_id");
					// Item ids not found in the table item data are ignored.
					Xl_table_Item.Data dataItem = BQSingleton<BQDataManager>.Instance.xlTableItem.GetData(nItemId);
					if(dataItem != null)
			        	BQGameMode.active.OnServerCmd_UseTableItem(dataItem, obj.GetInt("sender_seat"), obj.GetInt("target_seat"));
		        }break;

				case "tip_dealer":
				{
					int nSenderSeat = obj.GetInt("sender_seat");

					BQGameMode.active.OnServerCmd_TipDealer(nSenderSeat);
				}break;
				
				case "inroom_heartbeat":
				{
					// The reply cancels the pending check started by CheckLastHeartbeat. A new
					// check starts at the end of this case.
					UINetStatus.active.CancelCheck();

					// First heartbeat!!
					if(bFirstHeartbeat)
					{
						bFirstHeartbeat = false;
						BQUtil.DebugLog("=== [FIRST HEARTBEAT]");

						UINetStatus.active.ToggleStatus(true);

					}
					else
					{
						System.DateTime curTime = System.DateTime.Now;
						// The gap is measured before OnReceiveInRoomHeartbeat runs below. Under
						// five seconds counts as good: a gap of 3.2 s gives true, and 5 s or more
						// gives false.
						System.TimeSpan tsTerm = curTime - BQSingleton<BQNetManager>.Instance.GetLastInRoomHeartbeat();

						// Good Network
						if(tsTerm.TotalSeconds < 5)
							UINetStatus.active.ToggleStatus(true);

						// Bad Network: Severe(slow)
						else
							UINetStatus.active.ToggleStatus(false);
					}

					BQSingleton<BQNetManager>.Instance.OnReceiveInRoomHeartbeat();
					UINetStatus.active.CheckLastHeartbeat();
				}break;

				case "reset_idle":
				{
					// The warning is cleared only if it exists and is currently showing.
					if(UINonInputWarningPop.active != null && UINonInputWarningPop.active.gameObject.activeInHierarchy)
						UINonInputWarningPop.active.ClearPop();

				}break;
				case "notice_inroom_lv_up":
				{
					BQGameMode.active.OnServerCmd_InRoomLevelUp(obj.GetInt("id"), obj.GetInt("level"));
				}break;

				// Unknown commands are ignored.
				default:
				break;
		    }
		}
		catch(System.Exception e)
		{
		    BQUtil.DebugLogError("Exception handling response: " + e.Message +" >>> "+ e.StackTrace);
		}
	}
}
