/*
 * Drives one seat's view in a four-tile betting round: portrait, nickname, chips, pot, betting
 * timer and up to four tile graphics. Seat occupancy comes through SetInfo, UpdateInfo and
 * EmptyPlayer, and SetSeatInfo sets fold state and chips. Round steps arrive as SC_ callbacks and
 * deal hooks that fill ownBones; index i of ownBones is shown by grahpicbones[i] and placed in
 * closeArranges[i] or openArranges[i]. bFold and bLockUpdateGold are inherited flags that gate
 * dealing and chip updates. Once InitToPlay has run, CheckAbnormal polls the room status and
 * forces tiles back to closed outside OPEN_HANDS.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

using SmartLocalization;

public class BQNetPlayer_Classic : BQGamePlayer
{
  public RectTransform emptyPlayer;
  public RectTransform closeCardGroup;
  public RectTransform openCardGroup;
  public Image firstPipCount;
  public Image secondPipCount;   
  public Image timeLimitGauge;
  public Image dim_die;
  /// <summary>
  /// Four tile graphics. Code that indexes this array with ownBones.Count relies on ownBones never
  /// holding more than four entries.
  /// </summary>
  public BQBones[] grahpicbones = new BQBones[4];
  /// <summary>
  /// Face-down anchor slots, one per tile index. Index 3 is the last dealt tile and is the only
  /// slot whose rotation SeatChange sets.
  /// </summary>
  public RectTransform[] closeArranges = new RectTransform[4];
  public RectTransform[] openArranges = new RectTransform[4];
  public BQHiddenBoneMask hiddenBoneMask;
  public RectTransform inPlay;
  public Image portraitImg;
  public GameObject bettingState;
  public Text bettingStateTxt;
  public RectTransform dealerMarkPos;
  public BQPotStacker potStacker;   
  /// <summary>
  /// The hand in slot order. Entries may be null placeholders added by HaveTakenThreeBones and
  /// HaveTakenLastBone. ArrangeToLeftTopOrder, RefreshOpenCard and MakeEnableComb read pips from
  /// every entry.
  /// </summary>
  public List<BQBoneDeck.Bone> ownBones = new List<BQBoneDeck.Bone>();
  /// <summary>
  /// Index in enableBonecomb of the arrangement applied last. Reset sets it back to 0.
  /// </summary>
  protected int curSelectBonecomb = 0;
  [HideInInspector]
  public UserInfo netPlayerInfo;
  public BQMadeEffect specialEffect;  
  protected Coroutine bettingCrtn;

  public BQChatBalloon chatBalloon;
  public Image profileLine;
  public BQStatusBalloon statusballoon;

  /// <summary>
  /// Candidate hand orders built by MakeEnableComb. Only Reset clears the list, so it is kept
  /// across RecursiveArrange calls within a round.
  /// </summary>
  protected List<BQBoneDeck.Bone[]> enableBonecomb = new List<BQBoneDeck.Bone[]>();  
  protected long myRaiseGold = 0;
  protected long roundRaiseGold = 0;
  /// <summary>
  /// Set by UpdatePot and cleared by PlayerGatherChipOver.
  /// </summary>
  protected long curRaisePot = 0;
  [HideInInspector]
  public sUserSeat seatInfo;

  public long curraisepot
  {
    get { return curRaisePot; }
  }

  protected long totalRoundPot = 0;
  public long totalroundpot
  {
    get { return totalRoundPot; }
  }

  public int curMyseatnum = 0;
  protected Dictionary<int, BQBoneDeck.Bone> serverBonesArray = new Dictionary<int, BQBoneDeck.Bone>();

  public RectTransform rt_gift;
  public RectTransform rt_lv;
  public BQEmptySeatMgr emptySeatmgr;

  private RectTransform portraitRect;

  public Animator resultPipAnim;
  public Image crownImg;

  /// <summary>
  /// Written by ChangeRoomstate.
  /// </summary>
  protected string lastRoomState = string.Empty;
  /// <summary>
  /// Maps room status strings to AS_ handlers. SetAbnormalStatusActions fills it from Awake.
  /// Dictionary.Add throws ArgumentException on a duplicate key, so that method must not run twice
  /// on one instance.
  /// </summary>
  private Dictionary<string, Action> abnormalstatusActions = new Dictionary<string, Action>();

  /// <summary>
  /// Puts the seat into its blank starting state. Every tile graphic is moved back under the seat
  /// root and hidden, the counters are zeroed, and the texts and overlays are cleared.
  /// </summary>
  public override void Awake()
  {
    base.Awake();
    // Cached because SpinPortrait rotates this rect every frame.
    portraitRect = portraitImg.gameObject.GetComponent<RectTransform>();
    netPlayerInfo = null;
		foreach(BQBones bone in grahpicbones)
	    {
	      bone.gameObject.SetActive(false);
        // Detaches the tile from whichever slot it was attached to, so no tile stays parented
        // under an arrange slot.
        bone.transform.SetParent(this.rectTrans);
	    }
		ownBones.Clear();
	
    	closeCardGroup.gameObject.SetActive(true);
    	potStacker.Reset();
    	potStacker.gameObject.SetActive(false);
    	dim_die.gameObject.SetActive(false);
    	timeLimitGauge.gameObject.SetActive(false);
    	firstPipCount.enabled = false;
    	secondPipCount.enabled = false;
    	totalRoundPot = 0;
    	curRaisePot = 0;
    	myRaiseGold = 0;
    	roundRaiseGold = 0;
	    if(specialEffect != null) {
	    	specialEffect.gameObject.SetActive(false);
	    }
    	nick_txt.text = string.Empty;
	    chip_txt.text = string.Empty;

      statusballoon.Active(false);

	    inPlay.gameObject.SetActive(false);
	    if(rt_gift != null)
	    	rt_gift.gameObject.SetActive(false);
	
		// A null sprite hides the crown image.
		UpdateCrown(null);
		winnerEffect.SetActive(false);
		SetAbnormalStatusActions();
		this.ClearAllEffects();
		
	}

  public override void Start()
  {
    base.Start();
  }
  /// <summary>
  /// Cancels every Invoke and InvokeRepeating scheduled on this behaviour, including
  /// PlayTimeLimitAlarm and the CheckAbnormal poll.
  /// </summary>
  public void OnDiable()
  {
    this.CancelInvoke();
  }
  /// <summary>
  /// Turns the seat into an empty seat. A player who leaves while a round is running is instead
  /// treated as folding, so their tiles fade and their info stays until a later call clears it.
  /// bFold is set so TakeBone ignores any further deals to this seat.
  /// </summary>
  public void EmptyPlayer()
  {
    // Any status other than STAND_BY, including a missing status string, counts as a running round
    // here.
    if(this.netPlayerInfo != null && BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null && BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status != "STAND_BY")
    {
      this.SC_PlayerDie();
      return;
    }
    this.ClearOwnBones();
    this.netPlayerInfo = null;
    this.emptyPlayer.gameObject.SetActive(true);
    this.inPlay.gameObject.SetActive(false);
    this.openCardGroup.gameObject.SetActive(false);
    this.closeCardGroup.gameObject.SetActive(false);
    this.bettingState.SetActive(false);
    this.dim_die.gameObject.SetActive(false);
    this.portraitImg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
    this.nick_txt.text = string.Empty;
    this.chip_txt.text = string.Empty;
    this.firstPipCount.enabled = false;
    this.secondPipCount.enabled = false;

    // The result animation scales the pip total images. They are set back to one so the next hand
    // starts at normal size.
    if(this.resultPipAnim != null)
    {
      this.resultPipAnim.enabled = false;
      this.firstPipCount.rectTransform.localScale = Vector3.one;
      this.secondPipCount.rectTransform.localScale = Vector3.one;
    }

    if(rt_gift != null)
      rt_gift.gameObject.SetActive(false);

    statusballoon.Active(false);
    potStacker.Reset();
    potStacker.gameObject.SetActive(false);
    bFold = true;

  }

  public virtual void ClearOwnBones()
  {
    this.ownBones.Clear();
  }
  /// <summary>
  /// Refreshes the name for a player already shown. A null player hands off to EmptyPlayer, which
  /// still sees the previous occupant because the base call runs first and netPlayerInfo is
  /// assigned before the null check.
  /// </summary>
  public override void UpdateInfo(UserInfo player)
  {
    base.UpdateInfo(player);
    this.netPlayerInfo = player;

    if(player == null)
    {
      this.EmptyPlayer();
      return;
    }
    this.nick_txt.text = player.nickname;

    BQUtil.AdjustLimitText(nick_txt);

    if(rt_gift != null)
      rt_gift.gameObject.SetActive(true);
  }
  /// <summary>
  /// Seats a player. If the same user_id is already here, only UpdateInfo runs, which keeps the
  /// hand, the portrait and the panels. A different user gets a full visual reset and a portrait
  /// load.
  /// </summary>
  public override void SetInfo(UserInfo player)
  {
    base.SetInfo(player);
    if(player != null)
    {

      // Identity is decided by user_id alone, not by object reference.
      if(this.netPlayerInfo != null && this.netPlayerInfo.user_id == player.user_id)
      {
        this.UpdateInfo(player);
        return;
      }

      this.ClearOwnBones();

      this.emptyPlayer.gameObject.SetActive(false);
      this.inPlay.gameObject.SetActive(true);
      this.openCardGroup.gameObject.SetActive(false);
      this.closeCardGroup.gameObject.SetActive(true);
      this.nick_txt.text = player.nickname;
      this.lv_txt.text = "Lv."+player.level.ToString();

      BQUtil.AdjustLimitText(nick_txt);

      BQSingleton<BQDataManager>.Instance.SetPortraitImage(player.user_account, player.IsFacebookUser(), player.custom_photo_url, ref this.portraitImg);

      profileLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
      if(rt_gift != null)
        rt_gift.gameObject.SetActive(true);

    }
    else
    {
      this.EmptyPlayer();
    }

    this.netPlayerInfo = player;
  }

  /// <summary>
  /// Fold state comes from isPlaying, and a seat that is not playing is dimmed. This method never
  /// removes the dim; Blind, SC_StandBy, Reset paths and RefillSuccess do that.
  /// </summary>
  public override void SetSeatInfo(sUserSeat seatinfo)
  {
    base.SetSeatInfo(seatinfo);
    this.seatInfo = seatinfo;
    bFold = !seatinfo.isPlaying;
    this.UpdatePlayerGold(seatinfo.chip);

    this.UpdateCrown(BQSingleton<BQDataManager>.Instance.spriteSet.GetTnmtCrownSprite(this.seatInfo.crown_id));

    if(!seatinfo.isPlaying)
      this.dim_die.gameObject.SetActive(true);

  }

  public virtual long GetRemainBuyinChip()
  {
    return this.seatInfo.chip;
  }

  /// <summary>
  /// Unlocks chip updates, which SC_OpenCards locked, so the closing UpdatePlayerGold can show the
  /// new total. LastWinnerList is compared against this seat's seatIndex, and the chip pulse plays
  /// at most once.
  /// </summary>
  public override void TakePrize(long prize)
  {
    base.TakePrize(prize);
    if(netPlayerInfo == null)
      return;

    bLockUpdateGold = false;
    foreach(int id in BQSingleton<BQDataManager>.Instance.LastWinnerList)
    {
      if(this.seatInfo.seatIndex == id)
      {
        this.TakePrizeEffect();
        break;
      }
    }
    this.UpdatePlayerGold(this.seatInfo.chip);
  }

  /// <summary>
  /// Starts a new hand. All four tiles are returned to the seat root and hidden before Reset
  /// rebuilds round state.
  /// </summary>
  public virtual void SC_StandBy(int dealerId)
  {
    foreach(BQBones bone in this.grahpicbones)
    {
      bone.AttachTo(this.rectTrans);
      bone.gameObject.SetActive(false);
		}

		this.Reset(); 
		
    this.dim_die.gameObject.SetActive(false);
    this.bLockUpdateGold = false;
  }
  public override void Blind(long gold)
  {
    base.Blind(gold);
    this.dim_die.gameObject.SetActive(false);
  }

  /// <summary>
  /// ownBones.Count is the slot for the incoming tile. For example, the second call has Count 1, so
  /// it uses grahpicbones[1] and slot [1], and Count becomes 2. Deals are ignored when folded or
  /// when four tiles are held. A hidden or null tile goes face down to a closed slot. The local
  /// player's tiles go face up to open slots, except the fourth, which gets pips -1,-1. Other
  /// players get face-down tiles in open slots.
  /// </summary>
  public override void TakeBone(BQBoneDeck.Bone bone, bool bHidden = false)
  {
    if(bFold || ownBones.Count == 4)
      return;

    grahpicbones[ownBones.Count].gameObject.SetActive(true);

    if(bHidden || bone == null)
    {
      grahpicbones[ownBones.Count].SetBone(-1, -1);
      // The flag passed fourth is true only for the fourth tile, Count 3.
      grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, closeArranges[ownBones.Count], ownBones.Count == 3, netPlayerInfo.IsItMe));
    }
    else
    {
      if(netPlayerInfo != null && netPlayerInfo.IsItMe)
      {
        if(ownBones.Count == 3)
        {
          grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(-1, -1, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, false));
        }
        else
        {
          grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(bone.uppip, bone.downpip, BQGameMode.active.dealStart, openArranges[ownBones.Count], true, true));
        }
      }
      else
      {
        grahpicbones[ownBones.Count].SetBone(-1, -1);
        grahpicbones[ownBones.Count].StartCoroutine(grahpicbones[ownBones.Count].DealingCrtn(BQGameMode.active.dealStart, openArranges[ownBones.Count], ownBones.Count == 3, false));
      }
    }
    // Appended after the graphic is set up, so the index used above matches the new entry's
    // position.
    ownBones.Add(bone);
  }

  public virtual void DealThreeBoneStart()
  {
    serverBonesArray.Clear();
  }
  /// <summary>
  /// Spreads whichever of the first three tiles are visible. For the local player it then puts the
  /// best pair first, which needs real tiles in ownBones rather than null placeholders.
  /// </summary>
  public virtual void DealThreeBoneFinish()
  {
    if(netPlayerInfo == null)
      return;

    for(int i = 0; i < 3; i++)
    {
      if(grahpicbones[i].gameObject.activeInHierarchy)
        grahpicbones[i].StartCoroutine(grahpicbones[i].SpreadCloseCard());
    }
    if(netPlayerInfo != null && netPlayerInfo.IsItMe)
    {
      ArrangeToLeftTopOrder();
    }
  }
  /// <summary>
  /// Rebuilds the state of three tiles already dealt face down. The null placeholders keep Count at
  /// 3, so the next HaveTakenLastBone or TakeBone lands in slot 3.
  /// </summary>
  public virtual void HaveTakenThreeBones()
  {
    ownBones.Clear();
    for(int i = 0; i < 3; i++)
    {
      grahpicbones[i].gameObject.SetActive(true);
      grahpicbones[i].SetBone(-1, -1);
      grahpicbones[i].AttachTo(closeArranges[i]);
      ownBones.Add(null);
    }
  } 
  public virtual void HaveTakenLastBone()
  {
    grahpicbones[3].gameObject.SetActive(true);
    grahpicbones[3].SetBone(-1, -1);
    grahpicbones[3].AttachTo(closeArranges[3]);
    ownBones.Add(null);
  }
  public virtual void DealLastBoneStart()
  {
    statusballoon.Fadeout(false);
  }
  public virtual void DealLastBoneFinish()
  {
  }

  public override void HiddenMaskOpened()
  {
  }

  /// <summary>
  /// Moves the pair with the highest (sum of unitsPipCount) mod 10 to the front and keeps the other
  /// tiles in their original order. Ties keep the first pair found because the comparison is
  /// strict. For example, units 7,5,2 give pair scores 2, 9 and 7, so the order becomes 7,2,5. If
  /// every pair scores 0, indices 0 and 1 stay first.
  /// </summary>
  public void ArrangeToLeftTopOrder()
  {
    if(this.ownBones == null || this.ownBones.Count == 0)
      return;
    int maxValue = 0;
    int max_first = 0;
    int max_second = 1;
    int curValue = 0;

    for(int a = 0; a < this.ownBones.Count - 1; a++)
    {
      for(int b = a + 1; b < this.ownBones.Count; b++)
      {
        curValue = (this.ownBones[a].unitsPipCount + this.ownBones[b].unitsPipCount) % 10;
        if(maxValue < curValue)
        {
          max_first = a;
          max_second = b;
          maxValue = curValue;
        }
      }
    }
    // Copied before Clear because the list is rebuilt from this snapshot.
    BQBoneDeck.Bone[] newArrange = this.ownBones.ToArray();
    this.ownBones.Clear();

    this.ownBones.Add(newArrange[max_first]); 
    this.ownBones.Add(newArrange[max_second]); 

    for(int a = 0; a < newArrange.Length; a++)
    {
      if(a != max_first && a != max_second)
        this.ownBones.Add(newArrange[a]);   
    }
    this.RefreshOpenCard();
  }

  /// <summary>
  /// Writes each tile's pips into its graphic and shows the pair totals. The first total appears
  /// once three or more tiles are held, and the second only with four. For example, units 8 and 6
  /// give 14 % 10 = 4.
  /// </summary>
  public void RefreshOpenCard()
  {
    for(int a = 0; a < this.ownBones.Count; a++)
    {
      grahpicbones[a].SetBone(this.ownBones[a].uppip, this.ownBones[a].downpip);
    }

    if(this.ownBones.Count > 2)
    {
      int firstTotal = (this.ownBones[0].unitsPipCount + this.ownBones[1].unitsPipCount) % 10;
      this.firstPipCount.enabled = true;
      this.firstPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(firstTotal);
      if(this.ownBones.Count == 4)
      {
        int secondTotal = (this.ownBones[2].unitsPipCount + this.ownBones[3].unitsPipCount) % 10;
        this.secondPipCount.enabled = true;
        this.secondPipCount.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTotalPipcountNum(secondTotal);
      }
    }
  }

  public virtual void ChangeOpenBoneArray()
  {
  }
  /// <summary>
  /// Applies the next stored arrangement to ownBones, building the list on first use. The index is
  /// incremented before it is applied, so the first call after Reset uses entry 1 and wraps to 0
  /// after the last entry. It does not redraw the tiles; RefreshOpenCard does that.
  /// </summary>
  public void RecursiveArrange()
  {
    if(this.enableBonecomb.Count == 0)
      MakeEnableComb();

    if(this.enableBonecomb.Count == 0)
      return;

    this.curSelectBonecomb++;
    if(this.curSelectBonecomb >= this.enableBonecomb.Count)
      this.curSelectBonecomb = 0;

    // The list is only rebuilt when it is empty. If it was built for three tiles and a fourth has
    // since arrived, lengths 3 and 4 differ and nothing changes.
    if(this.enableBonecomb[curSelectBonecomb].Length != this.ownBones.Count)
      return;
    int ownboneCount = this.ownBones.Count;
    this.ownBones.Clear();
    for(int a = 0; a < ownboneCount; a++)
    {
      this.ownBones.Add(enableBonecomb[curSelectBonecomb][a]);
    }
  }
  /// <summary>
  /// For each pair (a,b), forms the order [a, b, remaining tiles in original order]. With three
  /// tiles, all three orders are kept. With four, an order is kept only if the front pair's score
  /// is at least the back pair's. Each split appears both ways round, so 3 to 6 orders are kept.
  /// Fewer than three tiles yields none.
  /// </summary>
  public void MakeEnableComb()
  {
  
    List<BQBoneDeck.Bone> makecomb = new List<BQBoneDeck.Bone>();
  
    this.enableBonecomb.Clear();
    for(int a = 0; a < this.ownBones.Count - 1; a++)
    {
      for(int b = a + 1; b < this.ownBones.Count; b++)
      {
        makecomb.Clear();
        makecomb.Add(this.ownBones[a]); 
        makecomb.Add(this.ownBones[b]); 
        for(int c = 0; c < this.ownBones.Count; c++)
        {
          if(c != a && c != b)
            makecomb.Add(this.ownBones[c]); 
        }
        if((this.ownBones.Count == 4 && ((makecomb[0].unitsPipCount + makecomb[1].unitsPipCount) % 10) >= ((makecomb[2].unitsPipCount + makecomb[3].unitsPipCount) % 10)) || this.ownBones.Count == 3)
        {
          BQBoneDeck.Bone[] newArrange = new BQBoneDeck.Bone[this.ownBones.Count];
          for(int i = 0; i < newArrange.Length; i++)
            newArrange[i] = makecomb[i];
         
          enableBonecomb.Add(newArrange);
        }
      }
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
  /// <summary>
  /// The timer lasts 8 seconds unless room info supplies raise_dur. The coroutine handle is kept so
  /// PlayerBettingEnd, SC_PlayerDie and OpenCard can stop it.
  /// </summary>
  public override void SC_PlayerBettingStart(long prev_raise)
  {
    base.SC_PlayerBettingStart(prev_raise);
    roundRaiseGold = prev_raise;

    float betting_dur = 8;
    if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
      betting_dur = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.raise_dur;
    bettingCrtn = StartCoroutine(this.PlayerBettingCrtn(betting_dur, prev_raise));
  }
  public virtual void OtherPlayerBettingEnd(int betterid, int nextplayerid, string strBetType, long raiseGold)
  {
  }
  public virtual void OtherPlayerBettingStart(int betterid, long raiseGold)
  {
  }
  public virtual bool ManageBettingReservation(BQGlobal.eReserveBetType reserve, long raiseGold)
  {
    return false;
  }
  /// <summary>
  /// Drains the gauge from 1 to 0 over dur seconds and schedules the alarm 3 seconds before the
  /// end, but only when dur exceeds 3. With dur 8, the alarm fires at 5 s and the fill is 0.75 at 2
  /// s. The alarm is cancelled by PlayerBettingEnd, not here.
  /// </summary>
  private IEnumerator PlayerBettingCrtn(float dur, long prev_gold)
  {
    float fElapse = 0f;
    this.timeLimitGauge.fillAmount = 1;
    this.timeLimitGauge.gameObject.SetActive(true);
    StartCoroutine(this.SpinPortrait());
    
    if(dur - 3 > 0)
    Invoke("PlayTimeLimitAlarm", dur - 3);

    while(fElapse < dur)
    {
      this.timeLimitGauge.fillAmount = 1 - (fElapse / dur);
      fElapse += Time.deltaTime;
      yield return null;
    }

    this.timeLimitGauge.gameObject.SetActive(false);
  }
  /// <summary>
  /// Flips the portrait about its Y axis at 400 degrees per second. It turns from 0 to 89 degrees
  /// while darkening, then from -90 back to 0 while brightening. Color.white * f scales alpha too,
  /// so alpha is forced back to 1. At 44.5 degrees f is 0.5, a mid grey.
  /// </summary>
  IEnumerator SpinPortrait()
  {
    Color newcol = Color.white;
    Vector3 newrot = Vector3.zero;
    float speed = 400;

    while(newrot.y < 89)
    {
      newrot.y += Time.deltaTime * speed;
      
      newcol = Color.white * (1f - (newrot.y / 89));
      newcol.a = 1;
      portraitImg.color = newcol;

      portraitRect.localEulerAngles = newrot;
      yield return null;
    }
    // The second half starts edge-on from the opposite side, so the turn reads as one continuous
    // flip.
    newrot.y = -90;
    portraitRect.localEulerAngles = newrot;

    while(newrot.y < -1)
    {
      newrot.y += Time.deltaTime * speed;

      // Since y is negative, the factor is 1 + y/90: black at -90 and nearly white at -1.
      newcol = Color.white * (1f - (newrot.y / -90));
      newcol.a = 1;
      portraitImg.color = newcol;

      portraitRect.localEulerAngles = newrot;
      yield return null;
    }

    newrot.y = 0;
    portraitRect.localEulerAngles = newrot;
    portraitImg.color = Color.white;
    yield return null;
  }

  void PlayTimeLimitAlarm()
  {
    BQSingleton<BQSoundManager>.Instance.PlaySfx("alarm_3sec");
  }
  /// <summary>
  /// Ends the visible turn by hiding the gauge, cancelling the alarm and showing lastBettingType.
  /// Callers must set that label first. Unity cannot start a coroutine on an inactive object, hence
  /// the activeInHierarchy check.
  /// </summary>
  public override void PlayerBettingEnd()
  {
    base.PlayerBettingEnd();
    this.timeLimitGauge.gameObject.SetActive(false);
    CancelInvoke("PlayTimeLimitAlarm");
    if(gameObject.activeInHierarchy)
      StartCoroutine(this.ShowBettingStateCrtn());
    BQUtil.StopCrtn(this, bettingCrtn);
  }
  IEnumerator ShowBettingStateCrtn()
  {
    this.statusballoon.UpdateBettingStatus(this.lastBettingType);

    yield return null;
  }

  /// <summary>
  /// bBet selects the BET label over RAISE. The label is set before PlayerBettingEnd because the
  /// balloon reads it there.
  /// </summary>
  public override void SC_PlayerRaise(long gold, bool bBet = false)
  {
    base.SC_PlayerRaise(gold, bBet);
    if(bBet){
      lastBettingType = "BET";
    }
    else{
      lastBettingType = "RAISE";
    }
    this.PlayerBettingEnd();
  }


  public override void SC_PlayerAllIn()
  {
    base.SC_PlayerAllIn();
    lastBettingType = "ALLIN";
    this.PlayerBettingEnd();
  }
  public override void SC_PlayerCall(long gold)
  {
    base.SC_PlayerCall(gold);
    lastBettingType = "CALL";
    this.PlayerBettingEnd();
  }
  public override void SC_PlayerCheck()
  {
    base.SC_PlayerCheck();
    lastBettingType = "CHECK";
    this.PlayerBettingEnd();
  }

  /// <summary>
  /// Marks the fold and fades each visible tile with a 0.15 s stagger per index, so tile 3 starts
  /// at 0.45 s.
  /// </summary>
  public override void SC_PlayerDie()
  {
    base.SC_PlayerDie();
    BQUtil.StopCrtn(this, bettingCrtn);
    this.timeLimitGauge.gameObject.SetActive(false);
    this.dim_die.gameObject.SetActive(true);
    for(int i = 0; i < grahpicbones.Length; i++)
    {
      if(grahpicbones[i].gameObject.activeInHierarchy)
        grahpicbones[i].StartCoroutine(grahpicbones[i].FadeoutCrtn(i * 0.15f));
    }
    
    lastBettingType = "FOLD";
    this.PlayerBettingEnd();
    statusballoon.Fadeout(true);
  }

  public void RefreshGold_Pot()
  {
    if(this.netPlayerInfo == null)
      return;
  }

  /// <summary>
  /// Clears the label for players still in, so the next betting round starts blank. Folded seats
  /// keep FOLD.
  /// </summary>
  public override void PlayerRaiseTurnOver()
  {
    base.PlayerRaiseTurnOver();

    if(!bFold)
      this.lastBettingType = string.Empty;
  }

  public override void PlayerGatherChipOver()
  {
    base.PlayerGatherChipOver();
    curRaisePot = 0;
    potStacker.gameObject.SetActive(false);
  }
  
  /// <summary>
  /// Sets faces and totals with RefreshOpenCard first, then animates each visible tile from its
  /// closed slot to its open slot. Any running betting timer is also stopped.
  /// </summary>
  public override void OpenCard()
  {
    base.OpenCard();
    this.openCardGroup.gameObject.SetActive(true);
    this.RefreshOpenCard();
    for(int i = 0; i < ownBones.Count; i++)
    {
      if(grahpicbones[i].gameObject.activeInHierarchy)
        grahpicbones[i].StartCoroutine(grahpicbones[i].DealingCrtn(closeArranges[i], openArranges[i], true, false, true));
    }

    this.timeLimitGauge.gameObject.SetActive(false);
    CancelInvoke("PlayTimeLimitAlarm");
    BQUtil.StopCrtn(this, bettingCrtn);
  }

  /// <summary>
  /// Rebuilds the hand from the server's open list and reveals it. Gold updates are then locked so
  /// the chip text holds until TakePrize unlocks it.
  /// </summary>
  public override void SC_OpenCards(List<int[]> opens, int[] score)
  {
    if(opens == null || opens.Count == 0)
    {
      BQUtil.DebugLog("== SC_OpenCards  opens invalid ==" + opens);
      return;
    }
    base.SC_OpenCards(opens, score);
    BQSingleton<BQSoundManager>.Instance.PlaySfx("action_distribute_card");

    ownBones.Clear();
    {
      BQBoneDeck.Bone bone;
      for(int i = 0; i < opens.Count; i++)
      {
        // Each entry is read as element 1 then element 0, the same order SetState_OpenCards passes
        // to SetBone.
        bone = BQSingleton<BQBoneDeck>.Instance.GetBone(opens[i][1], opens[i][0]);
        ownBones.Add(bone);
      }
    }

    OpenCard();
    ResultEffect(score);
    statusballoon.Active(false);
    this.bLockUpdateGold = true;
  }

  /// <summary>
  /// Fully resets the seat and stops every coroutine. CheckAbnormal then starts polling every 0.1 s
  /// after a 5 s delay.
  /// </summary>
  public virtual void InitToPlay()
  {
    StopAllCoroutines();
    // If a player sits here during a running round, this goes through SC_PlayerDie rather than
    // blanking the seat.
    EmptyPlayer();
		foreach(BQBones bone in grahpicbones)
	    {
	      bone.gameObject.SetActive(false);
    	bone.transform.SetParent(this.rectTrans);
	    }
    ClearOwnBones();

    	closeCardGroup.gameObject.SetActive(true);
    	potStacker.Reset();
    	potStacker.gameObject.SetActive(false);
    	dim_die.gameObject.SetActive(false);
    	timeLimitGauge.gameObject.SetActive(false);
    	firstPipCount.enabled = false;
    	secondPipCount.enabled = false;
    	totalRoundPot = 0;
    	curRaisePot = 0;
    	myRaiseGold = 0;
    	roundRaiseGold = 0;
	    if(specialEffect != null) 
	    {
	    	specialEffect.gameObject.SetActive(false);
	    }
    	nick_txt.text = string.Empty;
	    chip_txt.text = string.Empty;

      statusballoon.Active(false);
        	
     if(this.resultPipAnim != null)
     {
      this.resultPipAnim.enabled = false;
      this.firstPipCount.rectTransform.localScale = Vector3.one;
      this.secondPipCount.rectTransform.localScale = Vector3.one;
     }
 
    InvokeRepeating("CheckAbnormal", 5, 0.1f);
  }

  /// <summary>
  /// An occupied seat returns to round-start state. Clearing bFold lets TakeBone accept tiles, and
  /// clearing enableBonecomb makes RecursiveArrange rebuild from the new hand. An unoccupied seat
  /// goes through EmptyPlayer.
  /// </summary>
  public virtual void Reset() // for standby
  {
    StopAllCoroutines();
    if(netPlayerInfo != null)
    {
      this.emptyPlayer.gameObject.SetActive(false);
      inPlay.gameObject.SetActive(true);
      this.ClearOwnBones();
      openCardGroup.gameObject.SetActive(false);
      closeCardGroup.gameObject.SetActive(true);
      
      potStacker.gameObject.SetActive(false);
      if(specialEffect != null)
        specialEffect.gameObject.SetActive(false);

      bettingState.SetActive(false);
      totalRoundPot = 0;
      curRaisePot = 0;
      myRaiseGold = 0;
      roundRaiseGold = 0;
      firstPipCount.enabled = false;
      secondPipCount.enabled = false;
      bFold = false;
    
      enableBonecomb.Clear();
      curSelectBonecomb = 0;

    }
    else
    {
      EmptyPlayer();
        
    }
    
    timeLimitGauge.gameObject.SetActive(false);

    winnerEffect.SetActive(false);

    if(this.resultPipAnim != null)
    {
      this.resultPipAnim.enabled = false;
      this.firstPipCount.rectTransform.localScale = Vector3.one;
      this.secondPipCount.rectTransform.localScale = Vector3.one;
    }

    statusballoon.Active(false);

  }
  /// <summary>
  /// remainRaise is inherited.
  /// </summary>
  bool CanRaise()
  {
      return remainRaise > 0;
  }
  public virtual void UpdateGold_Pot(long gold, long pot)  // called by system message
  {
    UpdatePlayerGold(gold);
    UpdatePot(pot);
  }  
  public override void UpdatePlayerGold(long gold)
  {
    if(bLockUpdateGold || !gameObject.activeInHierarchy)
      return;

  if(curPlayerGold != gold)
    StartCoroutine(UpdatePlayerChipCrtn(gold));
  else
    chip_txt.text = gold > 0 ? BQUtil.ConvertGoldstring(gold) : "$0";
    curPlayerGold = gold;
  }
  /// <summary>
  /// Counts up over about 1 s. Mathf.Lerp clamps elapse to 1, so 1000 to 3000 shows 2000 at 0.5 s.
  /// The exact value stays for 0.5 s before switching to the ConvertGoldstring format. Format "#,#"
  /// prints nothing for zero, so zero and negative values show "$0".
  /// </summary>
  public override IEnumerator UpdatePlayerChipCrtn(long newchip)
  {
    float elapse = 0f;
    long delta = newchip - curPlayerGold;
    long startchip = curPlayerGold;
    long shownchip = 0;
    while(elapse <= 1f)
    {
      shownchip = startchip + (long)(delta * Mathf.Lerp(0f, 1f, elapse));
      elapse += Time.deltaTime;
      chip_txt.text = shownchip > 0 ?  "$" + shownchip.ToString("#,#") : "$0";

      yield return null;
    }
    chip_txt.text = newchip > 0 ? "$" + newchip.ToString("#,#") : "$0";
    
    yield return new WaitForSeconds(0.5f);

    chip_txt.text = BQUtil.ConvertGoldstring(newchip);

 
    yield return null;
  }
  /// <summary>
  /// Only a positive pot is shown. Zero or negative leaves both the stacker and curRaisePot
  /// unchanged.
  /// </summary>
  public virtual void UpdatePot(long pot)
  {
    if(pot > 0)
    {
      potStacker.gameObject.SetActive(true);
      potStacker.StartCoroutine(potStacker.SetPotCrtn(pot));
      curRaisePot = pot;
    }
  } 
  /// <summary>
  /// A seat counts as alive only when it is occupied, marked playing, and its user_id appears among
  /// the room's current seats.
  /// </summary>
  public override bool IsAlive()
  {
    if(netPlayerInfo == null)
      return false;
    if(!seatInfo.isPlaying)
      return false;
    bool found = false;

    List<sUserSeat> currentGameUser = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();
    foreach(sUserSeat seat in currentGameUser)
    {
      if(seat.userId == netPlayerInfo.user_id)
      {
        found = true;
        break;
      }
    }
    if(!found)
      return false;
    return true;
  }
  /// <summary>
  /// The loop bound is Length-1, so only the first three tiles are placed face down. The fourth
  /// slot is left alone.
  /// </summary>
  public void SetState_FirstBet(long pot)
  {
    this.closeCardGroup.gameObject.SetActive(true);
    this.openCardGroup.gameObject.SetActive(false);

    for(int i = 0; i < this.closeArranges.Length-1;i++)
    { 
      grahpicbones[i].SetBone(-1, -1);
      grahpicbones[i].AttachTo(closeArranges[i]);
    }

  }
  public void SetState_LastBet(long pot)
  {
    this.closeCardGroup.gameObject.SetActive(true);
    this.openCardGroup.gameObject.SetActive(false);

    for(int i = 0; i < this.closeArranges.Length;i++)
    { 
      grahpicbones[i].SetBone(-1, -1);
      grahpicbones[i].AttachTo(closeArranges[i]);
    }

  }
  /// <summary>
  /// opens needs at least as many entries as openArranges, which is four.
  /// </summary>
  public void SetState_OpenCards(List<int[]> opens, long pot)
  {
    this.closeCardGroup.gameObject.SetActive(false);
    this.openCardGroup.gameObject.SetActive(true);

    for(int i = 0 ; i < this.openArranges.Length; i++)
    {
      grahpicbones[i].SetBone(opens[i][1], opens[i][0]);
      grahpicbones[i].AttachTo(openArranges[i]);
    }
  }
  public Vector3 GetDealerMarkPos()
  {
    return dealerMarkPos.position;
  }

  /// <summary>
  /// The item popup opens only for an occupied seat when the local user is not a spectator.
  /// Otherwise an error message is shown.
  /// </summary>
  public virtual void OnBtn()
  {
    if(netPlayerInfo != null && BQGameMode.active != null && !BQGameMode.active.IsOwnerSpectator())
    {
      UITableItemSelectPop.active.ActivePop();
      UITableItemSelectPop.active.SetInfo(this.seatInfo.seatIndex);
    }
    else
    {
      UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.CannotGift"));
    }
 
  }

  public Vector3 GetHighlightPos()
  {
    return potStacker.rt.position;
  }
  public bool HasPot()
  {
    return potStacker.gameObject.activeInHierarchy;
  }

  /// <summary>
  /// A score of 9 and 9 selects DOUBLE. Otherwise score[0] codes 200 to 500 select the other
  /// effects. score[1] is read only when score[0] is 9. Any other code shows nothing.
  /// </summary>
  public override void ResultEffect(int[] score)
  {
    base.ResultEffect(score);
    if(specialEffect == null)
      return;
    eChance chance = eChance.NONE;
  
    if(score[0] == 9 && score[1] == 9)
      chance = eChance.DOUBLE;
    else
    {
      switch(score[0])
      {
        case 200: chance = eChance.HIGH_CARDS; break;
        case 300: chance = eChance.LOW_CARDS; break;
        case 400: chance = eChance.TWINS; break;
        case 500: chance = eChance.SIXDEVIL; break;
      }
    }

    if(chance == eChance.NONE)
      return;

    specialEffect.Active(chance);

  }

  /// <summary>
  /// The base result is discarded. The answer depends only on netPlayerInfo.user_id.
  /// </summary>
  public override bool SameUser(int id)
  {
    base.SameUser(id);
    if(netPlayerInfo != null && netPlayerInfo.user_id == id)
      return true;
    return false;
  }

  public void ShowChatBalloon(string strMsg)
  {
    chatBalloon.Show(strMsg);
  }
  
  public virtual void BeginArrangeBones()
  {
    statusballoon.UpdateSubmitStatus(false);
  }
  public virtual void SC_ConfirmHandsOrder()
  {
    statusballoon.UpdateSubmitStatus(true);
  }
  public virtual bool HaveConfirmArrange()
  {
    return statusballoon.HaveDone();
  }

  public virtual void OnInviteFriend()
  {
    if(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator == false)
      UIHudView.active.uiInvitePlayerPan.Show();

  }
  public virtual void OnSitdown()
  {
    if(BQSingleton<BQDataManager>.Instance.myUserInfo.is_spectator)
    {
      BQGameMode.active.SendToServer_SitDown(this);
    }
  }

  /// <summary>
  /// Requests the seat user's profile and opens the local player's popup or the other-user popup,
  /// depending on IsItMe.
  /// </summary>
  public void OnGiftBtn()
  {
    if(netPlayerInfo != null)
    {
      UIBaseScene.active.SendToServer_ReqProfileByUserId(this.netPlayerInfo.user_id);
      if(netPlayerInfo.IsItMe)
      {
            UIMyInfoScalePop.active.ActivePop();
      }
      else
      {
            UIOtherUserInfoPop.active.ActivePop();
      }
    }
  }
  public virtual void OnProfileBtn()
  {
    if(netPlayerInfo != null)
    {
      UIBaseScene.active.SendToServer_ReqProfileByUserId(this.netPlayerInfo.user_id);
      if(netPlayerInfo.IsItMe)
      {
            UIMyInfoScalePop.active.ActivePop();
      }
      else
      {
            UIOtherUserInfoPop.active.ActivePop();
      }
    }
  }

  /// <summary>
  /// Applies a saved layout field for field, mirroring SaveObjectTransformInfo. Only the fourth
  /// closed slot also receives a rotation.
  /// </summary>
  public void SeatChange(sPlayerObjectsPosInfo transinfo)
  {
    this.rectTrans.position = transinfo.root_wp;
    if(rt_gift != null)
    {
      this.rt_gift.localPosition = transinfo.gift_lp;
      this.rt_gift.localScale = transinfo.gift_ls;
    }
    this.rt_lv.localPosition = transinfo.lv_lp;
    
    dealerMarkPos.anchoredPosition = (Vector2)transinfo.dealermark_ancpos;

    chatBalloon.SeatChange(transinfo);
    statusballoon.SeatChange(transinfo);

    potStacker.SeatChange(transinfo);

    
    closeArranges[0].localPosition = transinfo.close1_lp;
    closeArranges[1].localPosition = transinfo.close2_lp;
    closeArranges[2].localPosition = transinfo.close3_lp;
    closeArranges[3].localPosition = transinfo.close4_lp;
    closeArranges[3].localRotation = transinfo.close4_lr;

  }

  /// <summary>
  /// The parameter is passed by ref so the caller's variable is filled in place. The gift fields
  /// are left untouched when rt_gift is absent.
  /// </summary>
  public void SaveObjectTransformInfo(ref sPlayerObjectsPosInfo save)
  {

    save.root_wp = this.rectTrans.position;
    if(rt_gift != null)
    {
      save.gift_lp = this.rt_gift.localPosition;
      save.gift_ls = this.rt_gift.localScale;
    }
    save.lv_lp = this.rt_lv.localPosition;
    
    save.dealermark_ancpos = (Vector3)dealerMarkPos.anchoredPosition;
    chatBalloon.SaveObjectTransformInfo(ref save);
    statusballoon.SaveObjectTransformInfo(ref save);
    potStacker.SaveObjectTransformInfo(ref save);
    
    save.close1_lp = closeArranges[0].localPosition;
    save.close2_lp = closeArranges[1].localPosition;
    save.close3_lp = closeArranges[2].localPosition;
    save.close4_lp = closeArranges[3].localPosition;
    save.close4_lr = closeArranges[3].localRotation;

  }

  public virtual void NotifyOwnerSit(bool bdown)
  {
    if(emptySeatmgr != null)
      emptySeatmgr.ChangeState(bdown);
  }

  /// <summary>
  /// Dims this seat when its user sits while a round is running, meaning any status other than
  /// STAND_BY.
  /// </summary>
  public virtual void NotifyPlayerSit(int id, bool bdown)
  {
    if(netPlayerInfo != null && netPlayerInfo.user_id == id)
    {
      this.dim_die.gameObject.SetActive(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status != "STAND_BY");
    }
  }

	/// <summary>
	/// Chains three 0.1 s tweens on the chip text: squash to 1.4 by 0.7, stretch to 0.85 by 1.2 at
	/// 0.1 s, and back to 1 at 0.2 s. Reusing scale is fine because each call receives its own copy
	/// of the Vector3.
	/// </summary>
	public virtual void TakePrizeEffect()
	{		
		chip_txt.rectTransform.localScale = Vector3.one;
		Vector3 scale = new Vector3();
		scale.x = 1.4f;
		scale.y = 0.7f;
		scale.z = 1f;
		LeanTween.scale(chip_txt.gameObject, scale, 0.1f).setEase(LeanTweenType.easeOutQuad);
		scale.x = 0.85f;
		scale.y = 1.2f;
		LeanTween.scale(chip_txt.gameObject, scale, 0.1f).setEase(LeanTweenType.easeOutQuad).setDelay(0.1f);

		LeanTween.scale(chip_txt.gameObject, Vector3.one, 0.1f).setEase(LeanTweenType.easeInQuad).setDelay(0.2f);
	}
	
	/// <summary>
	/// Skipped while a special effect is showing, so the two never overlap. Each WinType picks an
	/// animation clip; other types enable the animator without playing a clip.
	/// </summary>
	public override void NotifyWin(int type)
	{
		base.NotifyWin(type);
		if(resultPipAnim == null || (specialEffect != null && specialEffect.gameObject.activeInHierarchy))
      return;

      resultPipAnim.enabled = true;

	    switch (type)
	    {
	      case (int)BQConstants.WinType.WIN: {resultPipAnim.Play("score_fx_both", 0, 0f);break;}
        case (int)BQConstants.WinType.FIRSTWIN: {resultPipAnim.Play("score_fx_left", 0, 0f);break;}
        case (int)BQConstants.WinType.SECONDWIN: {resultPipAnim.Play("score_fx_right", 0, 0f);break;}
	    }


	}

	public virtual void ClearAllEffects()
	{
		winnerEffect.SetActive(false);
		if(specialEffect != null)
			specialEffect.gameObject.SetActive(false);
	}

	public virtual void ClearOpenBones()
	{
		this.openCardGroup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Polled every 0.1 s. Outside OPEN_HANDS, it moves tiles back to the closed group and clears
	/// effects. Without room info it does nothing.
	/// </summary>
	public virtual void CheckAbnormal()
	{
		if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null && BQSingleton<BQDataManager>.Instance.curGameRoomInfo.game_status != "OPEN_HANDS") 
		{
			if(openCardGroup.gameObject.activeInHierarchy)
			{
				openCardGroup.gameObject.SetActive(false);
				closeCardGroup.gameObject.SetActive(true);
			}
			this.ClearAllEffects();
		}

	}

	public virtual void ChangeRoomstate(string newstate)
	{
		lastRoomState = newstate;
	}
	 /// <summary>
	 /// Registers one handler per room status string; AS_Standby and AS_Blind clear effects and
	 /// open tiles.
	 /// </summary>
	 public virtual void SetAbnormalStatusActions()
	 {
		 this.abnormalstatusActions.Add("STAND_BY", this.AS_Standby );
		 this.abnormalstatusActions.Add("BLIND", this.AS_Blind );
		 this.abnormalstatusActions.Add("DEAL_HANDS", this.AS_DealThreeCards );
		 this.abnormalstatusActions.Add("FIRST_BET", this.AS_FirstBetting );
		 this.abnormalstatusActions.Add("DEAL_LAST", this.AS_DealLastCard );
		 this.abnormalstatusActions.Add("LAST_BET", this.AS_LastBetting );
		 this.abnormalstatusActions.Add("CONFIRM_HAND", this.AS_ConfirmHands );
		 this.abnormalstatusActions.Add("OPEN_HANDS", this.AS_OpenHands );
		 
		 
	 }
	 
	 public virtual void AS_Standby(){
		 this.ClearAllEffects();
		 this.ClearOpenBones();
		 
	 }
	 public virtual void AS_Blind(){
		 this.AS_Standby();
	 }
	 public virtual void AS_DealThreeCards(){  }
	 public virtual void AS_FirstBetting(){ }
	 public virtual void AS_DealLastCard(){  }
	 public virtual void AS_LastBetting(){  }
	 public virtual void AS_ConfirmHands(){ }
	 public virtual void AS_OpenHands(){ }


	public virtual void LastBettingStart()
	{
		
	}
	
    public virtual void PlayerLevelup(int newlv)
    {
  		this.lv_txt.text = "Lv."+ newlv.ToString();
    }
  	public virtual void RefillSuccess()
  	{
      this.dim_die.gameObject.SetActive(false);
    }
     
     /// <summary>
     /// A null sprite disables the image. Seats without a crown image ignore the call.
     /// </summary>
     public void UpdateCrown(Sprite spr)
     {
       if(crownImg != null)
       {
         this.crownImg.enabled = (spr != null);
         this.crownImg.sprite = spr;
       }
     }
}
