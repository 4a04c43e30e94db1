/*
 * Drives the client side of a multi-seat card-style betting table from server room updates and
 * server commands. Changed room variables (seat map, per-seat SEAT_ keys, betting pots, game
 * status) rebuild playersInRoom, map game seats to on-screen seat views through ArrangeSeats, and
 * trigger each stage's effects. Direct commands drive dealing, betting turns, betting actions and
 * the staggered hand reveal. clientPlayerDics, keyed by game seat, is the lookup most handlers
 * index, so ArrangeSeats must have mapped a seat before a seat-indexed command for it arrives.
 * Owner button presses reach the server only while bOwnerBetting is set by a turn notice for the
 * owner's seat, and each send clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BQNetMode_Classic : BQGameMode
{
      /// <summary>
      /// NonSerialized keeps Unity from serializing this public map. Keys are game seat indices and
      /// values are the views drawn for those seats: the owner's seat maps to ownerPlayer, other
      /// seats to entries of entryOtherplayer. Entries are added by ArrangeSeats, and no method in
      /// this class removes them.
      /// </summary>
      [System.NonSerialized]
      public Dictionary<int, BQNetPlayer_Classic> clientPlayerDics = new Dictionary<int, BQNetPlayer_Classic> ();
      /// <summary>
      /// Rebuilt with one null per seat up to GetMaxPlayer whenever seats are reloaded, then filled
      /// by seat index, so an empty seat reads as null.
      /// </summary>
      protected List<UserInfo> playersInRoom = new List<UserInfo> (); // index is game seat
      /// <summary>
      /// Rebuilt by RefreshDealOrder as the seats after the boss seat, ending with the boss seat
      /// itself; the deal coroutines walk this list in order.
      /// </summary>
      protected List<BQNetPlayer_Classic> dealOrder = new List<BQNetPlayer_Classic> ();
      public Transform chipPanel;

      /// <summary>
      /// Scene-authored seat views; playerObjectposinfo stores their saved layouts under the same
      /// index.
      /// </summary>
      public BQNetPlayer_Classic[] otherPlayer; // index is client display seat
      /// <summary>
      /// The views this room actually uses: the same array as otherPlayer when the room maximum
      /// equals its length, otherwise a shorter subset built in NetworkRoomCreated. ArrangeSeats
      /// indexes it by game seat.
      /// </summary>
      protected BQNetPlayer_Classic[] entryOtherplayer = null;

      public BQNetOwnerPlayer_Classic ownerPlayer;
      public BQGameDealer dealerplayer;
      public bool bObserve = false;
      public int curDealerIdx = 0;

      /// <summary>
      /// Owns the center pot display: reset in InitGame, fed each player's pending stack in
      /// GatherChips, set from server pots, and used to animate the pot results.
      /// </summary>
      public BQTotalPotMgr totalPotMgr;
      public RectTransform dealerMark;

      public BQDecoItemMgr decomgr;

      /// <summary>
      /// Maps server option and command names to the owner's buttons; see Awake for which button
      /// each name points to.
      /// </summary>
      protected Dictionary<string, BQBettingBtn> bettingBtnDic = new Dictionary<string, BQBettingBtn> ();
      /// <summary>
      /// True from the owner's betting-turn notice until one betting command is sent. The On*
      /// button handlers and SendPlayerBettingEnd do nothing while it is false, so a second press
      /// cannot send a second command.
      /// </summary>
      protected bool bOwnerBetting = false;
      public RectTransform highLight;
      /// <summary>
      /// Local position of the turn highlight captured in Awake; RestoreHighlightPosCrtn eases back
      /// to it.
      /// </summary>
      protected Vector3 orgHightlightlocalpos;
      protected int remainRaisePhase = 0;

      protected Coroutine hightlightCrtn;
      protected Coroutine restorehightlightCrtn;
      /// <summary>
      /// Handle of the owner's real-card deal coroutine; it is cleared only when that coroutine
      /// runs to its end.
      /// </summary>
      protected Coroutine firstDealCrtn;

      /// <summary>
      /// Ordered game stages filled in Awake and read by GetNextGameStatus.
      /// </summary>
      protected List<string> gamestatusList = new List<string> ();

      /// <summary>
      /// Registers this object as BQGameMode.active before any other setup. ownerPlayer, highLight
      /// and autobuyinEffect are dereferenced here, so they must already be assigned on the
      /// component.
      /// </summary>
      public override void Awake()
      {
            base.Awake ();
            BQGameMode.active = this;

            // RAISE and BET share one button, whose label later decides which of the two commands
            // is sent. FOLD maps to the die button, and CHECK's button also serves for calling.
            bettingBtnDic.Add ("RAISE", ownerPlayer.raiseBtn);
            bettingBtnDic.Add ("BET", ownerPlayer.raiseBtn);
            bettingBtnDic.Add ("CALL", ownerPlayer.callBtn);
            bettingBtnDic.Add ("CHECK", ownerPlayer.checkBtn);
            bettingBtnDic.Add ("FOLD", ownerPlayer.dieBtn);

            ownerPlayer.gameObject.SetActive (false);

            orgHightlightlocalpos = highLight.localPosition;

            autobuyinEffect.Active (false);

            // Order matters: GetNextGameStatus returns the entry after a given one and wraps from
            // OPEN_HANDS back to STAND_BY. END_BETTING, MATCH_COUNTDOWN and REFILL_COUNTDOWN,
            // which the status switch handles, are not in this list.
            gamestatusList.Add ("STAND_BY");
            gamestatusList.Add ("BLIND");
            gamestatusList.Add ("DEAL_HANDS");
            gamestatusList.Add ("FIRST_BET");
            gamestatusList.Add ("DEAL_LAST");
            gamestatusList.Add ("LAST_BET");
            gamestatusList.Add ("CONFIRM_HAND");
            gamestatusList.Add ("OPEN_HANDS");
      }

      public override void Start()
      {
            base.Start ();
            // bone deck init
            if (BQSingleton<BQBoneDeck>.Instance != null) {
                  BQSingleton<BQBoneDeck>.Instance.Init ();
            }
      }


      protected bool bInit = false;

      /// <summary>
      /// Fixed at seven slots; NetworkRoomCreated writes one entry per otherPlayer view under the
      /// same index.
      /// </summary>
      protected sPlayerObjectsPosInfo[] playerObjectposinfo = new sPlayerObjectsPosInfo[7];
      protected sPlayerObjectsPosInfo[] entryplayerObjectposinfo;

      /// <summary>
      /// Saves each scene view's layout, then chooses the views this room uses. With fewer seats
      /// than views, display slots 1 and 6 are hidden and skipped, and the rest are taken in order
      /// until the room maximum is reached. Example: seven views and a five-seat room take slots 0,
      /// 2, 3, 4 and 5. The two entry arrays are filled together, so entry k keeps the layout of
      /// the view it came from.
      /// </summary>
      public override void NetworkRoomCreated ()
      {
            base.NetworkRoomCreated ();

            for (int i = 0; i < otherPlayer.Length; ++i) {
                  // This must run before any seat is arranged, because ArrangeSeats moves views
                  // onto these saved layouts with SeatChange.
                  otherPlayer [i].SaveObjectTransformInfo (ref playerObjectposinfo[i]);
            }

            int nmaxplayer = GetMaxPlayer ();
             
            if (nmaxplayer == otherPlayer.Length) {
                  entryOtherplayer = otherPlayer;
                  entryplayerObjectposinfo = playerObjectposinfo;
            } else {
                  entryOtherplayer = new BQNetPlayer_Classic[nmaxplayer];
                  entryplayerObjectposinfo = new sPlayerObjectsPosInfo[nmaxplayer];
                  int cnt = 0;
                  for (int i = 0; i < otherPlayer.Length; ++i) {
                        if (i == 1 || i == 6) {
                              otherPlayer [i].gameObject.SetActive (false);
                              continue;
                        }
                        entryOtherplayer [cnt] = otherPlayer [i];
                        entryplayerObjectposinfo [cnt] = playerObjectposinfo [i];
                        cnt++;
                        if (cnt >= nmaxplayer) {
                              break;

                        }
                  }
            }

      }

      #region [ For Laucher Scene ]
      // For Launcher Scene
      public override void InitGame (List<UserInfo> players)
      {
            base.InitGame (players); //  at Classic mode , player dependents are initialized after receiving seat data

            // Resets per-round client state: the owner cannot send a bet until the next turn
            // notice, the blind amount is re-read from room info, pots are emptied, the highlight
            // drifts home, pending sit reservations are dropped, and the pot display returns to
            // its in-play root. Both network update paths call this with null, and bInit makes
            // sure they run it on first use.
            bOwnerBetting = false;

            bInit = true;

            roomBlindGold = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.blind_amount;

            totalPotMgr.Reset ();

            restorehightlightCrtn = StartCoroutine (RestoreHighlightPosCrtn ());

            bReserveSitdown = false;
            bReserveSitup = false;

            autobuyinEffect.Active (false);
            ChangeTotalpotRoot (inplayTotalpot_root);
      }
      #endregion 

      #region [ StartRoundCrtn ]
      IEnumerator StartRoundCrtn ()
      {
            yield return null;
      }
      #endregion

      #region [ Dealing Cards ]
      /// <summary>
      /// Deals three bones to every alive player in dealOrder, one per player per pass, so each
      /// player gets bones 0, 1 and 2 over three passes. Only the owner's player gets face values,
      /// and each entry of ownercards is passed to GetBone with its second element first. Each bone
      /// waits 0.1 s, so four alive players take 12 × 0.1 = 1.2 s, followed by 0.8 s for the
      /// arrange animation.
      /// </summary>
      public IEnumerator FirstDealThreeCardCrtn (List<int[]> ownercards)
      {
            float delay = 0.1f;

            foreach (BQNetPlayer_Classic p in dealOrder) { // Deal Started Effect
                  if (p != null && p.IsAlive ()) {
                        p.DealThreeBoneStart ();
                  }
            }

            for (int i = 0; i < 3; ++i) { // For each order
                  foreach (BQNetPlayer_Classic p in dealOrder) {
                        if (p != null && p.IsAlive ()) {
                              if (p.seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
                                    p.TakeBone (BQSingleton<BQBoneDeck>.Instance.GetBone (ownercards [i] [1], ownercards [i] [0]));
                              } else {
                                    p.TakeBone (null, true);
                              }
                              // deal effect
                              yield return new WaitForSeconds (delay);
                        }
                  }
            }

            // wait arrange
            yield return new WaitForSeconds (0.8f); // animation time
            // arrange automatic
            foreach (BQNetPlayer_Classic p in dealOrder) {
                  // already existing
                  if (p != null && p.IsAlive () && gameObject.activeInHierarchy) {
                        // Reached only if the table object is still active in the hierarchy after
                        // the waits.
                        p.DealThreeBoneFinish ();
                  }
            }

            // The handle is cleared only on normal completion; a coroutine stopped earlier never
            // reaches this line and leaves it set.
            firstDealCrtn = null;
      }
      // without my information
      public IEnumerator FirstDealThreeCardCrtn ()
      {
            // Spectator deal started from the DEAL_HANDS status. Every alive player gets face-down
            // bones with the same timing as the owner's deal, and there is no hierarchy check
            // before finishing.
            float delay = 0.1f;

            foreach (BQNetPlayer_Classic p in dealOrder) { // Deal Started Effect
                  if (p != null && p.IsAlive ()) {
                        p.DealThreeBoneStart ();
                  }
            }

            for (int i = 0; i < 3; ++i) { // For each order
                  foreach (BQNetPlayer_Classic p in dealOrder) {
                        if (p != null && p.IsAlive ()) {
                              p.TakeBone (null, true);
                              // deal effect
                              yield return new WaitForSeconds (delay);
                        }
                  }
            }

            // wait arrange
            yield return new WaitForSeconds (0.8f); // animation time
            // arrange automatic
            foreach (BQNetPlayer_Classic p in dealOrder) {
                  // already existing
                  if (p != null && p.IsAlive ()) {
                        p.DealThreeBoneFinish ();
                  }
            }
      }


      /// <summary>
      /// Deals one more bone to each alive player in dealOrder, 0.07 s apart, then waits 0.8 s
      /// before finishing. Only the owner's own player reads last, so null is never read when the
      /// owner has no alive player in dealOrder, as in the DEAL_LAST status path. As in the
      /// three-bone deal, last[1] is passed before last[0].
      /// </summary>
      public IEnumerator DealLastBone (int[] last)
      {
            foreach (BQNetPlayer_Classic p in dealOrder) { // Deal Started Effect
                  if (p != null && p.IsAlive ()) {
                        p.DealLastBoneStart ();
                  }
            }
            // Order Command with Deal Order
            foreach (BQNetPlayer_Classic p in dealOrder) { // For each order
                  if (p != null && p.IsAlive ()) {
                        if (p.seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
                              p.TakeBone (BQSingleton<BQBoneDeck>.Instance.GetBone (last [1], last [0]));
                        } else {
                              p.TakeBone (null, true);
                        }
                        // deal effect
                        yield return new WaitForSeconds (0.07f);
                  }
            }

            // wait deal effect
            yield return new WaitForSeconds (0.8f);
            // finish display
            foreach (BQNetPlayer_Classic p in dealOrder) {
                  // already existing
                  if (p != null && p.IsAlive ()) {
                        p.DealLastBoneFinish ();
                  }
            }


      }
      #endregion
      #region [ Chip Relative ]
      /// <summary>
      /// Waits 0.5 s for the blind chip animation started by each player's Blind, then collects the
      /// blinds the same way any round's bets are collected.
      /// </summary>
      public IEnumerator GatherBlindChips ()
      {
            yield return new WaitForSeconds (0.5f); // animation time

            yield return StartCoroutine (GatherChips ());
      }


      /// <summary>
      /// Sends the highlight home, moves each alive player's pending pot stack into the total pot
      /// manager, and waits for that animation only if at least one stack moved. GatherChipFinish
      /// then tells every player the gather is over.
      /// </summary>
      public IEnumerator GatherChips ()
      {
            // reset highlight

            restorehightlightCrtn = StartCoroutine (RestoreHighlightPosCrtn ());

            bool bGather = false;
            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                  if (kv.Value != null && kv.Value.HasPot () && kv.Value.IsAlive ()) {
                        totalPotMgr.GatherPots (kv.Value.potStacker);
                        bGather = true;
                  }
            }
            if (bGather == true) {
                  yield return totalPotMgr.StartCoroutine (totalPotMgr.WaitGatherChipFinishCrtn ());
            }

            GatherChipFinish ();
      }
      #endregion

      #region [ Betting Relative ]

      /// <summary>
      /// Returns the next occupied game seat after cur, wrapping to seat 0. If cur is not seated,
      /// the first scan runs to the end, the index resets to 0, and the first occupied seat is
      /// returned. Example: seats [A, null, B, null] with cur B start at 3, find null, wrap to 0
      /// and return A. If cur sits alone it gets cur back, and with nobody seated the result is
      /// null.
      /// </summary>
      public UserInfo NextPlayer (UserInfo cur)
      {
            int playerIdx = 0;

            for (playerIdx = 0; playerIdx < playersInRoom.Count; ++playerIdx) {
                  if (playersInRoom [playerIdx] != null && playersInRoom [playerIdx].user_id == cur.user_id) {
                        playerIdx++;
                        break;
                  }
            }
            if (playerIdx >= playersInRoom.Count) {
                  playerIdx = 0;
            }
            for (int i = playerIdx; i < playersInRoom.Count; ++i) {
                  if (playersInRoom [i] != null) {
                        return playersInRoom [i];
                  }
            }
            for (int i = 0; i < playerIdx; ++i) {
                  if (playersInRoom [i] != null) {
                        return playersInRoom [i];
                  }
            }

            return null;
      }

      /// <summary>
      /// Finds the next seat after curid's seat whose entry is marked playing, first up to the room
      /// maximum, then from seat 0 up to but not including curDealerIdx. If curid is not seated,
      /// the search starts after seat 0. With no seats or no match, it returns a freshly
      /// constructed sUserSeat.
      /// </summary>
      private sUserSeat NextPlayingUserseat ( int curid)
      {
            sUserSeat nextuserSeat = new sUserSeat();

            List<sUserSeat> userseatlist = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();
            if (userseatlist.Count == 0) {
                  return nextuserSeat;
            }

            int curseat = 0;
            foreach (sUserSeat userseat in userseatlist) {
                  if (userseat.userId == curid) {
                        curseat = userseat.seatIndex;
                        break;
                  }
            }

            for (int nextseatidx = curseat + 1; nextseatidx < GetMaxPlayer (); ++nextseatidx) {
                  foreach (sUserSeat userseat in userseatlist) {
                        if (userseat.seatIndex == nextseatidx && userseat.isPlaying) {
                              return userseat;
                        }
                  }
            }

            for (int nextseatidx = 0; nextseatidx < curDealerIdx; ++nextseatidx) {
                  foreach (sUserSeat userseat in userseatlist) {
                        if (userseat.seatIndex == nextseatidx && userseat.isPlaying) {
                              return userseat;
                        }
                  }
            }

            return nextuserSeat;
      }


      bool CanContinueRaise ()
      {
            return true;
      }

      /// <summary>
      /// By press Button
      /// </summary>
      public override void SendPlayerBettingEnd (UserInfo target, string bt, long gold)
      {
            base.SendPlayerBettingEnd (target, bt, gold);

            // Only the owner's own turn sends anything. Because the raise button doubles as the
            // bet button, its current label picks the command: the localized Bet text sends BET,
            // and any other label, such as the All-in text set by the turn notice, forwards bt
            // unchanged. gold is sent as given.
            if (bOwnerBetting) {
                  if (bt == "RAISE") {
                        if (bettingBtnDic ["RAISE"].GetText () == SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Bet")) {
                              UIBaseScene.active.SendToServer_Betting ("BET", gold);
                        } else {
                              UIBaseScene.active.SendToServer_Betting (bt, gold);
                        }
                  } else {
                        UIBaseScene.active.SendToServer_Betting (bt, gold);
                  }

                  // Cleared after sending, so further presses are ignored until the next turn
                  // notice for the owner.
                  bOwnerBetting = false;
            }
      }

      public override void SendConfirmHand (int[] handOrder)
      {
            base.SendConfirmHand (handOrder);

            // A null order sends nothing to the server, but the base call has already run.
            if (handOrder != null) {
                  UIBaseScene.active.SendToServer_ConfirmHand (handOrder);
            }
      }
      #endregion

      #region [ Publish From Network Cmd ]
      public override void RaiseTurnOver ()
      {
            base.RaiseTurnOver ();
            // Counted down once per betting turn end, before every mapped view is told that the
            // raise turn ended.
            remainRaisePhase--;
            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                  if (kv.Value != null) {
                        kv.Value.PlayerRaiseTurnOver ();
                  }
            }
      }

      public override void GatherChipFinish ()
      {
            base.GatherChipFinish ();
            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                  if (kv.Value != null) {
                        kv.Value.PlayerGatherChipOver ();
                  }
            }
      }

      public override void OpenHands ()
      {
            // Only players whose fold flag is unset reveal their cards.
            base.OpenHands ();

            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                  if (kv.Value != null && !kv.Value.bFold) {
                        kv.Value.OpenCard ();
                  }
            }
      }

      public override void NetPlayerRaise (UserInfo raiselayer, long gold)
      {
            base.NetPlayerRaise (raiselayer, gold);
      }

      #endregion

      #region [ OnReset ]

      public void OnReset ()
      {
      }
      #endregion
      #region [ Update ]

      void Update ()
      {
      }
      #endregion

      #region [ Check Other Player Status ]

      #region [ Corrent environment of game ]

      public override void ApplyRoomVariableAtJoinTime ()
      {
            // Rebuilds the table for a mid-game join by replaying the stages in gamestatusList
            // order and returning once the current game_status is reached. STAND_BY shows players;
            // BLIND restores the dealer mark, deal order and pots; DEAL_HANDS shows three bones;
            // FIRST_BET starts the current turn; DEAL_LAST shows the last bone; LAST_BET restarts
            // the current turn; past CONFIRM_HAND the pot display moves to the result root. A
            // status that matches none of the checks, such as END_BETTING, runs every step.
            base.ApplyRoomVariableAtJoinTime ();
            if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null) {
                  List<sUserSeat> curseatlist_atpresent = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats ();

                  List<sBettingPot> curbettingpot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;
                  int curturnseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

                  if (bInit == false) {
                        InitGame (null);
                  }

                  if (curseatlist_atpresent != null) {
                        // playersInRoom is rebuilt from scratch and filled by seat index, so every
                        // seatIndex in the list must be below GetMaxPlayer.
                        playersInRoom.Clear ();
                        for (int i = 0; i < GetMaxPlayer (); ++i) {
                              playersInRoom.Add (null);
                        }

                        UserInfo ui = null;
                        int curmyseatnum = -1;
                        for (int i = 0; i < curseatlist_atpresent.Count; ++i) {
                              ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (curseatlist_atpresent [i].userId);
                              playersInRoom [curseatlist_atpresent [i].seatIndex] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (curseatlist_atpresent [i].userId);
                              if (ui != null) {
                                    if (ui.IsItMe) {
                                          curmyseatnum = curseatlist_atpresent [i].seatIndex;
                                    }
                              }
                        }

                        // ArrangeSeats needs playersInRoom already filled, because it ends by
                        // giving each seat's UserInfo to its view. curmyseatnum stays -1 when the
                        // owner is not seated, which selects the observer layout.
                        ArrangeSeats (curseatlist_atpresent, curmyseatnum);
                        for (int i = 0; i < curseatlist_atpresent.Count; ++i) {
                              ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (curseatlist_atpresent [i].userId);
                              if (ui != null) {
                                    if (clientPlayerDics.ContainsKey (curseatlist_atpresent [i].seatIndex)) {
                                          clientPlayerDics [curseatlist_atpresent [i].seatIndex].SetSeatInfo (curseatlist_atpresent [i]);
                                          // The pot shown in front of a player is userPot minus
                                          // lastBetAmount. For example, userPot 700 with
                                          // lastBetAmount 500 shows 200.
                                          clientPlayerDics [curseatlist_atpresent [i].seatIndex].UpdateGold_Pot (curseatlist_atpresent [i].chip, curseatlist_atpresent [i].userPot - curseatlist_atpresent [i].lastBetAmount);
                                    }
                              }
                        }
                  }

                  string curgamestatus_atpresent = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status;

                  // no change to boss seat idx
                  InitGame (null);


                  // With exactly two seats, one of them the owner's, the rebuild stops here, so no
                  // stand-by display, dealer mark, pots or dealt bones are restored.
                  if (curseatlist_atpresent.Count == 2) {
                        foreach (sUserSeat userseat in curseatlist_atpresent) {
                              if (userseat.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
      
                                    return;
                              }
                        }
                  }

                  
                  // show out all player
                  foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                        if (kv.Value != null) {
                              // The boss seat must be occupied in playersInRoom, because its
                              // user_id is read for every view.
                              kv.Value.SC_StandBy (playersInRoom [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].user_id);
                        }
                  }

                  ChangeTotalpotRoot (inplayTotalpot_root);

                  if (curgamestatus_atpresent == "STAND_BY") {
                        return;
                  }


                  // dealer mark 
                  MoveDealerMark (clientPlayerDics [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos ());
                  // The dealer mark reads the boss seat's view, so that seat must be mapped. A
                  // nonzero total pot is restored directly; a zero total means only blinds are
                  // out, so they are gathered with animation instead.
                  RefreshDealOrder ();
                  if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots > 0L) {
                        totalPotMgr.Reset ();
                        if (curbettingpot != null) {
                              totalPotMgr.SetTotalPot (curbettingpot);
                        }
                  } else {
                        // blind
                        StartCoroutine (GatherBlindChips ());
                  }

                  if (curgamestatus_atpresent == "BLIND") {
                        return;
                  }

                  // No animation here: alive players are set straight to holding three bones.
                  foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                        if (kv.Value != null && kv.Value.IsAlive ()) {
                              kv.Value.HaveTakenThreeBones ();
                        }
                  }

                  if (curgamestatus_atpresent == "DEAL_HANDS") {
                        return;
                  }

                  int activeseatnum = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;
                  if (clientPlayerDics.ContainsKey (activeseatnum)) {
                        // The seat whose turn it is goes back into its betting state if it is
                        // mapped; an unmapped seat is skipped silently.
                        clientPlayerDics [activeseatnum].SC_PlayerBettingStart (curraisegold);
                  }

                  if (curgamestatus_atpresent == "FIRST_BET") {
                        return;

                  }

                  // change all player
                  // redistribution        game_status to DEAL_LAST
                  foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                        if (kv.Value != null && kv.Value.IsAlive ()) {
                              kv.Value.HaveTakenLastBone ();
                        }
                  }

                  if (curgamestatus_atpresent == "DEAL_LAST") {
                        return;
                  }

                  activeseatnum = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;
                  if (clientPlayerDics.ContainsKey (activeseatnum)) {
                        clientPlayerDics [activeseatnum].SC_PlayerBettingStart (curraisegold);
                  }

                  if (curgamestatus_atpresent == "LAST_BET") {
                        return;
                  }

                  if (curgamestatus_atpresent == "CONFIRM_HAND") {

                        return;
                  }

                  // Reached for OPEN_HANDS and for any status not checked above.
                  ChangeTotalpotRoot (resultTotalpot_root);

                  if (curgamestatus_atpresent == "OPEN_HANDS") {
                        return;
                  }
            }
      }
      #endregion

      /// <summary>
      /// Starts one seat after boss_seat, wraps at the room maximum, and stops after adding
      /// boss_seat, so the boss is dealt last. Example: five seats with boss 2 give 3, 4, 0, 1, 2,
      /// keeping only seats present in clientPlayerDics. The loop ends only when the index returns
      /// to boss_seat, so boss_seat is expected in 0 to max − 1.
      /// </summary>
      public void RefreshDealOrder ()
      {
            dealOrder.Clear ();
            int dealorderIdx = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat;

            while (true) {
                  dealorderIdx++;
                  if (dealorderIdx == GetMaxPlayer ()) {
                        dealorderIdx = 0;
                  }
                  if (clientPlayerDics.ContainsKey (dealorderIdx)) {
                        dealOrder.Add (clientPlayerDics [dealorderIdx]);
                  }
                  if (dealorderIdx == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat) {
                        break;
                  }
            }
      }

      /// <summary>
      /// Applies one batch of changed room variables in a fixed order: seat map, per-seat keys,
      /// pots, then game status. A status change in the same batch therefore sees the updated seats
      /// and pots. Only keys named in changedKeys are acted on; the values are read from
      /// curGameRoomInfo.
      /// </summary>
      public override void OnServerCmd_RoomVarUpdate (List<string> changedKeys)
      {
            if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null) {
                  List<sBettingPot> curbettingpot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.betting_pots;
                  int curturnseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_turn_seat;

                  if (bInit == false) {
                        InitGame (null);
                  }

                  // seat_map maps seat index to user id. A map holding only the owner triggers the
                  // alone notice before the seats are rebuilt.
                  if (changedKeys.Contains ("seat_map")) {
                        Dictionary<int, int> curseatmap = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.seat_map;
                        if (curseatmap.Count == 1 && curseatmap.ContainsValue (BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)) {
                              ownerPlayer.NotifyPlayerAlone ();
                        }
                        playersInRoom.Clear ();
                        for (int i = 0; i < GetMaxPlayer (); ++i) {
                              playersInRoom.Add (null);
                        }

                        UserInfo ui = null;
                        int curmyseatnum = -1;
                        foreach (KeyValuePair<int, int> kv in curseatmap) {
                              ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (kv.Value);
                              playersInRoom [kv.Key] = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (kv.Value);
                              if (ui != null) {
                                    if (kv.Value == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
                                          curmyseatnum = kv.Key;
                                    }
                              }
                        }


                        List<sUserSeat> curseatlist_atpresent = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats ();
                        ArrangeSeats (curseatlist_atpresent, curmyseatnum);
                        for (int i = 0; i < curseatlist_atpresent.Count; ++i) {
                              ui = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserInfo (curseatlist_atpresent [i].userId);
                              if (ui != null) {
                                    if (clientPlayerDics.ContainsKey (curseatlist_atpresent [i].seatIndex)) {
                                          clientPlayerDics [curseatlist_atpresent [i].seatIndex].SetSeatInfo (curseatlist_atpresent [i]);
                                          clientPlayerDics [curseatlist_atpresent [i].seatIndex].UpdateGold_Pot (curseatlist_atpresent [i].chip, curseatlist_atpresent [i].userPot - curseatlist_atpresent [i].lastBetAmount);



                                          // Fot reconnect or Join Time
                                          if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "CONFIRM_HAND") {
                                                // Only alive, confirmed seats that are not yet
                                                // showing their arrangement get
                                                // SC_ConfirmHandsOrder, so repeated updates do not
                                                // replay it.
                                                if (curseatlist_atpresent [i].doneConfirm) {
                                                      if (clientPlayerDics [curseatlist_atpresent [i].seatIndex].IsAlive ()) {
                                                            if (!clientPlayerDics [curseatlist_atpresent [i].seatIndex].HaveConfirmArrange ()) {
                                                                  clientPlayerDics [curseatlist_atpresent [i].seatIndex].SC_ConfirmHandsOrder ();
                                                            }
                                                      }
                                                }
                                          }

                                    }
                              }
                        }
                  }

                  for (int i = 0; i < changedKeys.Count; ++i) {
                        if (changedKeys [i].StartsWith ("SEAT_")) {
                              // Keys look like SEAT_3: the text after the five-character prefix is
                              // parsed as the seat index for the view lookup and passed as text to
                              // GetUserSeat. A non-numeric suffix makes int.Parse throw.
                              int seatidx = int.Parse (changedKeys [i].Substring (5));

                              sUserSeat seatinfo = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeat (changedKeys [i].Substring (5));

                              // for no awake and enter again
                              if (bReserveSitup == true && seatidx == ownerPlayer.curMyseatnum) {
                                    bool bstillown = false;
                                    if (seatinfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
                                          bstillown = true;
                                    }
                                    bReserveSitup = bstillown;
                              }

                              // A pending sit-down ends when a seat update shows the owner seated
                              // and no sit-up is pending.
                              if (bReserveSitdown && bReserveSitup == false && seatinfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id) {
                                    bReserveSitdown = false;
                              }

                              // The seat must already be mapped by ArrangeSeats, because the
                              // dictionary indexer throws KeyNotFoundException for a missing key.
                              clientPlayerDics [seatidx].SetSeatInfo (seatinfo);
                              clientPlayerDics [seatidx].UpdateGold_Pot (seatinfo.chip, seatinfo.userPot - seatinfo.lastBetAmount);

                              // Fot reconnect or Join Time
                              if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "CONFIRM_HAND" && seatinfo.doneConfirm) {  // for add late
                                    if (clientPlayerDics [seatidx].IsAlive () && !clientPlayerDics [seatidx].HaveConfirmArrange ()) {
                                          clientPlayerDics [seatidx].SC_ConfirmHandsOrder ();
                                    }
                              }
                        }
                  }

                  if (changedKeys.Contains ("betting_pots")) {
                        // _totalPot holds only the collected total; OnRaise adds the uncollected
                        // bets in front of players to it.
                        _totalPot = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.total_betting_pots;

                        if (curbettingpot != null) {
                              totalPotMgr.SetTotalPot (curbettingpot);
                        }

                  }

                  // Every view is told the new status first, and the stage-specific work runs
                  // after that.
                  if (changedKeys.Contains ("game_status")) {
                        List<sUserSeat> curseatlist_atpresent = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats ();


                        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                              kv.Value.ChangeRoomstate (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status);
                        }
                        switch (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status) {
                        case "STAND_BY":
                              InitGame (null);

                              // userId is preset to 0 so that a boss seat missing from the seat
                              // list is detected and logged; the views then receive 0 in
                              // SC_StandBy.
                              sUserSeat bossseatinfo = new sUserSeat ();
                              bossseatinfo.userId = 0;
                              foreach (sUserSeat userseat in curseatlist_atpresent) {
                                    if (userseat.seatIndex == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat) {
                                          bossseatinfo = userseat;
                                          break;
                                    }
                              }
                              if (bossseatinfo.userId == 0) {
                                    BQUtil.DebugLog (string.Format ("== Invalid Boss Seat Idx : {0}", BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat));
                              }
                              foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                                    if (kv.Value != null) {
                                          kv.Value.SC_StandBy (bossseatinfo.userId );
                                    }
                              }
                              break;
                        case "BLIND":
                              // The boss seat's view must be mapped. The dealer mark moves there,
                              // the deal order is rebuilt for this round, and every alive player
                              // posts the roomBlindGold read in InitGame. BlindSoundCrtn delays
                              // the sound by the same 0.8 s.
                              MoveDealerMark (clientPlayerDics [BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat].GetDealerMarkPos ());
                              RefreshDealOrder ();
                              foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                                    if (kv.Value != null && kv.Value.IsAlive ()) {
                                          kv.Value.Blind (roomBlindGold);
                                    }
                              }
                              StartCoroutine (BlindSoundCrtn ());
                              BQUtil.DebugLog ("<< Client GS_Blind >>");
                              break;
                        case "DEAL_HANDS":
                              // Seated players get their deal with real cards from
                              // OnServerCmd_MyHand; spectators get only this face-down deal.
                              if (BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator == true) { // Spectator
                                    StartCoroutine (FirstDealThreeCardCrtn ());
                              }
                              break;
                        case "FIRST_BET":

                              break;
                        case "DEAL_LAST":

                              // When the owner holds a live hand, OnServerCmd_LastHand runs the
                              // deal with the owner's card. Otherwise this face-down deal is the
                              // only one, and its null argument is never read.
                              if (ownerPlayer.IsAlive () == false) {
                                    StartCoroutine (DealLastBone (null));
                              }
                              break;
                        case "LAST_BET":

                              break;

                        case "END_BETTING":
                              // END_BETTING is not one of the names in gamestatusList. It closes
                              // the betting turn and gathers all pending bets into the pot.
                              RaiseTurnOver ();
                              StartCoroutine (GatherChips ());

                              break;
                        case "CONFIRM_HAND":
                              foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                                    if (kv.Value != null && kv.Value.IsAlive ()) {
                                          kv.Value.BeginArrangeBones ();
                                    }
                              }

                              // Every betting button is disabled for the arrangement stage,
                              // whatever state the last turn left it in.
                              foreach (KeyValuePair<string, BQBettingBtn> kv in bettingBtnDic) {
                                    if (kv.Value != null) {
                                          kv.Value.SetEnable (false);
                                    }
                              }

                              break;

                        case "OPEN_HANDS":
                              ChangeTotalpotRoot (resultTotalpot_root);
                              break;

                        case "MATCH_COUNTDOWN":
                              break;

                        case "REFILL_COUNTDOWN":
                              break;

                        default:
                              break;
                        }
                  }

            }
      }


      /// <summary>
      /// Reparents the total pot display and resets its local position and scale, so it sits at the
      /// new root's origin at unit scale whatever the old parent's transform was.
      /// </summary>
      public void ChangeTotalpotRoot(RectTransform root)
      {
            totalpot_rt.SetParent (root);
            totalpot_rt.localPosition = Vector3.zero;
            totalpot_rt.localScale = Vector3.one;
      }
      public override void OnServerCmd_MyHand (List<int[]> handList)
      {
            // Spectators never get this deal; its handle is kept in firstDealCrtn.
            base.OnServerCmd_MyHand (handList);

            // make dealing animation
            if (!BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator) { // Spectator
                  firstDealCrtn = StartCoroutine (FirstDealThreeCardCrtn (handList));
            }
      }

      public override void OnServerCmd_NoticeBettingTurn (List<string> optionList, int nBettingSeat, long nRaiseMax)
      {
            // For the owner's own turn, this rebuilds the betting buttons from optionList and sets
            // bOwnerBetting. For any turn, the betting seat's view and the turn highlight are
            // updated. playersInRoom[nBettingSeat] must be non-null, because IsSameUser is called
            // on it.
            base.OnServerCmd_NoticeBettingTurn (optionList, nBettingSeat, nRaiseMax);

            if (BQSingleton<BQDataManager>.Instance.myUserInfo != null && playersInRoom [nBettingSeat].IsSameUser (BQSingleton<BQDataManager>.Instance.myUserInfo)) {
                  foreach (KeyValuePair<string, BQBettingBtn> kv in bettingBtnDic) {
                        kv.Value.SetEnable (false);
                  }
                  // Returning here, when the seat is unmapped or the owner has no buy-in chips
                  // left, also skips the highlight and the seat's betting start below and leaves
                  // bOwnerBetting false.
                  if (!clientPlayerDics.ContainsKey (nBettingSeat)) {
                        return;
                  }
                  if (clientPlayerDics [nBettingSeat].GetRemainBuyinChip () <= 0L) {
                        return;

                  }
                  // The amount needed to call is the table's current bet minus what the owner has
                  // already put in. Example: a current bet of 500 with 200 already in gives 300.
                  _curRaiseGold = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.current_bet_amount - ownerPlayer.seatInfo.userPot;

                  // The call button itself stays disabled here; calling goes through the check
                  // button, which is relabelled Call below.
                  bettingBtnDic ["FOLD"].SetEnable (true);
                  bettingBtnDic ["CALL"].SetEnable (false);
                  bettingBtnDic ["CALL"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.CallAny"));

                  // Only when the remaining chips exceed the call amount is each server option
                  // offered separately. Example: with 300 to call, 1000 left shows each option,
                  // while 300 or less left shows only fold and All-in.
                  if (clientPlayerDics [nBettingSeat].GetRemainBuyinChip () > _curRaiseGold) {
                        foreach (string s in optionList) {
                              if (bettingBtnDic.ContainsKey (s)) {
                                    if (s == "BET") {
                                          bettingBtnDic [s].SetEnable (true);
                                          bettingBtnDic ["BET"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Bet"));
                                    } else if (s == "RAISE") {
                                          bettingBtnDic [s].SetEnable (true);
                                          bettingBtnDic ["RAISE"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Raise"));
                                    } else if (s == "CALL" || s == "CHECK") {
                                          // CALL and CHECK both enable the check button, and its
                                          // label, read later by OnCheckOrCall, decides which
                                          // command a press sends. With a call amount of 0, the
                                          // amount text is left as it was.
                                          bettingBtnDic ["CHECK"].SetEnable (true);
                                          if (s == "CALL") {
                                                bettingBtnDic ["CHECK"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Call"));
                                                if (_curRaiseGold > 0L) {
                                                      bettingBtnDic ["CHECK"].SetGoldStr (BQUtil.ConvertGoldstring (_curRaiseGold, true));
                                                }

                                          } else {
                                                bettingBtnDic ["CHECK"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Check"));
                                                bettingBtnDic ["CHECK"].SetGoldStr (string.Empty);
                                          }

                                    } else if (s == "ALLIN") {
                                          // ALLIN relabels the raise button. Since the label is no
                                          // longer Bet, SendPlayerBettingEnd forwards that press
                                          // with its incoming type.
                                          bettingBtnDic ["RAISE"].SetEnable (true);
                                          bettingBtnDic ["RAISE"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Allin"));
                                    }
                              }
                        }
                  } else {    // if remain is smaller than raise or call raise
                        bettingBtnDic ["RAISE"].SetEnable (true);
                        bettingBtnDic ["RAISE"].SetText (SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Allin"));
                  }
                  bOwnerBetting = true;
                  BQSingleton<BQSoundManager>.Instance.PlaySfx ("alarm_my_turn", false);
            }

            // Runs for every turn, including other players', with whatever _curRaiseGold holds;
            // for the owner's turn it was just recomputed above.
            clientPlayerDics [nBettingSeat].SetMaxRaiseAmount (nRaiseMax);
            clientPlayerDics [nBettingSeat].SC_PlayerBettingStart (_curRaiseGold);
            if (hightlightCrtn != null) {
                  StopCoroutine (hightlightCrtn);
            }
            // The running highlight move is stopped first so two coroutines never move highLight
            // at once.
            hightlightCrtn = StartCoroutine (HighlightCrtn (clientPlayerDics [nBettingSeat].GetHighlightPos ()));
            // While alive, the owner's view also learns whose turn it is when another player bets.
            if (clientPlayerDics [nBettingSeat] != ownerPlayer && ownerPlayer.IsAlive ()) {
                  ownerPlayer.OtherPlayerBettingStart (playersInRoom [nBettingSeat].user_id, _curRaiseGold);
            }
      }

      public override void OnServerCmd_NoticeBettingAction (int nBetterId, int nSeatNum, string strBetType, long nRaiseAmount, bool bAllIn)
      {
            // An all-in overrides the bet type. BET and RAISE both go through SC_PlayerRaise, with
            // BET flagged, and CALL uses the call amount from the latest turn notice. An unknown
            // type shows no action and plays no sound, because both sound names stay empty.
            base.OnServerCmd_NoticeBettingAction (nBetterId, nSeatNum, strBetType, nRaiseAmount, bAllIn);

            string actionsound = string.Empty;
            string actionVoiceSound = string.Empty;

            if (bAllIn) {
                  clientPlayerDics [nSeatNum].SC_PlayerAllIn ();
                  actionsound = "action_allin";
                  actionVoiceSound = "allin";
            } else {
                  switch (strBetType) {
                  case "BET":
                        clientPlayerDics [nSeatNum].SC_PlayerRaise (nRaiseAmount, true);
                        actionsound = "action_bet";
                        actionVoiceSound = "bet";
                        break;

                  case "RAISE":
                        clientPlayerDics [nSeatNum].SC_PlayerRaise (nRaiseAmount);
                        actionsound = "action_raise";
                        actionVoiceSound = "raise";
                        break;

                  case "CALL":
                        clientPlayerDics [nSeatNum].SC_PlayerCall (_curRaiseGold);
                        actionsound = "action_call";
                        actionVoiceSound = "call";
                        break;

                  case "CHECK":
                        clientPlayerDics [nSeatNum].SC_PlayerCheck ();
                        actionsound = "action_check";
                        actionVoiceSound = "check";
                        break;

                  case "FOLD":
                        clientPlayerDics [nSeatNum].SC_PlayerDie ();
                        actionsound = "action_fold";
                        actionVoiceSound = "fold";
                        break;
                  }
            }
            if (actionsound != string.Empty) {
                  BQSingleton<BQSoundManager>.Instance.PlaySfx (actionsound, false);
            }

            if (actionVoiceSound != string.Empty) {
                  BQSingleton<BQSoundManager>.Instance.PlayGameVoice (actionVoiceSound);
            }
            // While alive, the owner's view is told of every action, including the owner's own.
            if (ownerPlayer.IsAlive ()) {
                  ownerPlayer.OtherPlayerBettingEnd (nBetterId, 0, strBetType, nRaiseAmount);
            }
      }

      public override void OnServerCmd_LastHand (int[] lastCard)
      {
            base.OnServerCmd_LastHand (lastCard);

            // make dealing animation
            StartCoroutine (DealLastBone (lastCard));
      }

      public override void OnServerCmd_OpenHands (Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult, int[] winners, int[] fronthandwinners, int[] backhandwinners)
      {
            // The owner is notified at once; the per-player reveal then plays out over time in
            // IntervalOpenHands.
            base.OnServerCmd_OpenHands (openHands, listPotResult, winners, fronthandwinners, backhandwinners);
            if (ownerPlayer != null) {
                  ownerPlayer.NotifyOpenHands ();
            }

            StartCoroutine (IntervalOpenHands (openHands, listPotResult, winners, fronthandwinners, backhandwinners));
      }

      public IEnumerator IntervalOpenHands (Dictionary<int, sUserHand> openHands, List<sPotResult> listPotResult, int[] winners, int[] fronthandwinners, int[] backhandwinners)
      {

            // Reveals hands one player at a time, starting at the boss seat and going upward, so
            // the boss opens first, unlike dealing where the boss is last. Example: five seats
            // with boss 2 give 2, 3, 4, 0, 1. Each revealed hand waits 1.2 s. After that, the best
            // special score picks the win sound, winners are flagged, and the pot result animation
            // starts.
            int winnerscore = 0;
            List<BQNetPlayer_Classic> openHandsplayerlist = new List<BQNetPlayer_Classic> ();
            int startseat = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat;

            for (int i = 0; i < BQSingleton<BQDataManager>.Instance.curGameRoomInfo.max_player; ++i) {
                  if (clientPlayerDics.ContainsKey (startseat) && clientPlayerDics [startseat].IsAlive ()) {
                        openHandsplayerlist.Add (clientPlayerDics [startseat]);
                        clientPlayerDics [startseat].LockUpdateGold (true);
                  }
                  startseat++;
                  if (startseat >= BQSingleton<BQDataManager>.Instance.curGameRoomInfo.max_player) {
                        startseat = 0;
                  }
                  // The loop runs at most max_player times and also stops when it comes back to
                  // boss_seat.
                  if (startseat == BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat)
                        break;
            }
            int curseatidx = 0;
            foreach (BQNetPlayer_Classic p in openHandsplayerlist) {
                  sUserHand curhand;
                  if (openHands.ContainsKey (p.seatInfo.seatIndex)) {
                        curseatidx = p.seatInfo.seatIndex;
                        curhand = openHands [curseatidx];
                        p.Reset ();
                        p.SC_OpenCards (curhand.cards, curhand.handScore);
                  } else {
                        BQUtil.DebugLog ("!! Invalid User Seat idx = " + p.seatInfo.seatIndex);
                        // A listed player with no entry in openHands is logged and skipped without
                        // the 1.2 s pause.
                        continue;
                  }
                  int curplayescore = 0;
                  // Scores above 100 are used as they are, a first pair of 9 and 9 counts as 99,
                  // and anything else counts as 0. Example: handScore {9, 9} gives 99 and the
                  // double voice, and {300} gives 300. A score above 100 other than 200, 300, 400
                  // or 500 plays no voice, and if it is the highest, it plays no win sound either.
                  if (curhand.handScore [0] > 100) {
                        curplayescore = curhand.handScore [0];
                  } else if (curhand.handScore [0] == 9 && curhand.handScore [1] == 9) {
                        curplayescore = 99;
                  }

                  switch (curplayescore) {
                  case 99:
                        // two tens
                        BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice ("double");
                        break;

                  case 200:
                        // BIG CARD
                        BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice ("bigcards");
                        break;

                  case 300:
                        // SMALL CARD
                        BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice ("smallcards");
                        break;

                  case 400:
                        // TWINS CARD
                        BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice ("twins");
                        break;

                  case 500:
                        // SIXDEVILS CARD
                        BQSingleton<BQSoundManager>.Instance.PlayCardrankVoice ("sixdevils");
                        break;
                  }

                  if (winnerscore < curplayescore) {
                        winnerscore = curplayescore;
                  }
                  yield return new WaitForSeconds (1.2f);
            }

            yield return new WaitForSeconds (0.5f);
            // With no special hand among the revealed players, the plain win sound plays;
            // otherwise the highest score chooses the sound, with 200, 300 and 400 sharing one.
            if (winnerscore == 0) {      // not qiu
                  BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_1");
            } else {
                  switch (winnerscore) {
                  case 99:
                        BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_2");
                        break;

                  case 200:
                        //bigcards
                        BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_3");
                        break;
                  case 300:
                        //smallcards
                        BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_3");
                        break;
                  case 400:
                        BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_3");
                        break;
                  case 500:
                        BQSingleton<BQSoundManager>.Instance.PlaySfx ("win_4");
                        break;
                  }
            }
            // animation effect on player


            BQSingleton<BQDataManager>.Instance.LastWinnerList.Clear ();

            int wintype = (int)BQConstants.WinType.NOWIN;

            bool bfront = false;
            bool bback = false;
            foreach (int idx in winners) {
                  bfront = false;
                  bback = false;
                  wintype = (int)BQConstants.WinType.NOWIN;
                  if (clientPlayerDics.ContainsKey (idx) && clientPlayerDics [idx].IsAlive ()) {
                        foreach (int front in fronthandwinners) {
                              if (front == idx) {
                                    bfront = true;
                                    break;
                              }
                        }
                        foreach (int back in backhandwinners) {
                              if (back == idx) {
                                    bback = true;
                                    break;
                              }
                        }

                        // The win type comes from the two half results: a seat in both the front
                        // and back winner lists gets WIN, one only in front gets FIRSTWIN, one
                        // only in back gets SECONDWIN, and a winner in neither stays NOWIN.
                        if (bfront && bback) {
                              wintype = (int)BQConstants.WinType.WIN;
                        } else if (bfront) {
                              wintype = (int)BQConstants.WinType.FIRSTWIN;
                        } else if (bback) {
                              wintype = (int)BQConstants.WinType.SECONDWIN;
                        }

                        clientPlayerDics [idx].NotifyWin (wintype);
                  }

                  // Added outside the alive check, so LastWinnerList ends up with every seat in
                  // winners, in the order given.
                  BQSingleton<BQDataManager>.Instance.LastWinnerList.Add (idx);
            }

            // The pot result animation runs on totalPotMgr and starts as soon as the win flags are
            // set, without being waited on.
            totalPotMgr.StartCoroutine (totalPotMgr.SetResultPot (listPotResult));
      }
      #endregion

      #region [ Betting Right After Command ]

      public void OnRaise ()
      {
            // Gives the owner's raise handler the full pot, including uncollected bets: _totalPot
            // plus userPot − lastBetAmount for each playing seat. Example: _totalPot 1000 and two
            // playing seats at 300 − 0 and 200 − 100 give 1000 + 300 + 100 = 1400.
            if (bOwnerBetting) {
                  // call total pot
                  List<sUserSeat> curseatlist_atpresent = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats ();
                  long curtotalpot = _totalPot;

                  foreach (sUserSeat userseat in curseatlist_atpresent) {
                        if (userseat.isPlaying) {
                              curtotalpot += (userseat.userPot - userseat.lastBetAmount);
                        }
                  }

                  ownerPlayer.CS_Raise (curtotalpot);
            }
      }

      public void OnCall ()
      {
            if (bOwnerBetting) {
                  ownerPlayer.CS_Call ();
            }
      }

      public void OnCheckOrCall ()
      {
            if (bOwnerBetting) {
                  // The check button serves both actions. Its label is compared with the same
                  // localized Check text the turn notice writes, and any other label, including
                  // Call, sends CS_Call.
                  string checkOrCall = bettingBtnDic ["CHECK"].GetText ();
                  if (checkOrCall == SmartLocalization.LanguageManager.Instance.GetTextValue ("Game.Check")) {
                        ownerPlayer.CS_Check ();
                  } else {    // call
                        ownerPlayer.CS_Call ();
                  }
            }
      }

      public void OnDie ()
      {
            if (bOwnerBetting) {
                  ownerPlayer.CS_Die ();
            }
      }
      #endregion

      #region [ Dealer Mark ]
      // Move Mark, if bfix is true , the mark is only shown without animation
      public void MoveDealerMark (Vector3 to, bool bfix = false)
      {
            dealerMark.gameObject.SetActive (true);

            if (bfix) {
            } else {
                  StartCoroutine (MoveDealerMarkCrtn (to, 0.7f));
            }
      }

      public IEnumerator MoveDealerMarkCrtn (Vector3 to, float dur)
      {
            // Eases the mark toward the target for dur seconds, covering deltaTime × 8 of the
            // remaining gap each frame, then snaps to the target. At 60 fps that is about 13% per
            // frame, and after 0.7 s roughly 0.25% of the gap is left, so the final snap is small.
            float elapse = 0f;
            float speed = 8f;
            while (elapse < dur) {
                  dealerMark.position = Vector3.Lerp (dealerMark.position, to, Time.deltaTime * speed);
                  elapse += Time.deltaTime;
                  yield return null;
            }

            dealerMark.position = to;
      }
      #endregion

      public override BQGamePlayer GetPlayerSeat (int seatidx)
      {
            // Returns null for an unmapped seat, whereas most handlers here index clientPlayerDics
            // directly.
            if (clientPlayerDics.ContainsKey (seatidx)) {
                  return clientPlayerDics [seatidx];
            } else {
                  return null;
            }
      }

      public override void ShowChatBalloon (int userid, string strMsg)
      {
            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) {
                  // Only the first view that matches the user shows the balloon.
                  if (kv.Value != null && kv.Value.SameUser (userid)) {
                        kv.Value.ShowChatBalloon (strMsg);
                        break;
                  }
            }
      }

      public IEnumerator HighlightCrtn (Vector3 to)
      {
            // Stops the return-home move so the two cannot pull against each other. It then eases
            // highLight toward the world target at deltaTime × 5 per frame, zeroing local z each
            // frame, until it is within 0.1 units (squared distance 0.01), and snaps.
            if (restorehightlightCrtn != null) {
                  StopCoroutine (restorehightlightCrtn);
            }

            Vector3 local = highLight.localPosition;

            while ((to - highLight.position).sqrMagnitude > 0.01f) {
                  Vector3 newpos = Vector3.Lerp (highLight.position, to, Time.deltaTime * 5);
                  highLight.position = newpos;
                  local = highLight.localPosition;
                  local.z = 0f;
                  highLight.localPosition = local;

                  yield return null;
            }
            highLight.position = to;
      }

      public IEnumerator RestoreHighlightPosCrtn ()
      {
            // Counterpart of HighlightCrtn in local space: it stops any move toward a seat and
            // eases back to the local position saved in Awake at deltaTime × 5 per frame until
            // within 0.1 units, then snaps.
            if (hightlightCrtn != null) {
                  StopCoroutine (hightlightCrtn);
            }

            Vector3 newpos = highLight.localPosition;
            newpos.z = 0f;

            while ((orgHightlightlocalpos - newpos).sqrMagnitude > 0.01f) {
                  newpos = Vector3.Lerp (highLight.localPosition, orgHightlightlocalpos, Time.deltaTime * 5);
                  highLight.localPosition = newpos;
                  yield return null;
            }


            highLight.localPosition = orgHightlightlocalpos;
      }


      public IEnumerator BlindSoundCrtn ()
      {
            // called time is waittime same value
            yield return new WaitForSeconds (0.8f);
            // Plays the bet sound once for the whole blind stage, not once per player.
            BQSingleton<BQSoundManager>.Instance.PlaySfx ("action_bet");
      }

      /// <summary>
      /// This base overload, taking BQGamePlayer, does nothing; the BQNetPlayer_Classic overload
      /// below sends the request.
      /// </summary>
      public virtual void SendToServer_SitDown (BQGamePlayer netpc)
      {
      }
      public override void SendToServer_SitDown (BQNetPlayer_Classic netpc)
      {
            // A sit-down is marked pending even when netpc is null and no request is sent. A SEAT_
            // update showing the owner seated clears the mark.
            if (netpc != null) {
                  UIBaseScene.active.SendToServer_SitDown (netpc.curMyseatnum);
            }
            bReserveSitdown = true;
      }

      public override void OnServerCmd_SitDown (int userid)
      {
            base.OnServerCmd_SitDown (userid);
            // Every view in entryOtherplayer and the owner's view are told, whether or not they
            // are mapped to a seat.
            foreach (BQNetPlayer_Classic seatplayer in entryOtherplayer) {
                  seatplayer.NotifyPlayerSit (userid, true);
            }
            ownerPlayer.NotifyPlayerSit (userid, true);
      }

      public override void OnServerCmd_SitUp (int userid)
      {
            base.OnServerCmd_SitUp (userid);
            foreach (BQNetPlayer_Classic seatplayer in entryOtherplayer) {
                  seatplayer.NotifyPlayerSit (userid, false);
            }
            ownerPlayer.NotifyPlayerSit (userid, false);
      }

      public void NotifyOwnerSit (bool bdown)
      {
            foreach (BQNetPlayer_Classic seatplayer in entryOtherplayer) {
                  seatplayer.NotifyOwnerSit (bdown);
            }
            ownerPlayer.NotifyOwnerSit (bdown);
      }
      public override void OnServerCmd_UseTableItem (Xl_table_Item.Data data, int nSenderSeat, int nTargetSeat)
      {
            // Seat 99 is the dealer here, as sender or target, and a negative target means
            // everyone. From the dealer, every alive view receives the effect; from a player,
            // every alive view except the sender's. Any seat index other than 99 must be mapped in
            // clientPlayerDics.
            if (nTargetSeat < 0) { // toall
                  if (nSenderSeat == 99) {
                        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) { // not include dealer
                              if (kv.Value.IsAlive ()) {
                                    decomgr.SendDeco (data, dealerplayer.rectTrans, kv.Value.rectTrans);

                              }
                        }
                  } else {
                        BQNetPlayer_Classic senderPlayer = clientPlayerDics [nSenderSeat];
                        foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) { // not include dealer
                              if (kv.Value == senderPlayer)
                                    continue;
                              if (kv.Value.IsAlive ()) {
                                    decomgr.SendDeco (data, senderPlayer.rectTrans, kv.Value.rectTrans);
                              }
                        }
                  }
            } else if (nTargetSeat == 99) {
                  // A target of 99 also makes the dealer speak, using the item's effect type.
                  decomgr.SendDeco (data, clientPlayerDics [nSenderSeat].rectTrans, dealerplayer.rectTrans);
                  dealerplayer.OnSpeech (data.item_effect_type);
            } else {
                  RectTransform sender = nSenderSeat == 99 ? dealerplayer.rectTrans : clientPlayerDics [nSenderSeat].rectTrans;
                  decomgr.SendDeco (data, sender, clientPlayerDics [nTargetSeat].rectTrans);
            }
      }


      public override void OnServerCmd_TipDealer (int nSeat)
      {
            base.OnServerCmd_TipDealer (nSeat);

            // The tipping seat must be mapped; its nickname is passed to the dealer's tip
            // reaction.
            BQNetPlayer_Classic tipper = clientPlayerDics [nSeat];


            decomgr.SendTip (BQSingleton<BQDataManager>.Instance.spriteSet.dealer_tip, tipper.rectTrans, dealerplayer.tipRect);
            dealerplayer.OnTip (tipper != null ? tipper.nick_txt.text : string.Empty);
      }


      public override void OnServerCmd_NoticeRefillBuyin (long refill_amount, long bank_chip)
      {
            // Shows the automatic buy-in refill effect, passing the bank balance first and the
            // refill amount second.
            autobuyinEffect.Active (true);
            autobuyinEffect.Play (bank_chip, refill_amount);
      }

      public override bool IsOwnerSpectator ()
      {
            return BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator;
      }

      protected void ArrangeSeats (List<sUserSeat> seats, int myseatnum)
      {
            // Maps game seats to views so that a seated owner always occupies display slot 0. Slot
            // i (1 to length − 1) shows the seat i steps after the owner's, wrapping at the room
            // maximum. Example: five seats with the owner at 3 put seat 4 in slot 1, seat 0 in
            // slot 2, seat 1 in slot 3 and seat 2 in slot 4. Each view is the entryOtherplayer
            // entry with its game seat's index, moved by SeatChange to the slot's layout.
            if (myseatnum >= 0) {
                  int seatarrange = myseatnum + 1;
                  if (seatarrange > GetMaxPlayer () - 1) {
                        seatarrange = 0;
                  }
                  for (int i = 1; i < entryOtherplayer.Length; ++i) {
                        if (!clientPlayerDics.ContainsKey (seatarrange)) {
                              clientPlayerDics.Add (seatarrange, entryOtherplayer [seatarrange]);
                              entryOtherplayer [seatarrange].curMyseatnum = seatarrange;
                        }
                        clientPlayerDics [seatarrange].gameObject.SetActive (true);
                        clientPlayerDics [seatarrange].SeatChange (entryplayerObjectposinfo [i]);

                        seatarrange++;
                        if (seatarrange >= GetMaxPlayer ()) {
                              seatarrange = 0;
                        }
                  }
                  // The owner's seat points at ownerPlayer. The view that would otherwise show
                  // that seat is parked at slot 0's layout and hidden, so two views never stand
                  // for one seat.
                  if (!clientPlayerDics.ContainsKey (myseatnum)) {
                        clientPlayerDics.Add (myseatnum, ownerPlayer);
                        entryOtherplayer [myseatnum].curMyseatnum = myseatnum;
                  } else {
                        clientPlayerDics [myseatnum] = ownerPlayer;
                  }

                  ownerPlayer.curMyseatnum = myseatnum;

                  ownerPlayer.gameObject.SetActive (true);

                  foreach (BQNetPlayer_Classic seatplayer in entryOtherplayer) {
                        if (seatplayer.curMyseatnum == myseatnum) {

                              seatplayer.SeatChange (entryplayerObjectposinfo [0]);
                              seatplayer.gameObject.SetActive (false);
                              break;
                        }
                  }

            } else {    // observer
                  // For an observer's first arrangement, seat i maps to entry i and keeps its
                  // scene position. Later observer arrangements hide ownerPlayer and hand its
                  // former seat back to the seat view parked for it.
                  if (clientPlayerDics.Count == 0) {
                        for (int i = 0; i < entryOtherplayer.Length; ++i) {

                              clientPlayerDics.Add (i, entryOtherplayer [i]);
                              entryOtherplayer [i].curMyseatnum = i;
                              entryOtherplayer [i].gameObject.SetActive (true);


                        }
                  } else {
                        ownerPlayer.gameObject.SetActive (false);

                        foreach (BQNetPlayer_Classic seatplayer in entryOtherplayer) {
                              if (seatplayer.curMyseatnum == ownerPlayer.curMyseatnum) {
                                    if (seatplayer.gameObject.activeInHierarchy == false) {
                                          seatplayer.gameObject.SetActive (true);
                                    }
                                    clientPlayerDics [seatplayer.curMyseatnum] = seatplayer;
                                    break;
                              }
                        }
                  }
            }

            // after arrange finish, set players
            for (int i = 0; i < playersInRoom.Count; ++i) {
                  // Runs for both layouts and gives each seat's view its UserInfo, which is null
                  // for an empty seat. An unmapped seat logs and returns, which also skips the
                  // owner-sit notice below.
                  if (!clientPlayerDics.ContainsKey (i)) {
                        BQUtil.DebugLog ("== Arrange Seat fail==");
                        return;
                  }
                  clientPlayerDics [i].SetInfo (playersInRoom [i]);
            }

            // Every view learns whether the owner is now seated or only watching.
            if (myseatnum < 0) {
                  NotifyOwnerSit (false);
            } else {
                  NotifyOwnerSit (true);
            }
      }


      public override int GetMaxPlayer ()
      {
            // Falls back to seven seats, the size of playerObjectposinfo, when the data manager
            // does not exist; otherwise it reads the room's max_player, which needs
            // curGameRoomInfo to be set.
            if (BQSingleton<BQDataManager>.Instance == null) {
                  return 7;
            }
            return BQSingleton<BQDataManager>.Instance.curGameRoomInfo.max_player;
      }

      public override string GetNextGameStatus (string laststr)
      {
            // Returns the stage after laststr, wrapping from OPEN_HANDS to STAND_BY. A name not in
            // the list, such as END_BETTING, gives an empty string. Example: BLIND gives
            // DEAL_HANDS.
            if (!gamestatusList.Contains (laststr)) {
                  return string.Empty;
            }
            int idx = gamestatusList.IndexOf (laststr) + 1;
            if (idx == gamestatusList.Count) {
                  idx = 0;
            }
            return gamestatusList [idx];
      }


      public override void OnServerCmd_InRoomLevelUp (int nUserId, int nLevel)
      {
            base.OnServerCmd_InRoomLevelUp (nUserId, nLevel);
            // Every view whose player info carries nUserId levels up, not only the first one
            // found.
            foreach (KeyValuePair<int, BQNetPlayer_Classic> kv in clientPlayerDics) { // not include dealer
                  if (kv.Value != null && kv.Value.netPlayerInfo != null && kv.Value.netPlayerInfo.user_id == nUserId) {
                        kv.Value.PlayerLevelup (nLevel);
                  }
            }
      }

      /// <summary>
      /// Parents for totalpot_rt: the in-play root during rounds (InitGame and the join replay),
      /// and the result root from OPEN_HANDS on.
      /// </summary>
      public RectTransform inplayTotalpot_root;
      public RectTransform resultTotalpot_root;

      public RectTransform totalpot_rt;

      #region AUTOBUYIN

      /// <summary>
      /// Hidden in Awake and InitGame, and shown only by a refill buy-in notice.
      /// </summary>
      public BQAutobuyinEffect autobuyinEffect;
      #endregion
}
