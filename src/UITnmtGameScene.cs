/*
 * Runs the tournament waiting scene. ReadyScene registers SmartFox listeners and then asks the
 * server for a tournament with "ready_to_tnmt". When the server puts the user into a game room,
 * the room is stored in the data manager and the scene changes to TnmtGame. Lost, retried and
 * resumed connections each get their own handling. Server extension responses update tournament
 * results, blinds and bankruptcy refills.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Core;
using SmartLocalization;
using UnityEngine.UI;

public class UITnmtGameScene : UIGameScene
{
	public override void ReadyScene()
	{
		// Listeners are added before JoinTnmtRoom sends its request, so the ROOM_JOIN and
		// extension replies cannot arrive before a handler exists.
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, base.OnRoomVarUpdate);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PRIVATE_MESSAGE, OnPrivateMessage);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER, OnSpectatorToPlayer);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR, OnPlayerToSpectator);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
		BQSingleton<BQNetManager>.Instance.smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		
		UIHudView.active.SetCurView();
		BQSingleton<BQDataManager>.Instance.IsRoomJoinError = false;
		JoinTnmtRoom();
    }
	
	void GoToIntro()
	{
		BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
	}
	
	void JoinTnmtRoom()
	{
		UINetStatus.active.CheckLastHeartbeat();

		BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("ready_to_tnmt", new SFSObject(), null));

		BQSingleton<BQSoundManager>.Instance.PlayDealerVoice();
	}
	
	void OnRoomJoin(BaseEvent evt)
	{
		// Once a room is joined, room-exit events are no longer handled by this scene.
		BQSingleton<BQNetManager>.Instance.smartFox.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)evt.Params["room"];
		BQUtil.DebugLog("=== You joined a Room: " + room.Name + ", " + System.DateTime.Now.ToString());
		
		// Joins to non-game rooms are only logged and do not start the transition.
		if(room.IsGame)
		{
			StartCoroutine(GoToTnmt(room));
		}
	}
	
	IEnumerator GoToTnmt(Sfs2X.Entities.Room room)
	{
		UITnmtMatchingPop.active.ShowMoving();
		// Waiting one frame lets the moving indicator appear before the scene change begins.
		yield return null;

		// These flags are set before ChangeScene so that the TnmtGame scene reads a tournament,
		// non-spectator state and the joined room.
		BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
		BQSingleton<BQDataManager>.Instance.curGameRoomInfo = new RoomInfo(room);
		BQSingleton<BQDataManager>.Instance.bAsSpectator = false;
		BQSingleton<BQDataManager>.Instance.bTnmt = true;
		BQSingleton<BQSceneManager>.Instance.ChangeScene("TnmtGame");
	}
	
	void OnConnectionLost(BaseEvent evt)
	{
		BQPlugin.ShowProgress(false, string.Empty);
		// Removing every listener stops all further server events from reaching this scene,
		// including any pending extension responses.
		BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners(); // 이벤트 리스터 제거
		
		string strReason = (string)evt.Params["reason"];
		// An idle timeout offers a restart that returns to Intro, and a kick is shown as a
		// duplicate-account message. Every other reason gets the generic disconnect warning.
		if(strReason == ClientDisconnectionReason.IDLE)
		{
			ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("ConnectLost.IdleTooLong"),
			                       GoToIntro,
			                       true,
			                       LanguageManager.Instance.GetTextValue("DisconnectWarningPop.RestartButton"));
		}
		else if(strReason == ClientDisconnectionReason.KICK)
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
	
	void OnConnectionRetry(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Retry...");
		
		// Pinging stops while the client retries and restarts in OnConnectionResume, so no
		// heartbeat is sent over a connection being re-established.
		BQSingleton<BQNetManager>.Instance.StopPing();
	}
	
	void OnConnectionResume(BaseEvent evt)
	{
		BQUtil.DebugLog("== Connection Resume...");
		
		BQSingleton<BQNetManager>.Instance.StartPing();
	}

	public override void OnExtensionResponse(BaseEvent evt)
	{
		// The base class handles every response first, and this override then adds the
		// tournament-specific commands.
		base.OnExtensionResponse(evt);
		
		try
		{
			string cmd = (string)evt.Params["cmd"];
			SFSObject dataObj = (SFSObject)evt.Params["params"];
			
			if(dataObj == null)
			{
				return;
			}
			
			// A response carrying error_obj is left entirely to the base handler.
			if(dataObj.ContainsKey("error_obj"))
			{
				return;
			}
			
			switch(cmd)
			{
				case "tournament_result":
				{
					List<sTnmtResult> results = new List<sTnmtResult>();
					
					// Each key is a rank, and its object lists the seats that finished at that
					// rank. One row is made per seat, so key "3" with two seats adds two rows,
					// both ranked 3 and sharing the same prize, bonus and round. Rows follow the
					// order GetKeys returns and are not sorted. A non-numeric key makes int.Parse
					// throw, and the catch below then logs it without showing the popup.
					foreach(string strKey in dataObj.GetKeys())
					{
						ISFSObject matchItem = dataObj.GetSFSObject(strKey);
						string[] seat_list = matchItem.GetUtfStringArray("seat_list");
						for(int j=0;j<seat_list.Length;++j)
						{
							sUserSeat userSeat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeat(seat_list[j]);
							
							sTnmtResult result = new sTnmtResult();
							result.nRank = int.Parse(strKey);
							result.strNickname = userSeat.nick;
							result.nMatchPrize = matchItem.GetLong("prize_amount");
							result.nBonusPrize = matchItem.GetLong("bonus_amount");
							result.nBankruptedRound = matchItem.GetInt("round");
							result.nLeagueRank = userSeat.league_rank;
							result.nLeagueScore = userSeat.league_score;
							// bMe marks the local player's row so that the result list can colour
							// it differently.
							if (userSeat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
							{
								result.bMe = true;
							}
							else
							{
								result.bMe = false;
							}
							results.Add(result);
						}
					}
					
					UITournamentResultPop.active.ActivePop();
					UITournamentResultPop.active.SetInfo(results);
				}
			break;

				case "blind_update":
				{
					long nAmount = dataObj.GetLong("blind_amount");
					// The blind is applied to the game at once, but its announcement popup only
					// appears 2 seconds later.
					BQGameMode.active.OnServerCmd_BlindUpdate(nAmount);
					LeanTween.delayedCall(2.0f, () => {
						UITnmtBlindPop.active.ActivePop();
						UITnmtBlindPop.active.SetInfo(string.Format(LanguageManager.Instance.GetTextValue("TournamentGame.BlindChange"), BQUtil.ConvertGoldstring(nAmount, true)), 2.0f);
					});
				}
			break;
				
				case "refill_tournament_buyin":
				{
					int nCount = dataObj.GetInt("refill_count");
					// A confirmed refill closes the bankruptcy popup, but only if it is currently
					// showing.
					if(UITnmtBankruptcyPop.active.gameObject != null && UITnmtBankruptcyPop.active.gameObject.activeInHierarchy)
					{
						UITnmtBankruptcyPop.active.ClearPop();
					}
				}
			break;
				case "notice_refillable":
				{
					UITnmtBankruptcyPop.active.ActivePop();
					// The popup is given the diamond_use value sent by the server.
					UITnmtBankruptcyPop.active.SetInfo(dataObj.GetInt("diamond_use"));
				}
			break;	
			
				case "refilled_seat":
				{
					BQGameMode.active.OnServerCmd_RefilledSeat(dataObj.GetInt("seat_num"));
				}
				break;

			}
		}
		catch (Exception e)
		{
			// Any exception is logged with its stack trace, and the rest of that command's
			// handling is skipped.
			BQUtil.DebugLogError("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
		}
	}
}
