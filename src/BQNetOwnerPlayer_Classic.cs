/*
 * Drives the local player's own seat in a classic bone game: it deals and reveals the player's
 * four bones, lets the player arrange them, runs the betting buttons, raise slider and reserved
 * bets, and reports every choice through BQGameMode.active. TakeBone records each server bone
 * under its arrival index in serverBonesArray and animates a graphic. TakeBoneFinish then copies
 * those bones into ownBones, revealing the fourth through either hiddenOpener or LastBoneFlip,
 * after which OpenCard picks the combination with the best winning average. BeginArrangeBones
 * starts a timed arrangement phase that ends in CS_SendHandsOrder, which maps ownBones back to
 * server slot keys. The bLockChangeBoneArray flag is shared across these steps; only
 * FlipThreeBones clears it, and InitToPlay, Reset, SC_OpenCards and CS_SendHandsOrder set it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BQNetOwnerPlayer_Classic : BQNetPlayer_Classic 
{
	public	BQRaiseSlider	raiseSlider;
	public	BQBettingBtn	raiseBtn;
	public	BQBettingBtn	checkBtn;
	public	BQBettingBtn	callBtn;
	public	BQBettingBtn	dieBtn;
	public	BQReserveBettingMgr reserveBettingMgr;
	public	GameObject		bettingBtnGroup;
	public	BQChanceTracker chanceTracker;
	public	BQHiddenBoneOpener hiddenOpener;
	public	BQMadeEffect	madeEffect;
	public	GameObject		submitArrangeBtn;
	public	BQCircleTimeWatch	timeWatch;
	/// <summary>
	/// When true, ChangeOpenBoneArray ignores rearrange requests. It stays locked from a reset
	/// until the first three bones have been arranged, and locks again once the hand is sent or
	/// shown.
	/// </summary>
	private	bool			bLockChangeBoneArray;
	public	RectTransform	personalchipBG;
	/// <summary>
	/// Set back to zero by OnAnybtnClicked.
	/// </summary>
	protected	int			timeoverFoldcount;

	/// <summary>
	/// Local positions of the open slots, captured in InitToPlay and written back in SC_StandBy,
	/// because SC_OpenCards moves slots 1 to 3. It holds four entries, so InitToPlay assumes
	/// openArranges has no more than four slots.
	/// </summary>
	Vector3[] openarrangepos = new Vector3[4];

	public override void Awake()
	{
		base.Awake();
		// Runs the full seat setup in Awake, so the seat starts with its effects hidden and
		// betting disabled before Start runs.
		InitToPlay();
	}

	// Use this for initialization
	public override void Start () 
	{
		base.Start();
		ShowRaiseSlider(false);
	}

	public void OnEnable()
	{
		// Only the button group is shown here; which buttons are enabled is decided later by
		// DisableBetting and ShowBettingBtns.
		bettingBtnGroup.SetActive(true);
	}

	public	void OnDisable()
	{
		bettingBtnGroup.SetActive(false);
		ShowRaiseSlider(false);
		// Stops FlipThreeBones, LastBoneFlip and the other coroutines owned by this component.
		// Deal animations run on the grahpicbones objects, so this call does not stop them.
		StopAllCoroutines();
	}

	/// <summary>
	/// Puts the seat into its idle state: card groups open, effects hidden, arrangement locked and
	/// betting buttons disabled. NotifyOwnerSit calls it again when the player stands up.
	/// </summary>
	public override void InitToPlay()
	{
		base.InitToPlay();
		hiddenOpener.gameObject.SetActive(false);

		closeCardGroup.gameObject.SetActive(false);
		openCardGroup.gameObject.SetActive(true);
		if(madeEffect != null)
		{
			madeEffect.gameObject.SetActive(false);
		}
		enableBonecomb.Clear();
		winnerEffect.SetActive(false);

		timeLimitGauge.gameObject.SetActive(false);
		bLockChangeBoneArray = true;

		statusballoon.Active(false);
		timeWatch.Hide();
		DisableBetting();

		// Records where each open slot rests, so SC_StandBy can undo the tweens from the previous
		// showdown.
		for(int i = 0; i < openArranges.Length; i++)
		{
			openarrangepos[i] = openArranges[i].localPosition;
		}
	}

	public override void SetInfo(UserInfo player)
	{ 
		base.SetInfo(player);
		openCardGroup.gameObject.SetActive(true);
		closeCardGroup.gameObject.SetActive(false);
	}

	public override void SetSeatInfo(sUserSeat seatinfo)
	{
		base.SetSeatInfo(seatinfo);

		UpdateCrown(BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtCrownSprite(seatInfo.crown_id));

		// The AFK warning opens only when a popup instance exists and is not already shown, so
		// repeated seat updates do not reopen it.
		if(seatInfo.isAfk == true && UINonInputWarningPop.active != null && UINonInputWarningPop.active.gameObject.activeInHierarchy == false)
		{
			UINonInputWarningPop.active.ActivePop();
			UINonInputWarningPop.active.SetInfo();
		}
	}

	// 관전자가 중간에 게임에 참여한 경우
	public override void CheckAbnormal()
	{
		// Effects are cleared only while the room is in one of the four early phases, before any
		// betting beyond the first round.
		if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
		{
			if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "STAND_BY" ||
			   BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "BLIND" ||
			   BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "DEAL_HANDS" ||
			   BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status == "FIRST_BET")
			{
				ClearAllEffects();
			}
		}
	}

	/// <summary>
	/// Returns the seat to a fresh hand state. A seated player keeps the in-play view and has all
	/// pot counters and the fold flag zeroed, while an empty seat shows the empty view instead.
	/// </summary>
	public override void Reset()
	{
		StopAllCoroutines();

		if(netPlayerInfo != null)
		{
			emptyPlayer.gameObject.SetActive(false);
			inPlay.gameObject.SetActive(true);

			ClearOwnBones();

			potStacker.gameObject.SetActive(false);

			bettingState.SetActive(false);
			if(madeEffect != null)
			{
				madeEffect.gameObject.SetActive(false);
			}

			if(specialEffect != null)
			{
				specialEffect.gameObject.SetActive(false);
			}
			totalRoundPot = 0;
			curRaisePot = 0;
			myRaiseGold = 0;
			roundRaiseGold = 0;
			bFold = false;
		}
		else
		{
			EmptyPlayer();
		}

		enableBonecomb.Clear();
		winnerEffect.SetActive(false);

		hiddenOpener.gameObject.SetActive(false);
		openCardGroup.gameObject.SetActive(true);
		closeCardGroup.gameObject.SetActive(false);

		timeLimitGauge.gameObject.SetActive(false);
		bLockChangeBoneArray = true;

		DisableBetting();
		
		// Returns the pip labels to unit scale, since the result animation is switched off partway
		// through.
		if(resultPipAnim != null)
		{
			resultPipAnim.enabled = false;
			firstPipCount.rectTransform.localScale = Vector3.one;
			secondPipCount.rectTransform.localScale = Vector3.one;
		}

		statusballoon.Active(false);
		timeWatch.Hide();

		// Makes the chip text fully opaque again in case an earlier effect faded it.
		Color c = chip_txt.color;
		c.a = 1.0f;
		chip_txt.color = c;

		chanceTracker.Reset();
	}

	/// <summary>
	/// A new hand starts at the blind, so the odds tracker is cleared and the reserved-bet buttons
	/// are shown in place of the live ones.
	/// </summary>
	public override void Blind(long gold)
	{
		base.Blind(gold);
		chanceTracker.Reset();

		InitReserveBettingBtns();
	}

	public override void UpdatePot(long pot)
	{
		base.UpdatePot(pot);
	}

	public override void DealThreeBoneFinish()
	{
		if(netPlayerInfo == null)
		{
			return;
		}

		// Unity cannot start a coroutine on an inactive object, so the flip is skipped while the
		// seat is hidden.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(FlipThreeBones());
		}
	}

	/// <summary>
	/// Waits half a second for the deal animation, then sorts the first three bones, computes the
	/// three-bone odds and unlocks rearranging. It quits quietly if no bones have arrived yet.
	/// </summary>
	IEnumerator FlipThreeBones()
	{
		yield return new WaitForSeconds( 0.5f );

		if(ownBones == null || ownBones.Count == 0)
		{
			yield break;
		}

		ArrangeToLeftTopOrder();

		if(chanceTracker != null)
		{
			chanceTracker.Calc3BonesProbalbility(ownBones.ToArray(), true);
		}

		bLockChangeBoneArray = false;
	}

	public override void DealLastBoneStart()
	{
		base.DealLastBoneStart();
		DisableBetting();
	}

	public override void DealLastBoneFinish()
	{
		base.DealLastBoneFinish();

		InitReserveBettingBtns();
	}

	public override void NotifyPlayerAlone()
	{
		base.NotifyPlayerAlone();
		
		DisableBetting();

		// 항상 턴이 넘어가기 직전에 보내므로
		BQUtil.StopCrtn(this, bettingCrtn);
		statusballoon.Active(false);
		timeWatch.Hide();

		if(hiddenBoneMask.gameObject.activeInHierarchy == true)
		{
			HiddenMaskOpened();
			hiddenBoneMask.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// cardidx is the number of bones recorded so far, which is 0 to 3 and picks the graphic and
	/// slot. A hidden or null bone is dealt face down into a closed slot. The local player's
	/// visible bone goes face up into an open slot. The fourth bone dealt while ownBones already
	/// holds three is sent face down, because TakeBoneFinish reveals it. Any other case is dealt
	/// face down into an open slot.
	/// </summary>
	public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden)
	{
		// 이미 폴드했다면, 무시
		if(bFold || serverBonesArray.Count == 4)
		{
			return;
		}

		// add new own card
		int cardidx = serverBonesArray.Count;
		grahpicbones[cardidx].gameObject.SetActive(true);
		if(bHidden || bone == null)
		{
			grahpicbones[cardidx].SetBone(-1, -1);
			grahpicbones[cardidx].StartCoroutine(grahpicbones[cardidx].DealingCrtn(BQGameMode.active.dealStart, closeArranges[cardidx], 
			                                                                       (cardidx == 3),
			                                                                       netPlayerInfo.IsItMe, 
			                                                                       false));
		}
		else if(netPlayerInfo != null && netPlayerInfo.IsItMe == true)
		{
			if(ownBones.Count == 3)
			{
				grahpicbones[cardidx].StartCoroutine(grahpicbones[cardidx].DealingCrtn(-1, -1,
				                                                                       BQGameMode.active.dealStart, openArranges[cardidx], 
				                                                                       true,
				                                                                       false, // grahpicbones[cardidx].SetBone 을 안해주므로 항상 false
				                                                                       false));
			}
			else
			{
				grahpicbones[cardidx].StartCoroutine(grahpicbones[cardidx].DealingCrtn(bone.uppip, bone.downpip,
				                                                                       BQGameMode.active.dealStart, openArranges[cardidx], 
				                                                                       true,
				                                                                       true, 
				                                                                       false));
			}
		}
		else
		{
			grahpicbones[cardidx].SetBone(-1, -1);
			grahpicbones[cardidx].StartCoroutine(grahpicbones[cardidx].DealingCrtn(BQGameMode.active.dealStart, openArranges[cardidx],
			                                                                       cardidx == 3,
			                                                                       false, 
			                                                                       false));
		}

		// Only non-null bones are recorded, so a null bone does not advance cardidx and the next
		// call reuses the same graphic slot.
		if(bone != null)
		{
			serverBonesArray.Add(serverBonesArray.Count, bone);
		}
	}
	
	/// <summary>
	/// After each deal animation, a bone is moved into ownBones while fewer than four have been
	/// recorded. Once all four are recorded, the last bone is revealed either through the hidden
	/// opener, when the tracker reports a chance, or by a plain flip.
	/// </summary>
	public override void TakeBoneFinish(BQBones bone)
	{
		base.TakeBoneFinish(bone);

		if(netPlayerInfo == null)
		{
			return;
		}

		if(!bFold)
		{
			if(serverBonesArray.Count < 4)
			{
				// Index ownBones.Count is the next bone not yet taken. For example, with two in
				// hand, server bone 2 is added.
				if(serverBonesArray.ContainsKey(ownBones.Count))
				{
					AddOwnBone(serverBonesArray[ownBones.Count]);
				}
			}
			else if(chanceTracker != null && chanceTracker.HaveChance())
			{
				if(serverBonesArray.ContainsKey(3))
				{
					hiddenOpener.gameObject.SetActive(true);
					hiddenOpener.StartHiddenOpen(serverBonesArray[3].uppip, serverBonesArray[3].downpip);
					// The graphic is hidden while the hidden opener shows the bone in its place.
					grahpicbones[3].gameObject.SetActive(false);
				}
			}
			else
			{
				StartCoroutine(LastBoneFlip());
			}
		}
	}

	/// <summary>
	/// Waits for the flip animation to finish before adding the bone, so OpenCard reads four bones.
	/// </summary>
	IEnumerator LastBoneFlip()
	{
		grahpicbones[3].gameObject.SetActive(true);
		yield return grahpicbones[3].StartCoroutine(grahpicbones[3].FlipCloseCard(serverBonesArray[3]));

		AddOwnBone(serverBonesArray[3]);

		OpenCard();
	}

	public override void OnClickOpenCard()
	{
		// Taps are ignored after a fold or before three bones are in hand.
		if(bFold || ownBones.Count < 3)
		{
			return;
		}

		// 마지막이 히든카드인 상황
		if(hiddenBoneMask.gameObject.activeInHierarchy)
		{
			hiddenOpener.gameObject.SetActive(false);

			AddOwnBone(serverBonesArray[3]);

			grahpicbones[3].SetBone(ownBones[3].uppip, ownBones[3].downpip);
			grahpicbones[3].gameObject.SetActive(true);

			OpenCard();
		}
		else
		{
			ChangeOpenBoneArray();
		}
	}

	/// <summary>
	/// Adding the fourth bone clears the cached combinations and selection, so MakeEnableComb in
	/// OpenCard builds them from the complete hand.
	/// </summary>
	void AddOwnBone(BQBoneDeck.Bone b)
	{
		ownBones.Add(b);

		// 모두 받은 시점
		if(ownBones.Count == 4)
		{
			enableBonecomb.Clear();
			curSelectBonecomb = 0;
		}
	}

	/// <summary>
	/// Reorders the open bones on a tap. Hand strength and the made effect are refreshed only once
	/// all four bones are present.
	/// </summary>
	public override void ChangeOpenBoneArray()
	{
		if(bFold == true || bLockChangeBoneArray == true)
		{
			return;
		}
		RecursiveArrange();
		RefreshOpenCard();
		
		if(ownBones.Count == 4)
		{
			if(chanceTracker != null && chanceTracker.gameObject.activeInHierarchy )
			{
				chanceTracker.Calc4BoneHandsPower(ownBones.ToArray());
			}

			RefreshMadeEffect();
		}
	}

	/// <summary>
	/// MakeEnableComb must run first, because ArrangeByTopwinningavrg reads enableBonecomb. The
	/// fourth graphic is then shown face up in its open slot, and the four-bone rank is computed.
	/// </summary>
	public override void OpenCard()
	{
		MakeEnableComb();
		ArrangeByTopwinningavrg();

		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_turn_card", false);

		openCardGroup.gameObject.SetActive(true);
		
		hiddenOpener.gameObject.SetActive(false);
		grahpicbones[3].gameObject.SetActive(true);
		grahpicbones[3].SetBone(ownBones[3].uppip, ownBones[3].downpip);

		grahpicbones[3].AttachTo(openArranges[3]);

		RefreshOpenCard();

		chanceTracker.Calc4BoneRank( ownBones.ToArray() );
	}

	/// <summary>
	/// Picks the combination whose winning average is strictly higher than the best so far,
	/// starting from 0, so ties keep the earlier index. For example, averages 0.3, 0.5 and 0.5
	/// select index 1. If no average is above 0, curSelectBonecomb keeps its previous value.
	/// ownBones is then rebuilt in the chosen order, so every combination must hold at least as
	/// many bones as ownBones.
	/// </summary>
	public void ArrangeByTopwinningavrg()
	{
		if(ownBones == null || ownBones.Count == 0)
		{
			return;
		}

		float findWinningAvrg = 0;
		float avrg = 0;

		for(int combidx = 0; combidx < enableBonecomb.Count; combidx++)
		{
			avrg = chanceTracker.Get4BoneWinningAvrg(enableBonecomb[combidx]);
			if(avrg > findWinningAvrg )
			{
				findWinningAvrg = avrg;
				curSelectBonecomb = combidx;
			}
		}

		int ownboneCount = ownBones.Count;
		ownBones.Clear();
		for(int i = 0; i < ownboneCount; i++)
		{
			ownBones.Add(enableBonecomb[curSelectBonecomb][i]);
		}
	}

	/// <summary>
	/// Showdown. It cancels the arrangement timeout, replaces ownBones with the bones the server
	/// reports, plays the result effect, locks gold updates and arrangement, and animates the slots
	/// and pip labels.
	/// </summary>
	public override void SC_OpenCards(List<int[]> opens, int[] score)
	{
		hiddenOpener.gameObject.SetActive(false);
		CancelInvoke("ArrangeBonesTimeover");

		if(hiddenOpener.gameObject.activeInHierarchy)
		{
			HiddenMaskOpened();
			hiddenOpener.gameObject.SetActive(false);
		}

		if(opens == null || opens.Count == 0)
		{
			BQUtil.DebugLog("== SC_OpenCards  opens invalid ==" + opens);
			return;
		}

		ownBones.Clear();
		for(int i = 0; i < opens.Count; i++)
		{
			// Each entry is passed to GetBone in the order [1] then [0].
			AddOwnBone(BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]));
		}


		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_distribute_card", false);
		ResultEffect(score);
		// Stays locked until SC_StandBy clears it at the next hand.
		bLockUpdateGold = true;

		if(madeEffect != null)
		{
			madeEffect.gameObject.SetActive(false);
		}

		bLockChangeBoneArray = true;
		chanceTracker.Active(true);

		// Slots 1 to 3 jump to slot 0's position and spring back to where they were, over 0.4, 0.5
		// and 0.6 seconds, so they fan out one after another.
		Vector3 pos = openArranges[1].localPosition;
		openArranges[1].localPosition = openArranges[0].localPosition;
		LeanTween.moveLocal(openArranges[1].gameObject , pos , 0.4f).setEase(LeanTweenType.punch);

		pos = openArranges[2].localPosition;
		openArranges[2].localPosition = openArranges[0].localPosition;
		LeanTween.moveLocal(openArranges[2].gameObject , pos , 0.5f).setEase(LeanTweenType.punch);

		pos = openArranges[3].localPosition;
		openArranges[3].localPosition = openArranges[0].localPosition;
		LeanTween.moveLocal(openArranges[3].gameObject , pos , 0.6f).setEase(LeanTweenType.punch);

		// A CanvasGroup is added on first use so the pip labels can fade in, the first after 0.2
		// seconds and the second after 0.4.
		CanvasGroup cg = firstPipCount.gameObject.GetComponent<CanvasGroup>();
		if(cg == null)
		{
			cg = firstPipCount.gameObject.AddComponent<CanvasGroup>();
		}
		
		cg.alpha = 0.0f;
		LeanTween.alphaCanvas(cg,1,0.4f).setDelay(0.2f) ;

		cg = secondPipCount.gameObject.GetComponent<CanvasGroup>();
		if(cg == null)
		{
			cg = secondPipCount.gameObject.AddComponent<CanvasGroup>();
		}
		
		cg.alpha = 0.0f;
		LeanTween.alphaCanvas(cg,1,0.4f).setDelay(0.4f) ;
	}

	public override void HiddenMaskOpened()
	{
		// 보스든 아니든 오픈하었다면
		if(ownBones.Count == 3 && serverBonesArray.Count == 4 && serverBonesArray[3] != null)
		{
			AddOwnBone(serverBonesArray[3]);
			OpenCard();

			RefreshMadeEffect();
		}
	}

	/// <summary>
	/// The plain pip counts are shown only when BQBoneDeck finds no special combination; otherwise
	/// the made effect replaces them.
	/// </summary>
	public	void RefreshMadeEffect()
	{
		if(madeEffect != null)
		{	
			eChance chance = BQBoneDeck.HaveSpecial(ownBones.ToArray());
			firstPipCount.enabled = (chance == eChance.NONE) ? true : false;
			secondPipCount.enabled = (chance == eChance.NONE) ? true : false;
			madeEffect.Active(chance);
		}
	}

	/// <summary>
	/// Hides the live buttons, which shows the reservation manager, and tells it whether this seat
	/// is the boss seat.
	/// </summary>
	void InitReserveBettingBtns()
	{
		ShowBettingBtns(false);
		if(reserveBettingMgr != null && BQSingleton<BQDataManager>.Instance != null &&
		   BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
		{
			reserveBettingMgr.gameObject.SetActive(true);
			reserveBettingMgr.InitReserveBettingBtns(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.boss_seat == seatInfo.seatIndex);
		}
	}

	/// <summary>
	/// Hides the live buttons and shows the reservation manager in its disabled state, passing
	/// whether this seat belongs to the local user.
	/// </summary>
	void DisableAllBettingBtns()
	{
		bettingBtnGroup.SetActive(false);
		if(reserveBettingMgr != null)
		{
			reserveBettingMgr.gameObject.SetActive(true);
			reserveBettingMgr.DisableAllBettingBtns(netPlayerInfo.user_id == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id);
		}
	}
	
	/// <summary>
	/// Keeps the button group visible with all four buttons greyed out and hides the reservation
	/// manager.
	/// </summary>
	void DisableBetting()
	{
		bettingBtnGroup.SetActive(true);
		raiseBtn.SetEnable(false);
		checkBtn.SetEnable(false);
		callBtn.SetEnable(false);
		dieBtn.SetEnable(false);

		if(reserveBettingMgr != null)
		{
			reserveBettingMgr.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With no chips left or after a fold, the call falls back to DisableBetting whatever bshow is.
	/// Otherwise the live buttons and the reservation manager are shown one at a time, never
	/// together.
	/// </summary>
	public void ShowBettingBtns(bool bshow)
	{
		if(seatInfo.chip <= 0 || lastBettingType == "FOLD")
		{
			DisableBetting();
		}
		else
		{
			bettingBtnGroup.SetActive(bshow);
			reserveBettingMgr.gameObject.SetActive(!bshow);
		}
	}
	
	/// <summary>
	/// A stored reservation is carried out at once in place of showing the buttons, so the turn
	/// passes without player input.
	/// </summary>
	public override void SC_PlayerBettingStart(long prev_raise)
	{
		base.SC_PlayerBettingStart(prev_raise);
		ShowRaiseSlider(false);

		BQGlobal.eReserveBetType reserve = BQGlobal.eReserveBetType.RT_NONE;
		if(reserveBettingMgr != null)
		{
			reserve = reserveBettingMgr.betReservation;
		}

		if(reserve == BQGlobal.eReserveBetType.RT_NONE)
		{
			ShowBettingBtns(true);
		}
		else
		{
			ManageBettingReservation(reserve, prev_raise);
		}
	}

	public	override void SetMaxRaiseAmount(long max)
	{
		raiseSlider.SetRaiseMax(max);
	}

	/// <summary>
	/// Clears the raise amount label so the next turn starts blank.
	/// </summary>
	public	override void PlayerBettingEnd()
	{
		base.PlayerBettingEnd();

		ShowBettingBtns(false);
		ShowRaiseSlider(false);

		if(reserveBettingMgr != null)
		{
			reserveBettingMgr.OwnerPlayerBettingEnd();
		}

		raiseBtn.SetGoldStr(string.Empty);
	}

	public override void PlayerRaiseTurnOver()
	{
		base.PlayerRaiseTurnOver();
		ShowBettingBtns(false);
		ShowRaiseSlider(false);
	}

	/// <summary>
	/// Prepares the seat for a new hand. All bone graphics go back under this seat and are hidden,
	/// the slot positions moved in SC_OpenCards are restored, and bone, combination and gold-lock
	/// state are cleared.
	/// </summary>
	public override void SC_StandBy(int dealerId)
	{
		foreach(BQBones b in grahpicbones)
		{
			b.AttachTo(rectTrans);
			b.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < openarrangepos.Length; i++)
		{
			openArranges[i].localPosition = openarrangepos[i];
		}

		StopAllCoroutines();

		if(netPlayerInfo != null)
		{
			ClearOwnBones();
			lastBettingType = "";
			emptyPlayer.gameObject.SetActive(false);
			inPlay.gameObject.SetActive(true);
			
			openCardGroup.gameObject.SetActive(true);
			closeCardGroup.gameObject.SetActive(false);
			
			bettingState.SetActive(false);
			dim_die.gameObject.SetActive(false);
			
			firstPipCount.enabled = false;
			secondPipCount.enabled = false;
	
			winnerEffect.SetActive(false);

			DisableAllBettingBtns();

			// The gold display is updated only if the user is still listed among the room's seats.
			List<sUserSeat> userseats = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();
			if(netPlayerInfo != null && userseats != null)
			{
				foreach(sUserSeat us in userseats)
				{
					if(netPlayerInfo.user_id == us.userId)
					{
						UpdatePlayerGold(seatInfo.chip);
						break;
					}
				}
			}
			
			bFold = false;
		}
		else
		{
			EmptyPlayer();
		}
	
		if(madeEffect != null)
		{
			madeEffect.gameObject.SetActive(false);
		}

		specialEffect.gameObject.SetActive(false);
		statusballoon.Active(false);
		winnerEffect.SetActive(false);

		bLockUpdateGold = false;

		// Clear Bone
		ClearOwnBones();
		enableBonecomb.Clear();
		serverBonesArray.Clear();
		timeLimitGauge.fillAmount = 0.0f;

		if(resultPipAnim != null)
		{
			resultPipAnim.enabled = false;
			firstPipCount.rectTransform.localScale = Vector3.one;
			secondPipCount.rectTransform.localScale = Vector3.one;
		}
		
		// Undoes the fade-ins from SC_OpenCards so the pip labels are opaque at the start of the
		// next hand.
		CanvasGroup cg = firstPipCount.gameObject.GetComponent<CanvasGroup>();
		if(cg != null)
		{
			cg.alpha = 1.0f;
		}
		
		cg = secondPipCount.gameObject.GetComponent<CanvasGroup>();
		if(cg != null)
		{
			cg.alpha = 1.0f;
		}
	}
	
	/// <summary>
	/// Turns shown bones face down and finishes a pending hidden reveal before the base fold
	/// handling, then hides the pips and odds and disables betting.
	/// </summary>
	public override void SC_PlayerDie()
	{
		foreach(BQBones b in grahpicbones)
		{
			if(b.gameObject.activeInHierarchy)
			{
				b.SetBone(-1,-1);
			}
		}

		if(hiddenOpener.gameObject.activeInHierarchy)
		{
			HiddenMaskOpened();
			hiddenOpener.gameObject.SetActive(false);
		}

		base.SC_PlayerDie();

		firstPipCount.enabled = false;
		secondPipCount.enabled = false;
		chanceTracker.Reset();
		DisableBetting();
	}


	// 레이즈
	public override void CS_Raise(long roundPotTotal)
	{
		// Works in two presses. The first opens the slider, and the second, while the slider is
		// visible, sends the raise. An unset slider amount falls back to the call amount, or to
		// the room blind when nothing is owed; for example, slider 0, owed 0 and blind 100 give a
		// raise of 100.
		if(raiseSlider.gameObject.activeInHierarchy)
		{
			myRaiseGold = raiseSlider.shouldRaiseGold;

			if(myRaiseGold == 0)
			{
				myRaiseGold = (roundRaiseGold > 0) ? roundRaiseGold : BQGameMode.active.roomBlindGold;
			}

			BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "RAISE", myRaiseGold);

			remainRaise--;
			ShowRaiseSlider(false);
			BQUtil.StopCrtn(this, bettingCrtn);
		}
		else
		{
			// If the chips do not cover more than the call amount, the rest is sent as a call. For
			// example, 500 chips against 500 owed sends CALL 500.
			if(seatInfo.chip <= roundRaiseGold)
			{
				BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "CALL", seatInfo.chip);
				return;
			}

			ShowRaiseSlider(true);
			raiseSlider.SetSlider(this, seatInfo.chip, roundRaiseGold, roundPotTotal);
		}
	}

	// 콜
	public override void CS_Call()
	{
		base.CS_Call();

		BQUtil.StopCrtn(this, bettingCrtn);
		// The call sends the current round raise as the amount.
		BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "CALL", roundRaiseGold);
	}

	// 체크
	public override void CS_Check()
	{
		base.CS_Check();

		BQUtil.StopCrtn(this, bettingCrtn);
		BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "CHECK", 0);
	}

	// 다이
	public override void CS_Die()
	{
		base.CS_Die();

		BQUtil.StopCrtn(this, bettingCrtn);
		BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "FOLD", 0);
	}

	// 올인
	public override void CS_AllIn()
	{
		base.CS_AllIn();

		BQUtil.StopCrtn(this, bettingCrtn);
		// The all-in amount excludes the part owed for calling. For example, 1000 chips with 300
		// owed sends RAISE 700.
		BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "RAISE", seatInfo.chip - roundRaiseGold);
	}

	public override void OtherPlayerBettingEnd(int betterid, int nextplayerid, string strBetType, long raiseGold)
	{
		base.OtherPlayerBettingEnd(betterid, nextplayerid, strBetType, raiseGold);
		// After another player bets, the reservation options are refreshed for the new raise, as
		// long as this player has not folded.
		if(lastBettingType != "FOLD" && reserveBettingMgr != null && netPlayerInfo.user_id != betterid)
		{
			reserveBettingMgr.UpdateReserveBettingBtns(seatInfo.chip, raiseGold);
		}
	}

	/// <summary>
	/// Maps a reservation to its action, with call-any handled as a plain call. It returns true
	/// whenever reserve is not RT_NONE.
	/// </summary>
	public override bool ManageBettingReservation(BQGlobal.eReserveBetType reserve, long prev_raise)
	{
		if(reserve != BQGlobal.eReserveBetType.RT_NONE)
		{
			if(reserve == BQGlobal.eReserveBetType.RT_FOLD)
			{
				CS_Die();
			}
			else if(reserve == BQGlobal.eReserveBetType.RT_CHECK)
			{
				CS_Check();
			}
			else if(reserve == BQGlobal.eReserveBetType.RT_CALL || 
			        reserve == BQGlobal.eReserveBetType.RT_CALLANY)
			{
				CS_Call();
			}
			else if(reserve == BQGlobal.eReserveBetType.RT_ALLIN)
			{
				CS_AllIn();
			}

			reserve = BQGlobal.eReserveBetType.RT_NONE;
			return true;
		}

		return false;
	}

	void ShowRaiseSlider(bool bshow)
	{
		raiseSlider.gameObject.SetActive(bshow);
	}

	/// <summary>
	/// Sends a preset raise amount straight away, and an amount of 0 becomes the room blind.
	/// </summary>
	public override void BettingStepBtnClicked(long raisegold)
	{
		base.BettingStepBtnClicked(raisegold);

		myRaiseGold = raisegold;

		if(myRaiseGold == 0)
		{
			myRaiseGold = BQGameMode.active.roomBlindGold;
		}

		BQGameMode.active.SendPlayerBettingEnd(netPlayerInfo, "RAISE", myRaiseGold);

		remainRaise--;
		ShowRaiseSlider(false);
		BQUtil.StopCrtn(this, bettingCrtn);
	}

	public	override void TakeResult()
	{
		BQSingleton<BQSoundManager>.Instance.PlaySfx("action_win_chip", false);
	}
	
	public override void ResultEffect(int[] score)
	{
		base.ResultEffect(score);

		if(madeEffect != null)
		{	
			if(madeEffect.gameObject.activeInHierarchy == true)
			{
				firstPipCount.enabled = false;
				secondPipCount.enabled = false;
			}
			madeEffect.gameObject.SetActive(false);
		}
	}

	public	override void OnBtn()
	{
		if(netPlayerInfo != null)
		{
			UIBaseScene.active.SendToServer_ReqProfileByUserId(netPlayerInfo.user_id);
			UIMyInfoScalePop.active.ActivePop();
		}
	}

	/// <summary>
	/// Starts the arrangement phase. It finishes any hidden reveal, disables betting, shows a timer
	/// of raise_dur seconds (7.1 without room info) and schedules ArrangeBonesTimeover to send the
	/// current order when the time runs out.
	/// </summary>
	public override void BeginArrangeBones()
	{
		if(hiddenOpener.gameObject.activeInHierarchy)
		{
			HiddenMaskOpened();
			hiddenOpener.gameObject.SetActive(false);
		}

		// 베팅버튼은 여기서 꺼준다.
		DisableBetting();

		float dur = (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null) ? BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur : 7.1f;
		timeWatch.Active(dur, true);
		chanceTracker.Active(false);

		statusballoon.Fadeout(false);

		Invoke("ArrangeBonesTimeover", dur);
	}

	public	void ArrangeBonesTimeover()
	{
		// 3구 배치창의 셋팅 버튼을 누르지 않아도 강제 배치시킨다.
		CS_SendHandsOrder();
	}

	public	void OnClickSendBoneArrange()
	{
		CS_SendHandsOrder();
	}

	/// <summary>
	/// Reports the arrangement as server slot keys, found by matching each own bone's idx. For
	/// example, ownBones ordered as server bones 2, 0, 3, 1 sends [2,0,3,1]. It then locks
	/// rearranging, marks the timer as done and cancels the pending timeout.
	/// </summary>
	public	void CS_SendHandsOrder()
	{
		if(ownBones == null || ownBones.Count == 0)
		{
			return;
		}

		bLockChangeBoneArray = true;

		List<int> servout = new List<int>();
		for(int ownidx = 0; ownidx < ownBones.Count; ownidx++)
		{
			foreach( KeyValuePair<int, BQBoneDeck.Bone> slot in serverBonesArray )
			{
				if( ownBones[ownidx].idx == slot.Value.idx )
				{
					servout.Add(slot.Key);
				}
			}
		}

		BQGameMode.active.SendConfirmHand(servout.ToArray());
		timeWatch.SetCheck(true);
		CancelInvoke("ArrangeBonesTimeover");
	}

	/// <summary>
	/// Same mapping as CS_SendHandsOrder, but it leaves the lock, the timer and the scheduled
	/// timeout untouched.
	/// </summary>
	public	void SendHandsOrder()
	{
		if(ownBones == null || ownBones.Count == 0)
		{
			return;
		}

		List<int> servout = new List<int>();
		for(int ownidx = 0; ownidx < ownBones.Count; ownidx++)
		{
			foreach( KeyValuePair<int, BQBoneDeck.Bone> slot in serverBonesArray )
			{
				if( ownBones[ownidx].idx == slot.Value.idx )
				{
					servout.Add(slot.Key);
				}
			}
		}
		BQGameMode.active.SendConfirmHand(servout.ToArray());
	}

	public override bool HaveConfirmArrange()
	{
		// Reads the arrangement timer being visible as the arrangement still being open.
		return timeWatch.gameObject.activeInHierarchy;
	}

	public override void NotifyOwnerSit(bool bdown)
	{
		base.NotifyOwnerSit(bdown);
		// Standing up returns the seat to its idle setup.
		if(!bdown)
		{
			InitToPlay();
		}
	}

	public	void OnAnybtnClicked()
	{
		timeoverFoldcount = 0;
	}

	public	override void ClearAllEffects()
	{
		base.ClearAllEffects();
		if(madeEffect != null)
			madeEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Also turns every bone graphic face down and hides it, on top of the base clearing.
	/// </summary>
	public	override void ClearOpenBones()
	{
		base.ClearOpenBones();
		foreach(BQBones b in grahpicbones)
		{
			b.SetBone(-1,-1);
			b.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Finishes any pending hidden reveal so the hand is complete before it is shown.
	/// </summary>
	public	void NotifyOpenHands()
	{
		if(hiddenOpener.gameObject.activeInHierarchy)
		{
			HiddenMaskOpened();
			hiddenOpener.gameObject.SetActive(false);
		}

		// 베팅버튼은 여기서 꺼준다.
		DisableBetting();
	}

}
