/*
 * Drives one seat in the classic tutorial table as a BQGamePlayer subclass. It shows either an
 * empty seat or a player's nickname, level, chips, portrait and up to four bone tiles, and it
 * responds to server-style SC_ calls for dealing, betting and showing hands. Dealing goes through
 * TakeBone, or through HaveTakenThreeBones and HaveTakenLastBone, and each keeps ownBones
 * index-aligned with the grahpicbones views. ArrangeToLeftTopOrder and RecursiveArrange reorder
 * ownBones, and RefreshOpenCard redraws tiles and pair totals from it. Each betting action records
 * lastBettingType and ends in PlayerBettingEnd. InitToPlay (run from Awake) and Reset clear
 * per-round state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BQTutoPlayer_Classic : BQGamePlayer
{
    public RectTransform emptyPlayer;
    public RectTransform closeCardGroup;
    public RectTransform openCardGroup;

    public Image firstPipCount;
    public Image secondPipCount;
    public Image timeLimitGauge;

	public Image dim_die ;

	/// <summary>
	/// Four tile views, where slot N shows ownBones[N]; slot 3 is the fourth, last-dealt bone.
	/// </summary>
	public BQBones[] grahpicbones = new BQBones[4] ;

	/// <summary>
	/// Per-slot anchors: closeArranges for face-down placement, openArranges for face-up placement,
	/// both indexed like grahpicbones.
	/// </summary>
	public RectTransform[] closeArranges = new RectTransform[4] ;
	public RectTransform[] openArranges = new RectTransform[4] ;

	/// <summary>
	/// Held bones in display order; hidden deals store null placeholders here, so entries can be
	/// null until SC_OpenCards or OpenHands rebuilds the list.
	/// </summary>
	public List<BQBoneDeck.Bone> ownBones = new List<BQBoneDeck.Bone>();
	/// <summary>
	/// Candidate orderings cached by RecursiveArrange and cycled through with curSelectBonecomb;
	/// Reset clears both so the next call rebuilds them.
	/// </summary>
	protected List<BQBoneDeck.Bone[]> enableBonecomb = new List<BQBoneDeck.Bone[]>() ;
	protected Dictionary<int, BQBoneDeck.Bone> serverBonesArray = new Dictionary<int, BQBoneDeck.Bone>() ;
	protected int curSelectBonecomb = 0 ;
	
	[HideInInspector]
	public TutoUserInfo tutPlayerInfo ;

	public BQHiddenBoneMask hiddenBoneMask ;
	public RectTransform inPlay ;
	public Image portraitImg ;
	protected Coroutine bettingCrtn ;
	public RectTransform dealerMarkPos ;

	public BQPotStacker potStacker ;
	protected long myRaiseGold = 0L;
	protected long roundRaiseGold = 0L;
	protected long curRaisePot = 0L;
	public BQMadeEffect specialEffect ;

	public long curraisepot { get { return this.curRaisePot; } }
	public long totalroundpot { get { return this.totalRoundPot; } }

	[HideInInspector]
	public sUserSeat seatInfo;
	[HideInInspector]
	public long userPot;

	public BQChatBalloon chatBalloon ;
	public Image profileLine ;
	public BQStatusBalloon statusballoon ;

	/// <summary>
	/// portraitRect is cached here so SpinPortrait can rotate the portrait each frame; InitToPlay
	/// then puts the seat into its blank state.
	/// </summary>
	public override void Awake()
	{
		base.Awake ();
		portraitRect = portraitImg.gameObject.GetComponent<RectTransform>();

		InitToPlay() ;
	}

	
	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// While a player is still assigned, this only folds them through SC_PlayerDie and returns,
	/// leaving the seat occupied; the empty-seat layout appears only once tutPlayerInfo is null.
	/// Setting bFold makes TakeBone ignore deals to an empty seat.
	/// </summary>
	public void EmptyPlayer()
	{
		if (tutPlayerInfo != null)
		{
			SC_PlayerDie();
			return;
		}

		ClearOwnBones();
		tutPlayerInfo = null;

		emptyPlayer.gameObject.SetActive(true);
		inPlay.gameObject.SetActive(false);
		
		openCardGroup.gameObject.SetActive(false);
		
		closeCardGroup.gameObject.SetActive(false);

		dim_die.gameObject.SetActive(false);
		
		portraitImg.sprite = BQDataManager.Instance.spriteSet.defaultPortrait ;
		
		nick_txt.text = string.Empty ;
		chip_txt.text = string.Empty ;

		firstPipCount.enabled = false ;
		secondPipCount.enabled = false ;
		
		statusballoon.Active(false) ;
		
		this.bFold = true ;
	}

	protected void ClearOwnBones()
	{
		ownBones.Clear();
	}

	/// <summary>
	/// A null player routes to EmptyPlayer. Otherwise the seat is shown in play with the face-down
	/// group, bFold is cleared so TakeBone accepts bones again, and the chip display is refreshed
	/// from player.chip.
	/// </summary>
	public override void SetInfo(TutoUserInfo player)
	{
		base.SetInfo(player);
		
		this.tutPlayerInfo = player;
		
		if (player != null)
		{
			this.ClearOwnBones();
			
			this.emptyPlayer.gameObject.SetActive(false);
			this.inPlay.gameObject.SetActive(true);
			
			this.openCardGroup.gameObject.SetActive(false);
			
			this.closeCardGroup.gameObject.SetActive(true);

			this.nick_txt.text = player.nick;
		
			lv_txt.text = "Lv." + player.lv;

			BQUtil.AdjustLimitText(nick_txt);
			
			this.bFold = false ;

			profileLine.sprite = BQDataManager.Instance.spriteSet.profileline[0];
			
			this.portraitImg.sprite = BQDataManager.Instance.spriteSet.defaultPortrait ;
		
			this.UpdatePlayerGold(tutPlayerInfo.chip);
		}
		else
		{
			this.EmptyPlayer();
		}
	}

	public override void SetSeatInfo(sUserSeat seatinfo)
	{
		base.SetSeatInfo(seatinfo);
		this.seatInfo = seatinfo;
	}

	/// <summary>
	/// Requires a seated player, because it reads tutPlayerInfo directly.
	/// </summary>
	public virtual long GetRemainBuyinChip()
	{
		return this.tutPlayerInfo.chip;
	}

	/// <summary>
	/// SC_OpenCards and OpenHands lock gold updates, so the lock is released here before the chip
	/// display is refreshed with the post-prize amount.
	/// </summary>
	public override void TakePrize(long prize)
	{
		base.TakePrize(prize);

		if (this.tutPlayerInfo != null)
		{
			bLockUpdateGold = false;
			this.UpdatePlayerGold(this.tutPlayerInfo.chip);
		}
	}

	/// <summary>
	/// Returns every tile view to this seat's own rect and hides it before Reset, so no tile stays
	/// under a previous round's anchor.
	/// </summary>
	public virtual void SC_StandBy(int dealerId)
	{
		foreach (BQBones bone in grahpicbones)
		{
			bone.AttachTo(this.rectTrans);
			bone.gameObject.SetActive(false);
		}

		Reset();

		this.dim_die.gameObject.SetActive(false);
		
		this.bLockUpdateGold = false ;
	}

	/// <summary>
	/// The blind adds to totalRoundPot and is deducted from the local chip count. For example, 1000
	/// chips with a 50 blind shows 950. A seated player is required.
	/// </summary>
	public override void Blind(long gold)
	{
		base.Blind(gold) ;
		this.totalRoundPot += gold ;
		this.potStacker.gameObject.SetActive(true) ;
		this.potStacker.SetPot(gold, false);

		this.tutPlayerInfo.chip -= gold ;
		this.UpdatePlayerGold(this.tutPlayerInfo.chip) ;
	}

	/// <summary>
	/// Folded seats and full hands (4 bones) ignore the deal. The target slot is ownBones.Count
	/// before the Add at the end, so the first bone goes to slot 0 and the fourth to slot 3. The
	/// bone is added even when it is null, which keeps that index aligned.
	/// </summary>
	public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
	{
		if (bFold)
			return ;

		if (ownBones.Count == 4)
		{
			return ;
		}

		grahpicbones[ownBones.Count].gameObject.SetActive(true) ;
		// Hidden or unknown bones are dealt face-down to the closed anchor.
		if (bHidden || bone == null)
		{
			grahpicbones[ownBones.Count].SetBone(-1, -1) ;
			grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, closeArranges[ownBones.Count], (ownBones.Count == 3), tutPlayerInfo.IsItMe, false)) ;
		}
		else
		{
			// Only the own seat sees real pips. Its fourth bone is dealt with -1 pips, the same
			// values used for blank tiles elsewhere in this class. Other seats get blank tiles at
			// the open anchors.
			if (this.tutPlayerInfo != null && this.tutPlayerInfo.IsItMe)
			{
				if (ownBones.Count == 3)
				{
					grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(-1, -1, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, false, false)) ;
				}
				else
				{
					grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(bone.uppip, bone.downpip, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, true, false)) ;
				}
			}
			else
			{
				grahpicbones[ownBones.Count].SetBone(-1, -1) ;
				grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, openArranges[ownBones.Count], (ownBones.Count == 3), false, false)) ;
			}
		}
		
		ownBones.Add(bone) ;
	}

	public virtual void DealThreeBoneStart()
	{
		// Clears serverBonesArray at the start of a three-bone deal.
		serverBonesArray.Clear();
    }
	
	public virtual void DealThreeBoneFinish()
	{
		if( this.tutPlayerInfo == null )
			return;

		// Only the first three slots are spread, and only those whose tile is active.
		for( int i = 0; i<3; ++i )
		{
			if (grahpicbones[i].gameObject.activeInHierarchy)
				grahpicbones[i].StartCoroutine(grahpicbones[i].SpreadCloseCard());
		}
		
		if( this.tutPlayerInfo != null && this.tutPlayerInfo.IsItMe )
		{
			this.ArrangeToLeftTopOrder() ;
		}
	}

	/// <summary>
	/// Rebuilds the state of three hidden bones without animation: three null placeholders, with
	/// blank tiles parked at the closed anchors 0 to 2.
	/// </summary>
	public virtual void HaveTakenThreeBones()
	{
		this.ownBones.Clear();
		for (int i = 0; i < 3; ++i)
		{
			this.grahpicbones[i].gameObject.SetActive(true) ;
			this.grahpicbones[i].SetBone(-1, -1) ;
			this.grahpicbones[i].AttachTo(closeArranges[i]) ;
			this.ownBones.Add(null);
		}
	}
	
	/// <summary>
	/// Adds the fourth placeholder and tile in slot 3, so three bones should already be held.
	/// </summary>
	public virtual void HaveTakenLastBone()
	{
		this.grahpicbones[3].gameObject.SetActive(true);
		this.grahpicbones[3].SetBone(-1, -1);
		this.grahpicbones[3].AttachTo(closeArranges[3]);
		this.ownBones.Add(null);
	}

    public virtual void DealLastBoneStart()
    {

    }

	public virtual void DealLastBoneFinish()
	{
	
	}
	
	public override void HiddenMaskOpened()
	{
		BQSoundManager.Instance.PlaySfx("action_turn_card") ;
		this.ArrangeToLeftTopOrder() ;
	}

	/// <summary>
	/// Finds the pair whose unit pips sum highest mod 10, moves it to the front and keeps the rest
	/// in their old order. Because the comparison is strict, the earliest best pair wins a tie, and
	/// slots 0 and 1 are kept when every pair totals 0. For example, units 3,5,6,2 give pair totals
	/// 8,9,5,1,7,8, so (0,2) wins and the order becomes 3,6,5,2.
	/// </summary>
	public void ArrangeToLeftTopOrder()
	{
		if (ownBones == null || ownBones.Count == 0)
			return ;

		int maxTotal = 0 ;
		int maxFirst = 0 ;
		int maxSecond = 1 ;
		
		for (int i = 0; i < ownBones.Count - 1; ++i)
		{
			for (int j = i + 1; j < ownBones.Count; ++j)
			{
				int pairTotal = (ownBones[i].unitsPipCount + ownBones[j].unitsPipCount) % 10 ;
				if (maxTotal < pairTotal)
				{
					maxFirst = i ;
					maxSecond = j;
					maxTotal = pairTotal;
				}
			}
		}
		
		BQBoneDeck.Bone[] prevBones = ownBones.ToArray();
		
		ownBones.Clear() ;
		ownBones.Add(prevBones[maxFirst]) ;
		ownBones.Add(prevBones[maxSecond]) ;
		for (int i = 0; i < prevBones.Length; ++i)
		{
			if (i == maxFirst || i == maxSecond)
				continue ;
			ownBones.Add(prevBones[i]) ;
		}
		
		RefreshOpenCard() ;
	}
	
	/// <summary>
	/// Draws every held bone's pips, then shows pair totals only when at least three bones are
	/// held. The first total uses bones 0 and 1, and the second uses bones 2 and 3 only when four
	/// are held. For example, units 7 and 8 show 15 % 10 = 5.
	/// </summary>
	public void RefreshOpenCard()
	{
		for (int i = 0; i < ownBones.Count; ++i)
		{
			grahpicbones[i].SetBone(ownBones[i].uppip, ownBones[i].downpip) ;
		}

		if (ownBones.Count > 2)
		{
			int firstTotal = (ownBones[0].unitsPipCount + ownBones[1].unitsPipCount) % 10 ;
			firstPipCount.enabled = true ;
			firstPipCount.sprite = BQDataManager.Instance.spriteSet.GetTotalPipcountNum(firstTotal) ;
			
			if (ownBones.Count == 4)
			{
				int secondTotal = (ownBones[2].unitsPipCount + ownBones[3].unitsPipCount) % 10 ;
				secondPipCount.enabled = true ;
				secondPipCount.sprite = BQDataManager.Instance.spriteSet.GetTotalPipcountNum(secondTotal) ;
			}
		}
	}

	public virtual void ChangeOpenBoneArray()
	{
		
	}
	
	public void RecursiveArrange()
	{
		List<BQBoneDeck.Bone> order = new List<BQBoneDeck.Bone>() ;
		// The cache is built only while empty, from the ownBones present at that moment. Each
		// candidate moves one pair (i<j) to the front and keeps the remaining bones in their
		// original order, so four bones give up to six candidates.
		if (enableBonecomb.Count == 0)
		{
			for (int i = 0; i < ownBones.Count - 1; ++i)
			{
				for (int j = i + 1; j < ownBones.Count; ++j)
				{
					order.Clear() ;
					order.Add(ownBones[i]);
					order.Add(ownBones[j]);
					for (int k = 0; k < ownBones.Count; ++k)
					{
						if (k == i || k == j)
							continue ;	
						order.Add(ownBones[k]) ;
					}
					
					// && binds tighter than ||, so this reads (four bones and front total >= back
					// total) or three bones; every three-bone candidate is kept.
					if (ownBones.Count == 4 && (order[0].unitsPipCount + order[1].unitsPipCount) % 10 >= (order[2].unitsPipCount + order[3].unitsPipCount) % 10
					    || ownBones.Count == 3)
					{
						BQBoneDeck.Bone[] tempbone = new BQBoneDeck.Bone[ownBones.Count];
						for (int k = 0; k < tempbone.Length; ++k)
						{
							tempbone[k] = order[k] ;
						}
						
						enableBonecomb.Add(tempbone) ;
					}
				}
			}
		}
		if (enableBonecomb.Count == 0)
			return ;
		
		// The index advances before it is used, so the first call applies candidate 1, not 0,
		// whenever more than one exists; it wraps back to 0 past the end.
		++curSelectBonecomb ;
		if (curSelectBonecomb >= enableBonecomb.Count)
		{
			curSelectBonecomb = 0 ;
		}
		
		// Skips a cached candidate whose length differs from the current hand, such as one built
		// from three bones after a fourth was dealt.
		if (enableBonecomb[curSelectBonecomb].Length != ownBones.Count)
		{
			return ;
		}

		int curBonesCount = ownBones.Count ;
		
		// Only ownBones is reordered here; tiles and totals redraw only when RefreshOpenCard is
		// called.
		ownBones.Clear() ;
		for (int i = 0; i < curBonesCount; ++i)
		{
			ownBones.Add(enableBonecomb[curSelectBonecomb][i]) ;
		}
	}
	
	public void SortFourBones()
	{
		
	}

	public override void TakeHideBone()
	{
		base.TakeHideBone();
	}
	
	public virtual void OnClickOpenCard()
	{
		
	}

	public virtual void TakeResult()
	{
	}

	public override void SC_PlayerBettingStart(long prev_raise)
	{
		base.SC_PlayerBettingStart(prev_raise) ;
		roundRaiseGold = prev_raise ;
		
		// Uses the room's raise_dur when room info exists, otherwise 8 seconds. The coroutine
		// handle is kept so PlayerBettingEnd and SC_PlayerDie can stop it.
		float dur = (BQDataManager.Instance.curGameRoomInfo != null) ? BQDataManager.Instance.curGameRoomInfo.raise_dur : 8.0f ;
		bettingCrtn = StartCoroutine(PlayerBettingCrtn(dur, prev_raise)) ;
	}
	
	/// <summary>
	/// Drains the gauge linearly from 1 to 0 over dur. The 3-second alarm is scheduled only when
	/// dur exceeds 3; with dur 8 it fires at 5 s, and the gauge reads 0.5 at 4 s.
	/// </summary>
	private IEnumerator PlayerBettingCrtn(float dur, long prev_gold)
	{
		float elapse = 0.0f ;
		timeLimitGauge.fillAmount = 1f ;
		timeLimitGauge.gameObject.SetActive(true) ;
		this.StartCoroutine(SpinPortrait()) ;
		if (dur - 3f > 0)
			this.Invoke("PlayTimeLimitAlarm", dur-3f) ;
		while(elapse < dur)
		{
			timeLimitGauge.fillAmount = 1f - elapse / dur ;
			elapse += Time.deltaTime ;
			yield return null ;
		}
		timeLimitGauge.gameObject.SetActive(false) ;
	}

	/// <summary>
	/// Flips the portrait in two phases at 400 degrees per second. First it rotates Y from 0 to 89
	/// while darkening to black, then it jumps to -90 and rotates back toward 0 while brightening.
	/// That takes about 0.22 s per phase. Alpha stays 1 throughout, and the end snaps to 0 degrees
	/// and white.
	/// </summary>
	private IEnumerator SpinPortrait()
	{
		Color newcol = Color.white;
		Vector3 newrot = Vector3.zero;
		float speed = 400f ;
		while (newrot.y < 89f)
		{
			newrot.y += Time.deltaTime * speed;
			newcol = Color.white * (1f - newrot.y / 89f);
			newcol.a = 1f;
			this.portraitImg.color = newcol ;
			this.portraitRect.localEulerAngles = newrot;
			
			yield return null ;
		}
		
		newrot.y = -90f;
		this.portraitRect.localEulerAngles = newrot;
		while (newrot.y < -1f)
		{
			newrot.y += Time.deltaTime * speed;
			newcol = Color.white * (1f - newrot.y / -90f);
			newcol.a = 1f;
			this.portraitImg.color = newcol ;
			
			this.portraitRect.localEulerAngles = newrot;
			yield return null ;
		}
		
		newrot.y = 0f;
		this.portraitRect.localEulerAngles = newrot;
		this.portraitImg.color = Color.white ;
		
		yield return null ;
	}
	
	private void PlayTimeLimitAlarm()
	{
		BQSoundManager.Instance.PlaySfx("alarm_3sec") ;
	}
	
	/// <summary>
	/// Hides the gauge, cancels a pending alarm, shows lastBettingType in the status balloon and
	/// stops the betting timer. Each SC_ betting handler sets lastBettingType before calling this.
	/// </summary>
	public override void PlayerBettingEnd()
	{
		base.PlayerBettingEnd() ;
		
		timeLimitGauge.gameObject.SetActive(false) ;
		CancelInvoke("PlayTimeLimitAlarm") ;
		
		this.StartCoroutine(ShowBettingStateCrtn()) ;
		
		BQUtil.StopCrtn(this, bettingCrtn) ;
	}
	
	private IEnumerator ShowBettingStateCrtn()
	{
		statusballoon.UpdateBettingStatus(this.lastBettingType);
		
		yield return null;
	}
	
	public virtual void OtherPlayerBettingEnd(int betterid, int nextplayerid, string strBetType, long raiseGold)
	{
	}
	
	public virtual void OtherPlayerBettingStart(int betterid, long raiseGold)
	{
	}
	
	public virtual bool ManageBettingReservation(BQGlobal.eReserveBetType reserve, long raiseGold)
	{
		return false ;
	}

	public override void SC_PlayerRaise(long gold, bool bBet = false)
	{
		base.SC_PlayerRaise(gold, bBet) ;

		// bBet only chooses the label, BET or RAISE; the pot display is the same either way.
		if (bBet)
			this.lastBettingType = "BET";
		else
			this.lastBettingType = "RAISE";

		this.potStacker.gameObject.SetActive(true) ;
		this.potStacker.SetPot(gold, false) ;
		
		PlayerBettingEnd() ;
	}
	
	public override void SC_PlayerAllIn()
	{
		base.SC_PlayerAllIn() ;
		
		this.lastBettingType = "ALLIN";
		this.potStacker.gameObject.SetActive(true) ;
		// An all-in shows the player's whole current chip count on the pot stacker.
		this.potStacker.SetPot(tutPlayerInfo.chip, false) ;

		PlayerBettingEnd() ;
	}
	
	public override void SC_PlayerCall(long gold)
	{
		base.SC_PlayerCall(gold) ;
		
		this.lastBettingType = "CALL";
		this.potStacker.gameObject.SetActive(true) ;
		this.potStacker.SetPot(gold, false) ;
		
		PlayerBettingEnd() ;
	}
	
	public override void SC_PlayerCheck()
	{
		base.SC_PlayerCheck() ;
		
		this.lastBettingType = "CHECK" ;
		
		PlayerBettingEnd();
	}
	
	/// <summary>
	/// The open group is hidden only for other players, so the own seat keeps its face-up view.
	/// Active tiles fade with a 0.1 s stagger per slot, so slot 3 starts at 0.3 s. FOLD is set
	/// before PlayerBettingEnd so the balloon shows it.
	/// </summary>
	public override void SC_PlayerDie()
	{
		base.SC_PlayerDie() ;

		BQUtil.StopCrtn(this, bettingCrtn) ;
		
		if (this.tutPlayerInfo != null && !this.tutPlayerInfo.IsItMe)
		{
			openCardGroup.gameObject.SetActive(false);
		}
		
		timeLimitGauge.gameObject.SetActive(false) ;
		

		this.dim_die.gameObject.SetActive(true);
		for (int i = 0; i < grahpicbones.Length; ++i)
		{
			if (grahpicbones[i].gameObject.activeInHierarchy)
				grahpicbones[i].StartCoroutine(grahpicbones[i].FadeoutCrtn(0.1f * i)) ;
		}
		
		lastBettingType = "FOLD" ;
		
		PlayerBettingEnd();
	}

	private bool CanRaise()
	{
		return (this.remainRaise > 0) ;
	}

	public virtual void UpdateGold_Pot(long gold, long pot)
	{
		this.UpdatePlayerGold(gold) ;
		this.UpdatePot(pot) ;
	}

	public void RefreshGold_Pot()
	{
		if (this.tutPlayerInfo == null)
			return ;

	}
	
	/// <summary>
	/// Non-positive pots are ignored and leave curRaisePot unchanged.
	/// </summary>
	public virtual void UpdatePot(long pot)
	{
		if (pot > 0)
		{
			this.potStacker.gameObject.SetActive(true) ;
			this.potStacker.StartCoroutine(this.potStacker.SetPotCrtn(pot, false));
			
			this.curRaisePot = pot ;
		}
	}
	
	public override void PlayerRaiseTurnOver()
	{
		base.PlayerRaiseTurnOver() ;
		
		// A folded player keeps the FOLD label after the raise turn; everyone else's label is
		// cleared.
		if (bFold == false)
		{
			lastBettingType = string.Empty ;
		}
	}

	public override void PlayerGatherChipOver()
	{
		base.PlayerGatherChipOver() ;
		this.curRaisePot = 0 ;
		this.potStacker.gameObject.SetActive(false) ;
	}
	
	public override bool IsAlive()
	{
		return (this.tutPlayerInfo != null) ;
	}

	public void SetState_FirstBet(long pot)
	{
		closeCardGroup.gameObject.SetActive(true);
		openCardGroup.gameObject.SetActive(false);

		// Length - 1 places only the first three tiles, blank, at their closed anchors.
		// SetState_LastBet below places all four. Neither method activates the tiles.
		for (int i = 0; i < closeArranges.Length - 1; ++i)
		{
			grahpicbones[i].SetBone(-1, -1);
			grahpicbones[i].AttachTo(closeArranges[i]);
		}
	}

	public void SetState_LastBet(long pot)
	{
		closeCardGroup.gameObject.SetActive(true);
		openCardGroup.gameObject.SetActive(false);

		for (int i = 0; i < closeArranges.Length; ++i)
		{
			grahpicbones[i].SetBone(-1, -1);
			grahpicbones[i].AttachTo(closeArranges[i]);
		}
	}

	public void SetState_OpenCards(List<int[]> opens, long pot)
	{
		closeCardGroup.gameObject.SetActive(false);
		openCardGroup.gameObject.SetActive(true);

		for (int i = 0; i < openArranges.Length; ++i)
		{
			// Element 1 of each pair is used as the up pip and element 0 as the down pip, matching
			// SC_OpenCards. opens needs at least as many entries as openArranges.
			grahpicbones[i].SetBone(opens[i][1], opens[i][0]);
			grahpicbones[i].AttachTo(openArranges[i]);
		}
	}

	public override void OpenCard()
	{
		base.OpenCard() ;

        openCardGroup.gameObject.SetActive(true);
		
		// Pips and totals are drawn before each tile animates from its closed anchor to its open
		// anchor.
		RefreshOpenCard();
		
		for (int i = 0; i < ownBones.Count; ++i)
		{
			grahpicbones[i].StartCoroutine(grahpicbones[i].DealingCrtn(closeArranges[i], openArranges[i], true,false,false)) ;
		}
	}

	public override void SC_OpenCards(List<int[]> opens, int[] score)
	{
		base.SC_OpenCards(opens, score) ;

		// The hand is rebuilt from the server pip pairs, element 1 as up and element 0 as down,
		// replacing any null placeholders. Gold updates are then locked until TakePrize releases
		// them.
		this.ownBones.Clear();
		
		for (int i = 0; i < opens.Count; ++i)
		{
			BQBoneDeck.Bone onebone = BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]) ;
			this.ownBones.Add(onebone) ;
		}
		
		OpenCard() ;
		
		ResultEffect(score) ;
		
		statusballoon.Active(false) ;
		
		bLockUpdateGold = true ;
	}

	/// <summary>
	/// Tutorial variant of SC_OpenCards that takes up and down pips by field; a null score skips
	/// the result effect.
	/// </summary>
	public void OpenHands(BQTutoMode_Classic.sTutorialplayerbone[] opens, int[] score)
	{
		this.ownBones.Clear();
		
		for (int i = 0; i < opens.Length; ++i)
		{
			BQBoneDeck.Bone onebone = BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i].uppip, opens[i].downpip) ;
			this.ownBones.Add(onebone) ;
		}
		
		OpenCard() ;
		
		if (score != null) ResultEffect(score) ;
		
		statusballoon.Active(false) ;
		
		bLockUpdateGold = true ;
	}

	/// <summary>
	/// Stops coroutines, blanks the seat, reparents and hides every tile, and zeroes all pot
	/// counters. EmptyPlayer returns early while a player is assigned, so the explicit null
	/// assignment at the end is what guarantees a cleared seat.
	/// </summary>
	public virtual void InitToPlay()
	{
		StopAllCoroutines() ;
		
		EmptyPlayer() ;

		foreach (BQBones bone in grahpicbones)
		{
			bone.gameObject.SetActive(false);
			bone.transform.SetParent(rectTrans);
		}
			

		ownBones.Clear();
        
		closeCardGroup.gameObject.SetActive(true) ;
        
        potStacker.gameObject.SetActive(false);

		dim_die.gameObject.SetActive(false);

		timeLimitGauge.gameObject.SetActive(false);
		
		firstPipCount.enabled = false ;
		secondPipCount.enabled = false ;

		totalRoundPot = 0 ;
		curRaisePot = 0 ;
		myRaiseGold = 0L;
		roundRaiseGold = 0L;

		if (this.specialEffect != null)
		{
			this.specialEffect.gameObject.SetActive(false) ;
		}
		
		this.nick_txt.text = string.Empty ;
		this.chip_txt.text = string.Empty ;

		tutPlayerInfo = null;
        
		this.statusballoon.Active(false) ;
	}
    
	/// <summary>
	/// Per-round reset for an occupied seat, which also clears the RecursiveArrange cache; an empty
	/// seat goes to EmptyPlayer. Both paths hide the gauge, the winner effect and the status
	/// balloon.
	/// </summary>
	public virtual void Reset()
	{	
		StopAllCoroutines() ;

		if (this.tutPlayerInfo != null)
		{
			this.emptyPlayer.gameObject.SetActive(false);
			this.inPlay.gameObject.SetActive(true);
			
			this.ClearOwnBones();
		
			this.openCardGroup.gameObject.SetActive(false);
			
			this.closeCardGroup.gameObject.SetActive(true);

			this.potStacker.gameObject.SetActive(false);

			if (this.specialEffect != null)
			{
				this.specialEffect.gameObject.SetActive(false) ;
			}
			
			totalRoundPot = 0 ;
			curRaisePot = 0 ;
			myRaiseGold = 0L;
			roundRaiseGold = 0L;

			firstPipCount.enabled = false ;
			secondPipCount.enabled = false ;
			
			bFold = false ;
			
			enableBonecomb.Clear();
			curSelectBonecomb = 0;
		}
		else
		{
			this.EmptyPlayer();
		}
		
		timeLimitGauge.gameObject.SetActive(false) ;
		
		winnerEffect.SetActive(false) ;
		
		statusballoon.Active(false) ;
	}

	public bool HasPot()
	{
		return this.potStacker.gameObject.activeInHierarchy;
	}

	public override void ResultEffect(int[] score)
	{
		base.ResultEffect(score);

		if (this.specialEffect == null)
		{
			return ;
		}
		
		// score[1] is read only when score[0] is 9, through short-circuit evaluation. Nine in both
		// entries gives DOUBLE. Otherwise score[0] values 200, 300, 400 and 500 map to the listed
		// chances, and any other value shows no effect.
		eChance echn = eChance.NONE ;
		if (score[0] == 9 && score[1] == 9)
		{
			echn = eChance.DOUBLE ;	
		} else {
			switch (score[0])
			{
			case 200 :
				echn = eChance.HIGH_CARDS ;
				break ;
			case 300 :
				echn = eChance.LOW_CARDS ;
				break ;
			case 400 :
				echn = eChance.TWINS ;
				break ;
			case 500 :
				echn = eChance.SIXDEVIL ;
				break ;	
			}
		}
					
		if (echn == eChance.NONE)
			return ;
		
		this.specialEffect.Active(echn) ;
	}
	
	/// <summary>
	/// Opens the other-user popup only for an occupied seat; the popup is activated before its info
	/// is set.
	/// </summary>
	public void OnBtn()
	{
		if (this.tutPlayerInfo != null)
		{
            UIOtherUserInfoPop.active.ActivePop();
            UIOtherUserInfoPop.active.SetInfo(this.profileinfo, this.recordinfo);
		}
	}
	
	public UnityEngine.Vector3 GetDealerMarkPos()
	{
		return this.dealerMarkPos.position ;
	}

	public UnityEngine.Vector3 GetHighlightPos()
	{
		return this.potStacker.rt.position ;
	}

	// ChattingRequired Functions
	public void ShowChatBalloon(string strMsg)
	{
		this.chatBalloon.Show(strMsg) ;
	}

	/// <summary>
	/// The submit flag in the status balloon goes false when arranging begins and true when
	/// SC_ConfirmHandsOrder arrives; HaveConfirmArrange reads it back.
	/// </summary>
	public virtual void BeginArrangeBones()
	{
		this.statusballoon.UpdateSubmitStatus(false);
	}

	public virtual void SC_ConfirmHandsOrder()
	{
		this.statusballoon.UpdateSubmitStatus(true);
	}
	
	public virtual bool HaveConfirmArrange()
	{
		return this.statusballoon.HaveDone();
	}

	/// <summary>
	/// Spectators cannot open the invite panel.
	/// </summary>
	public virtual void OnInviteFriend()
	{
		if (!BQDataManager.Instance.myUserInfo.is_spectator)
		{
			UIHudView.active.uiInvitePlayerPan.Show();
		}
	}

    public virtual void OnSitdown()
    {

    }
	
	public void OnGiftBtn()
	{

	}

	public FriendInfo profileinfo;
	public PlayRecordInfo recordinfo;

	private RectTransform portraitRect;

	/// <summary>
	/// Sum of this seat's blinds this round; InitToPlay and Reset zero it.
	/// </summary>
	protected long totalRoundPot = 0L;
}
