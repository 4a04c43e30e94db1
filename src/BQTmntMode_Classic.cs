/*
 * Tournament version of the networked classic table. It dresses the stage for the room's league,
 * then rebuilds seats, pots, dealer mark and turn indicators from server room variables. This
 * happens twice: once in full on join, and then incrementally as variables change.
 * ApplyRoomVariableAtJoinTime replays the game stages in order up to the current game_status.
 * OnServerCmd_RoomVarUpdate handles seat_map, SEAT_n, betting_pots and game_status changes. Both
 * read the shared curGameRoomInfo and keep playersInRoom and the per-seat clientPlayerDics in step
 * with it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X;

public class BQTmntMode_Classic : BQNetMode_Classic
{
	/// <summary>
	/// Round counter panel. It is hidden in Awake and on every InitGame, and only MatchCount shows
	/// it, when the BLIND stage begins.
	/// </summary>
	public RectTransform startCountRT;
	public Text rountCountTxt;

    public BQPrizeIconFlier prizeIconflier;
    public BQPrizePanel prizePanel;

    public Image tableLogo;
    public Image tableLeft;
    public Image tableRight;
    public Image stageTile;
    public Image highlightImg;
    /// <summary>
    /// Indexed by league_id - 1, so league 1 uses element 0, and the array needs at least as many
    /// entries as the highest league id.
    /// </summary>
    public Color[] highlightColors;
    public Image[] decoLight;

    /// <summary>
    /// curGameRoomInfo must already be set here, because the stage art is chosen from its league_id
    /// before Start joins the room.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        startCountRT.gameObject.SetActive(false);

        SetupStage(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id);
    }

    /// <summary>
    /// The room is treated as joined first, and then the current room variables are replayed so a
    /// late joiner sees the table as it stands.
    /// </summary>
    public override void Start ()
	{
		base.Start ();

		// join now
		NetworkRoomCreated ();
        
        ApplyRoomVariableAtJoinTime();
    }

    /// <summary>
    /// Both table halves share one sprite. Every decorative light gets the same league sprite.
    /// </summary>
    void SetupStage (int league_id)
    {
        tableLogo.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtLogoSprite(league_id);
        tableLeft.sprite = tableRight.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtTableSprite(league_id);
        stageTile.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtTileSprite(league_id);
        highlightImg.color = highlightColors[league_id - 1];
        var lightSprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtDecoLightSprite(league_id);

        for(int i = 0; i < decoLight.Length; i++ )
        {
            decoLight[i].sprite = lightSprite;
        }
    }

	/// <summary>
	/// Beyond the base reset, this hides the round counter and refreshes the prize panel from the
	/// room's winner_prize.
	/// </summary>
	public override void InitGame (List<UserInfo> players)
	{
		base.InitGame(players);
		startCountRT.gameObject.SetActive(false);

        UpdatePrizeTotal();
    }

	/// <summary>
	/// A null seat list leaves all state untouched. Otherwise playersInRoom is rebuilt as a list of
	/// GetMaxPlayer slots, each seat's user is placed at its seatIndex, and empty seats stay null.
	/// </summary>
	void RefreshPlayerSeats (List<sUserSeat> userSeats)
	{
		if (userSeats != null)
		{
			playersInRoom.Clear ();

			for (int i = 0; i < GetMaxPlayer (); i++)
			{
				// Padding with nulls first is what lets the loop below assign by seat index. A
				// seatIndex at or above GetMaxPlayer makes the List indexer throw.
				playersInRoom.Add (null);
			}

			UserInfo tmpUserInfo = null;
			int nMyCurrentSeat = -1;

			for (int i = 0; i < userSeats.Count; i++)
			{
				tmpUserInfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(userSeats[i].userId);
				playersInRoom[userSeats[i].seatIndex] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(userSeats[i].userId);

				if (tmpUserInfo != null && tmpUserInfo.IsItMe)
				{
					nMyCurrentSeat = userSeats[i].seatIndex;
				}
			}

			// nMyCurrentSeat stays -1 when the local user is not in any seat.
			ArrangeSeats (userSeats, nMyCurrentSeat);

			for (int i = 0; i < userSeats.Count; i++)
			{
				tmpUserInfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(userSeats[i].userId);

				if (tmpUserInfo != null)
				{
					if (clientPlayerDics.ContainsKey(userSeats[i].seatIndex))
					{
						clientPlayerDics[userSeats[i].seatIndex].SetSeatInfo(userSeats[i]);
						// The pot shown excludes the last bet. For example, userPot 500 with
						// lastBetAmount 100 displays 400.
						clientPlayerDics[userSeats[i].seatIndex].UpdateGold_Pot(userSeats[i].chip, userSeats[i].userPot - userSeats[i].lastBetAmount);
					}
				}
			}
		}
	}

	/// <summary>
	/// The join-time restore walks the stages in the server's order: standby, dealer and pots, the
	/// three-bone deal, first bet, the last bone, last bet, then the result pot. It returns as soon
	/// as it reaches the current game_status, so every visual step that stage has already passed is
	/// applied once.
	/// </summary>
	override public void ApplyRoomVariableAtJoinTime ()
	{
		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
        {
            var seatList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();
            var bettingList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;

            var currentTurnSeat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

            InitGame(null);

			RefreshPlayerSeats (seatList);

            string curRoomStatus = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status;

			// When exactly two seats are filled and one of them is the local user, the restore
			// stops after seating and skips the standby and pot steps.
			if (seatList.Count == 2)
            {
				foreach (sUserSeat seat in seatList)
                {
					if (seat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
                    {
						return;
                    }
                }
            }

			foreach (var kv in clientPlayerDics)
            {
				// boss_seat must be a valid index into playersInRoom, or the List indexer throws.
				// Every player view is told who the boss seat's user is.
				if (kv.Value != null && playersInRoom [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat] != null)
                {
					kv.Value.SC_StandBy(playersInRoom [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].user_id);
                }
            }

            ChangeTotalpotRoot(inplayTotalpot_root);

            // Before BLIND no dealer mark or pots exist yet, so the restore ends here.
            if ("STAND_BY" == curRoomStatus || "MATCH_COUNTDOWN" == curRoomStatus)
            {
                return;
            }

            // clientPlayerDics must contain boss_seat here, or the Dictionary indexer throws.
            MoveDealerMark(clientPlayerDics[BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos(), false);
            RefreshDealOrder();

            // If bets are already pooled, the pot display is rebuilt from betting_pots. Otherwise
            // the blind chips are still on the table and get gathered by animation.
            if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots > 0)
            {
                totalPotMgr.Reset();
                if(bettingList != null)
                {
                    totalPotMgr.SetTotalPot(bettingList);
                }
            }
            else
            {
                StartCoroutine(GatherBlindChips());
            }

			if ("BLIND" == curRoomStatus)
				{
					return;
				}

			// Only live players receive the first three bones.
			foreach(var kv in clientPlayerDics)
            {
				if (kv.Value != null && kv.Value.IsAlive())
                {
					kv.Value.HaveTakenThreeBones();
                    }
                }

			if ("DEAL_HANDS" == curRoomStatus)
            {
				return;
            }

			// The turn seat is read again from room info, and the betting prompt is shown only if
			// that seat has a player view.
			int nTurnSeatIdx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

			if (clientPlayerDics.ContainsKey(nTurnSeatIdx))
            {
				clientPlayerDics [nTurnSeatIdx].SC_PlayerBettingStart(curraisegold);
                }
            
			if ("FIRST_BET" == curRoomStatus)
            {
				return;
            }

			foreach (var kv in clientPlayerDics)
            {
				if (kv.Value != null && kv.Value.IsAlive())
					kv.Value.HaveTakenLastBone();
			}

			if ("DEAL_LAST" == curRoomStatus)
			{
				return;
			}
			
			// This is the second betting round, prompted the same way as the first.
			nTurnSeatIdx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;
			
			if (clientPlayerDics.ContainsKey(nTurnSeatIdx))
				clientPlayerDics[nTurnSeatIdx].SC_PlayerBettingStart(curraisegold);
			
			if ("LAST_BET" == curRoomStatus)
			{
				return;
			}

            if ("CONFIRM_HAND" == curRoomStatus)
				{
					return;
				}

            // From OPEN_HANDS onward the total pot moves to the result position.
            ChangeTotalpotRoot(resultTotalpot_root);

			if ("OPEN_HANDS" == curRoomStatus)
				{
					return;
            }
        }
    }

	/// <summary>
	/// Changed keys are handled in a fixed order: seat_map, SEAT_n, betting_pots, then game_status.
	/// Because of that order, the status handlers below already see updated seats and pots.
	/// </summary>
	public override void OnServerCmd_RoomVarUpdate (List<string> changedKeys)
	{
		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
		{
            var bettingList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;

            var currentTurnSeat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

            // A view that has not been initialised is reset once before any change is applied.
            if (!bInit)
            {
                InitGame(null);
            }

			if (changedKeys.Contains("seat_map"))
            {
                var seatMap = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.seat_map;

				// No One Left
				if (seatMap.Count == 1 && seatMap.ContainsValue(BQSingleton<BQDataManager>.Instance.myUserInfo.user_id))
				{
					// This fires when the seat map holds a single entry and that entry is the
					// local user.
					ownerPlayer.NotifyPlayerAlone();
                }

				// The full seat map rebuild mirrors RefreshPlayerSeats, except that it finds the
				// local seat by comparing user ids.
				playersInRoom.Clear ();
				
				for (int i = 0; i < GetMaxPlayer (); i++)
				{
					playersInRoom.Add (null);
                }

				UserInfo tmpUserInfo = null;
				int nMyCurrentSeat = -1;

				foreach(var kv in seatMap)
                {
					tmpUserInfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(kv.Value);
					playersInRoom[kv.Key] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(kv.Value);

					if (tmpUserInfo != null && (kv.Value == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) )
					{
						nMyCurrentSeat = kv.Key;
                    }
                }

                var seatList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();

				ArrangeSeats (seatList, nMyCurrentSeat);
				for (int i = 0; i < seatList.Count; i++)
				{
					tmpUserInfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo(seatList[i].userId);
					
					if (tmpUserInfo != null)
					{
						if (clientPlayerDics.ContainsKey(seatList[i].seatIndex))
						{
							clientPlayerDics[seatList[i].seatIndex].SetSeatInfo(seatList[i]);
							clientPlayerDics[seatList[i].seatIndex].UpdateGold_Pot(seatList[i].chip, seatList[i].userPot - seatList[i].lastBetAmount);

							// During CONFIRM_HAND, a live seat whose player has confirmed is shown
							// as confirmed. The HaveConfirmArrange check keeps that from running
							// twice.
							if ("CONFIRM_HAND" == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status)
		                    {
								if (seatList[i].doneConfirm)
		                    	{
									if (clientPlayerDics[seatList[i].seatIndex].IsAlive())
		                        		{
											if (!clientPlayerDics[seatList[i].seatIndex].HaveConfirmArrange())
											{
											clientPlayerDics[seatList[i].seatIndex].SC_ConfirmHandsOrder();
		                        }
		                    }
		                }
		            }
		        }
		    }
		}
}

			for (int i = 0; i < changedKeys.Count; i++)
			{
				if (changedKeys[i].StartsWith("SEAT_"))
				{
					// A key such as "SEAT_3" gives "3" from Substring(5), so nSeatIdx is 3. A
					// non-numeric suffix makes int.Parse throw.
					int nSeatIdx = int.Parse(changedKeys[i].Substring(5));

					var seatInfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeat(changedKeys[i].Substring(5));

					// A pending stand-up stays pending only while the local user still occupies
					// their own seat.
					if (bReserveSitup && nSeatIdx == ownerPlayer.curMyseatnum)
					{
						bool bReserveSituOnGoing = false;

						if (seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
						{
							bReserveSituOnGoing = true;
						}

						bReserveSitup = bReserveSituOnGoing;
					}

					// A pending sit-down is cleared once the local user appears in a seat and no
					// stand-up is pending.
					if (bReserveSitdown)
					{
						if (!bReserveSitup && seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
						{
							bReserveSitdown = false;
						}
					}

					if (clientPlayerDics.ContainsKey(nSeatIdx))
					{
						clientPlayerDics[nSeatIdx].SetSeatInfo(seatInfo);
						clientPlayerDics[nSeatIdx].UpdateGold_Pot(seatInfo.chip, seatInfo.userPot - seatInfo.lastBetAmount);

						if ("CONFIRM_HAND" == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status && seatInfo.doneConfirm)
						{
							if (clientPlayerDics [nSeatIdx].IsAlive ())
							{
								if (!clientPlayerDics [nSeatIdx].HaveConfirmArrange ())
								{
									clientPlayerDics [nSeatIdx].SC_ConfirmHandsOrder ();
								}
							}
						}
					}
				}
			}

		    // _totalPot follows total_betting_pots even when betting_pots itself is null.
		    if (changedKeys.Contains("betting_pots"))
		    {
                _totalPot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots;
                if(bettingList != null)
                {
                    totalPotMgr.SetTotalPot(bettingList);
                }
		    }

			// Every player view gets the new status before the status-specific work runs.
			if (changedKeys.Contains("game_status"))
			{
                var seatList = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();

                foreach (var kv in clientPlayerDics)
                {
                    if (kv.Value != null)
					    kv.Value.ChangeRoomstate(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status);
                }

                switch (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status)
                {
                    case "MATCH_COUNTDOWN":
                        // A countdown replays the whole join-time restore instead of changing the
                        // view incrementally.
                        ApplyRoomVariableAtJoinTime();
                    break;
                    case "STAND_BY":
					{
							InitGame(null);

                        // userId 0 marks "no boss found". If boss_seat matches no seat, the
                        // mismatch is logged and standby is still sent with dealer id 0.
                        sUserSeat bossUserSeatData = new sUserSeat();
                        bossUserSeatData.userId = 0;
                        foreach (sUserSeat seat in seatList)
                        {
							if (seat.seatIndex == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat)
                            {
                                bossUserSeatData = seat;
                                break;
                            }
                        }

                        if (bossUserSeatData.userId == 0)
                        {
							BQUtil.DebugLog(string.Format("== Invalid Boss Seat Idx : {0}", BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat));
                        }

                        foreach(var kv in clientPlayerDics)
                        {
                            if (kv.Value != null)
                                kv.Value.SC_StandBy(bossUserSeatData.userId);
                        }
                    }
                    break;
                    case "REFILL_COUNTDOWN":
                        UITnmtWaitRefillPop.active.Show();
                        // Refreshes the prize panel every 0.05 seconds, starting at once, until
                        // the BLIND case cancels it.
                        InvokeRepeating("RefillCountdownInvoke", 0f, 0.05f);
                    break;
                    case "BLIND":
                        // BLIND starts a round: it shows the round number, places the dealer mark,
                        // posts roomBlindGold for each live player and stops the refill refresh.
                        MatchCount();

			MoveDealerMark (clientPlayerDics [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos (), false);

			RefreshDealOrder();

                        foreach(var kv in clientPlayerDics)
                        {
                            if(kv.Value != null && kv.Value.IsAlive())
                                kv.Value.Blind(roomBlindGold);
                        }

                        StartCoroutine(BlindSoundCrtn());

                        CancelInvoke("RefillCountdownInvoke");

                        BQUtil.DebugLog("<< Client GS_Blind >>");
                    break;
                    case "DEAL_HANDS":
				// Only spectators run the first-deal animation at this point.
				if(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator)
					StartCoroutine(FirstDealThreeCardCrtn());
                    break;
                    case "FIRST_BET":
                    break;
                    case "DEAL_LAST":
                        // The local player's last bone is not dealt through this path unless the
                        // owner seat is out of play.
                        if (!ownerPlayer.IsAlive())
                        {
                            StartCoroutine(DealLastBone(null));
                        }
                        
                    break;
                    case "LAST_BET":
                    break;
				    case "END_BETTING":
                        // The raise turn closes before the bets are gathered into the pot.
                        RaiseTurnOver();
                        StartCoroutine(GatherChips());
                    break;
                    // Live players start arranging their bones, and all betting buttons are
                    // disabled.
                    case "CONFIRM_HAND":
                        foreach(var kv in clientPlayerDics)
                        {
                            if(kv.Value!= null && kv.Value.IsAlive())
                            {
				kv.Value.BeginArrangeBones();
                            }
                        }

                        foreach (var kv in bettingBtnDic)
                        {
                            if(kv.Value != null)
					kv.Value.SetEnable(false);
                        }
                        break;
                    case "OPEN_HANDS":
                        ChangeTotalpotRoot(resultTotalpot_root);
                    break;
                }
			}
        }
    }

	/// <summary>
	/// Shows the round counter with the room's current round number.
	/// </summary>
	void MatchCount()
	{
		startCountRT.gameObject.SetActive(true);
		rountCountTxt.text = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.round.ToString();
	}

    public override void OnServerCmd_BlindUpdate(long nBlindAmount)
    {
        base.OnServerCmd_BlindUpdate(nBlindAmount);

        // The stored blind is taken from room info after the base handler runs, not from the
        // nBlindAmount argument.
        roomBlindGold = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.blind_amount;
    }

    /// <summary>
    /// Called by name through InvokeRepeating during REFILL_COUNTDOWN.
    /// </summary>
    public void RefillCountdownInvoke()
    {
        UpdatePrizeTotal();
    }

    public void UpdatePrizeTotal(float delay = 0)
    {
        prizePanel.UpdatePrize(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.winner_prize, delay);
    }

    public override void OnServerCmd_RefilledSeat(int nSeatNum)
    {
        base.OnServerCmd_RefilledSeat(nSeatNum);

        if (clientPlayerDics.ContainsKey(nSeatNum))
        {
            clientPlayerDics[nSeatNum].RefillSuccess();
        }
        if(clientPlayerDics.ContainsKey(nSeatNum))
        {
            // The prize icon flies from the refilled seat for 0.5 seconds, and the prize total
            // updates with the same 0.5 second delay.
            prizeIconflier.FlyPrizeIcon(clientPlayerDics[nSeatNum].rectTrans, 0.5f);
            UpdatePrizeTotal(0.5f);
        }
    }
}
