/*
 * Drives a prize-wheel popup whose spins are limited by a daily spin count and a ticket balance.
 * The server answers a spin request with the prize slot, the win amount and a level-up flag, and
 * the wheel then animates to land on that slot before the payout is shown. SetInfo seeds the
 * labels and the chip baseline and calls ReadyToWheel. OnStartWheel checks spins and tickets and
 * sends the request, and SpinResult stores the answer and starts the spin coroutines.
 * StartWheelCrtn, WheelingCrtn and StopWheelCrtn share curwheelspeed and bwheeling, and
 * CheckStopperAnim and StopperTweenCrtn read the same speed to move the pointer. ResultCrtn plays
 * the effects, counts up the chips, applies any level change and ends with ReadyToWheel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class UIMinigameWheelPop : UIBasePop
{
    /// <summary>
    /// Set in Awake to the latest instance, giving other code a static handle to this popup.
    /// </summary>
    public static UIMinigameWheelPop active;

	/// <summary>
	/// Turned around z, and clockwise motion lowers eulerAngles.z. The landing math in
	/// StopWheelCrtn assumes 20-degree slots.
	/// </summary>
	public RectTransform wheel;
    /// <summary>
    /// Pointer that flicks as slot edges pass. Its z angle reads back in 0 to 360 form, so a
    /// deflection the other way shows as a value near 360.
    /// </summary>
    public RectTransform stopper;
    public GameObject spinbtnGO;
    public GameObject stopbtnGO;
    public Button spinbtn;
    public Button stopbtn;
    public Animator stopbtnanim;

    public Text wheellvtxt;
    public Text basepottxt;
    public Text multipletxt;
    public Text mychiptxt;
    public Text todayspintxt;
    public Text bettxt;
    public Text credittxt;

    public Animator spinbtnAnim;
    public Animator toplampAnim;

    private Coroutine startwheelcrtn;
    private Coroutine stopwheelcrtn;
    private Coroutine wheelingcrtn;
    private Coroutine checkstopperanimcrtn;
    private Coroutine stoppercrtn;
    private Coroutine resultcrtn;

    private float elapse;
    private bool bwheeling;

    /// <summary>
    /// Degrees per second during the main spin, and also the cap on the per-frame step while
    /// stopping.
    /// </summary>
    public float wheelspeed = 2.0f;
    /// <summary>
    /// Scales how fast StopWheelCrtn eats up the remaining angle.
    /// </summary>
    public float stopwheelspeedrate = 2.0f;
    /// <summary>
    /// Starting magnitude of the reverse wind-up in StartWheelCrtn.
    /// </summary>
    public float backspinspeed = 2.0f;
    /// <summary>
    /// Seconds of full-speed spin before OnStopWheel is called automatically.
    /// </summary>
    public float maxwheeldur = 5.0f;

    private Vector3 lastwheeldeg = Vector3.zero;
    /// <summary>
    /// Shared by the spin coroutines and the pointer logic. It holds degrees per second while
    /// spinning, degrees per frame while StopWheelCrtn decelerates, and the pointer's deflection
    /// during the bounce-back.
    /// </summary>
    private float curwheelspeed;
    private float curwheel360deg;
    public float maxpieceanglespeed = 1.0f;
    public float maxstopperspeed = 0.15f;
    /// <summary>
    /// Slot width StopperTweenCrtn uses to find the position inside a slot. The stop math uses a
    /// literal 20, which matches this default.
    /// </summary>
    public float pieceangleunit = 20.0f;
    public float back_stopper_dur = 0.85f;
    public float back_wheel_dur = 1.0f;
    public LeanTweenType stopperbacktwt = LeanTweenType.easeOutBack;
    public LeanTweenType wheelbacktwt = LeanTweenType.easeOutBack;
    private Vector3 newwheelangle;

    public Animator wheelaroundanim;

    public BQWheelPiece[] wheelpieces;

    // level up effect
    public GameObject lvup_effect;
    // level up level image
    public Image lvup_effect_lvimg;

    // result effect
    public RectTransform prizeeffect;
    public Text prizetxt;
    public RectTransform blankeffect;

    // chip add effect anim
    public Animator mychipanim;
    public Vector3 mychiptxtScale = new Vector3(1.2f, 1.2f, 1.2f);
    public float mychipanimspeed = 1.2f;

    /// <summary>
    /// Gate for FastAnimateStopper. It is cleared when a flick starts and set again when the return
    /// tween completes, so flicks never overlap, and it must also be true for StopperTweenCrtn to
    /// start.
    /// </summary>
    private bool bStartFastStopperAnim;
    private int curWheelLv;

    /// <summary>
    /// Outcome of the current spin, plus the locally kept chip baseline used by the count-up.
    /// </summary>
    public struct sResult
    {
        public bool blvup;
        public int nprizenum; // 0 ~ 7
        public long winamount;
        public int nwheellv;
        /// <summary>
        /// Set from the user info by SetInfo, then advanced by UpdateMychiptextCrtn after each win.
        /// </summary>
        public long lastuserchip;
    }

    private sResult result;

    /**********************************************/
    public override void Awake()
    {
        base.Awake();
        active = this;
        lastwheeldeg = wheel.eulerAngles;
        lvup_effect.SetActive(false);
    }

    // Use this for initialization
	public override void ActivePop()
    {
        base.ActivePop();
        SetWheelPieces();

        // Music stays off while the popup is open, and OnDisable brings it back.
        BQSingleton<BQSoundManager>.Instance.StopBGM("bgm");
    }

    public void OnDisable()
    {
        if (BQSingleton<BQSoundManager>.Instance != null)
        {
            // Music resumes only when the current scene is Main, while the three wheel sounds are
            // stopped in any scene.
            if (BQSingleton<BQSceneManager>.Instance.strCurSceneName == "Main")
            {
                BQSingleton<BQSoundManager>.Instance.PlayBGM("bgm");
            }
            
            BQSingleton<BQSoundManager>.Instance.StopSfx("wheel");
            BQSingleton<BQSoundManager>.Instance.StopSfx("wheel_pin");
            BQSingleton<BQSoundManager>.Instance.StopSfx("wheel_score");
        }
    }

	public void ReadyToWheel()
    {
        // Ends every coroutine on this component, including ResultCrtn when it calls this as its
        // last step. The handles below are then nulled because CheckStopperAnim loops only while
        // resultcrtn is null and starts StopperTweenCrtn only while stoppercrtn is null.
        StopAllCoroutines();
        ActiveWheelBtn(false);
        foreach (BQWheelPiece piece in wheelpieces)
        {
            piece.Ready();
        }

        BQUtil.StopCrtn(this, resultcrtn);
        resultcrtn = null;
        BQUtil.StopCrtn(this, checkstopperanimcrtn);
        checkstopperanimcrtn = null;
        BQUtil.StopCrtn(this, stoppercrtn);
        stoppercrtn = null;

        wheelaroundanim.SetTrigger("normallamp");
        toplampAnim.SetTrigger("ready");
        // The spin button stays clickable here. bDisable only changes its look when spins or
        // tickets run out, and OnStartWheel repeats these checks before sending anything.
        spinbtn.interactable = true;
        blankeffect.gameObject.SetActive(false);
        prizeeffect.gameObject.SetActive(false);

        lvup_effect.SetActive(false);

        bStartFastStopperAnim = true;

        if (BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max <= BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count)
        {
            spinbtnAnim.SetBool("bDisable", true);
        }
        else
        {
            // If there is no level row or no user info, the button is shown as enabled.
            Xl_wheel_level.Data wheelLevelData = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData(curWheelLv);
            if (BQSingleton<BQDataManager>.Instance.myUserInfo != null && wheelLevelData != null)
            {
                if (BQSingleton<BQDataManager>.Instance.myUserInfo.ticket < wheelLevelData.ticket)
                {
                    spinbtnAnim.SetBool("bDisable", true);
                }
                else
                {
                    spinbtnAnim.SetBool("bDisable", false);
                }
            }
            else
            {
                spinbtnAnim.SetBool("bDisable", false);
            }
        }
	}

    /// <summary>
    /// Takes the wheel state: fills the labels, records the level used for ticket checks and the
    /// chip baseline for the count-up, then resets the wheel. Remaining spins show as max minus
    /// count, so a count of 2 and a max of 5 give "3/5".
    /// </summary>
    public void SetInfo(int nWheelLevel, int nWheelTodaySpinCount, int nWheelTodaySpinMax)
    {
        multipletxt.text = string.Empty;
        mychiptxt.text = "$" + BQSingleton<BQDataManager>.Instance.myUserInfo.chip.ToString("#,##0");
        credittxt.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString("#,##0");

        wheellvtxt.text = nWheelLevel.ToString();
        todayspintxt.text = (nWheelTodaySpinMax - nWheelTodaySpinCount).ToString() + "/" + nWheelTodaySpinMax.ToString();

        curWheelLv = nWheelLevel;
        Xl_wheel_level.Data wheelLevelData = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData(nWheelLevel);
        if (wheelLevelData != null)
        {
            basepottxt.text = "$" + wheelLevelData.base_chip.ToString("#,##0");
            bettxt.text = wheelLevelData.ticket.ToString();
        }
        else
        {
            // "??" marks a level with no table row.
            basepottxt.text = "??";
            bettxt.text = "??";
        }
        
        result.lastuserchip = BQSingleton<BQDataManager>.Instance.myUserInfo.chip;

        ReadyToWheel();
    }

    //--------------------------------------------------------- Wheeling
    private void SetWheelPieces()
    {
        // Returns quietly when the data tables are not loaded.
        if (BQSingleton<BQDataManager>.Instance == null || BQSingleton<BQDataManager>.Instance.xlWheelWin == null)
        {
            return;
        }

        for (int i = 0; i < wheelpieces.Length; ++i)
        {
            // Table rows are 1-based, so piece i shows row i+1. SpinResult and ResultCrtn use the
            // same mapping for the prize slot.
            Xl_wheel_win.Data wheelWinData = BQSingleton<BQDataManager>.Instance.xlWheelWin.GetData(i+1);
            if (wheelWinData != null)
            {
                wheelpieces[i].SetSprite(wheelWinData.sprname);
            }
        }
    }

    /// <summary>
    /// The slot number arrives 1-based and is stored 0-based. The level and spin counts are read
    /// from the data manager's wheel info rather than passed in. The prize is fixed before the
    /// wheel starts moving.
    /// </summary>
    public void SpinResult(long nWinAmount, int nWheelNum, bool bWheelLevelUp)
    {
        credittxt.text = BQSingleton<BQDataManager>.Instance.myUserInfo.ticket.ToString("#,##0");
        todayspintxt.text = (BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max - BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count).ToString() + "/" + BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max.ToString();

        result.blvup = bWheelLevelUp;
        result.nprizenum = nWheelNum - 1;
        result.nwheellv = BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_level;
        result.winamount = nWinAmount;

        OnServercmd_WheelStart();
    }

    public void OnCloseBtn()
    {
        ClearPop();
    }

    // start
    public void OnStartWheel()
    {
        // spinbtn.interactable stays false from the request until ReadyToWheel, which blocks a
        // second request while one is pending or the wheel is turning.
        if (spinbtn.interactable == false)
        {
            return;
        }

        if (BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_max <= BQSingleton<BQDataManager>.Instance.eventInfo.wheelInfo.wheel_today_spin_count)
        {
            if (UIBaseScene.active != null)
            {
                UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.NotEnoughSpin"), null, true, string.Empty);
            }
            
            return;
        }

        Xl_wheel_level.Data data = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData(curWheelLv);
        if (BQSingleton<BQDataManager>.Instance.myUserInfo != null && data != null)
        {
            if (BQSingleton<BQDataManager>.Instance.myUserInfo.ticket < (long)data.ticket)
            {
                if (UIBaseScene.active != null)
                {
                    UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("Error.NotEnoughTicket"), null, true, string.Empty);
                }
                BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("WheelFailTicket");
                return;
            }
        }

        spinbtn.interactable = false;
        // The wheel starts only once SpinResult is called with the outcome.
        UIBaseScene.active.SendToServer_ReqSpinWheel();
    }

    public void OnServercmd_WheelStart()
    {
        // Any stop coroutine still running from before is cut off so that it cannot also turn the
        // wheel.
        if (stopwheelcrtn != null)
        {
            StopCoroutine(stopwheelcrtn);
        }
        // bwheeling keeps WheelingCrtn turning until StopWheelCrtn clears it.
        bwheeling = true;
        startwheelcrtn = StartCoroutine(StartWheelCrtn());
        wheelingcrtn = StartCoroutine(WheelingCrtn());

        checkstopperanimcrtn = StartCoroutine(CheckStopperAnim());

        // Swaps the spin button for the stop button and clears the previous multiplier.
        ActiveWheelBtn(true);
        multipletxt.text = string.Empty;
    }

	/// <summary>
	/// Runs in two phases: a reverse wind-up, then full speed for maxwheeldur seconds. The wind-up
	/// lerps a negative speed toward 1 rather than 0 so that it crosses zero in finite time. From
	/// -2, at a factor of about 0.16 per frame, it turns positive after roughly seven frames, and
	/// only then do the timer, the loop sound and the fast lamps start.
	/// </summary>
	public IEnumerator StartWheelCrtn()
	{
		elapse = 0.0f;

        curwheelspeed = -backspinspeed;
        while (curwheelspeed < 0)
        {
            curwheelspeed = Mathf.Lerp(curwheelspeed, 1.0f, Time.deltaTime * 10.0f);
            yield return null;
        }

        BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel", false);
        wheelaroundanim.SetTrigger("fastlamp");
        curwheelspeed = wheelspeed;
		while (elapse < maxwheeldur)
		{
			elapse += Time.deltaTime;
			yield return null;
		}

        OnStopWheel();
	}

    /// <summary>
    /// Applies curwheelspeed as degrees per second each frame, and a negative value during the
    /// wind-up turns the wheel the other way. It ends on the first frame after bwheeling goes
    /// false.
    /// </summary>
    private IEnumerator WheelingCrtn()
    {
        while (bwheeling)
        {
            // rotate wheel
            newwheelangle = wheel.eulerAngles;
            newwheelangle.z -= curwheelspeed * Time.deltaTime;


            wheel.eulerAngles = newwheelangle;
            yield return null;
        }
    }

	/// <summary>
	/// Public, so it can also run before the timer ends, in which case it cancels StartWheelCrtn.
	/// The speed reset covers a stop during the wind-up, while the speed is still negative.
	/// </summary>
	public void OnStopWheel()
	{
        if (startwheelcrtn != null)
        {
            StopCoroutine(startwheelcrtn);
        }

        curwheelspeed = wheelspeed;

        stopbtn.interactable = false;
        stopbtnanim.enabled = false;
        // The stop button's animator is switched off mid-animation, so its scale is put back by
        // hand.
        stopbtnanim.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        stopwheelcrtn = StartCoroutine(StopWheelCrtn());

        wheelaroundanim.SetTrigger("slowlamp");

        BQSingleton<BQSoundManager>.Instance.StopSfx("wheel");
	}

    /// <summary>
    /// Slows the wheel so it comes to rest inside the prize slot, then springs the pointer and
    /// wheel back and starts ResultCrtn. Clearing bwheeling first hands the turning over from
    /// WheelingCrtn to the Rotate call below.
    /// </summary>
    public IEnumerator StopWheelCrtn()
    {
        bwheeling = false;
		float curwheelangle = Mathf.Abs(wheel.eulerAngles.z);
		// Finds the slot now under the pointer by counting clockwise turn in 20-degree slots: z of
		// 300 gives (360-300)/20 = 3.
		int ncurprizenum = (int)(360 - curwheelangle) / 20;

		// Random landing offset inside the slot, so the wheel does not always stop at the same
		// point.
		float angleinpiece = Random.Range(-4.7f, 12.5f);

		// Example: z of 300, prize slot 5 and offset 4 give 100 + 4 - 60 = 44. Slot 3 is not past
		// slot 5, so one turn is added for 404 degrees. With prize slot 1 the base is -36 and the
		// current slot is past it, so two turns give 684.
		float targetangle = 20 * result.nprizenum + angleinpiece - (360 - curwheelangle);

		float stoprate = 1.0f;
		if (ncurprizenum > result.nprizenum)
			targetangle += 720;
		else
			targetangle += 360;
		targetangle = Mathf.Abs(targetangle);

		// Longer distances get a larger rate, so 404 degrees gives about 0.56.
		stoprate = targetangle / 720.0f;

		while (true)
		{
			// Each frame's step is remaining × deltaTime × stoprate × stopwheelspeedrate, an
			// ease-out that shrinks as the target nears; 404 × 0.016 × 0.56 × 2 is about 7.3
			// before clamping. The clamp keeps the step at least 0.02 degrees so the loop
			// finishes, and at most one frame's worth of full spin speed.
			curwheelspeed = Mathf.Clamp(Mathf.Lerp(0.0f, targetangle, Time.deltaTime * stoprate * stopwheelspeedrate), 0.02f, wheelspeed * Time.deltaTime);

			// Capping the step at the remaining angle keeps the wheel from overshooting the slot.
			if (curwheelspeed > targetangle)
			{
				curwheelspeed = targetangle;
			}

			targetangle -= curwheelspeed;
			wheel.Rotate(0, 0, -curwheelspeed);

			if (targetangle < 0.01f)
			{
				break;
			}

			yield return null;
		}


        // The pointer monitor is stopped before curwheelspeed is reused below to hold the
        // deflection.
        if (checkstopperanimcrtn != null)
        {
            StopCoroutine(checkstopperanimcrtn);
        }

        // Only a pointer left more than 10 degrees off rest gets the bounce-back. A z under 45 is
        // taken as the deflection itself, and anything else as 360 minus z, so 350 gives 10.
        if (stopper.eulerAngles.z > 10)
        {
			curwheelspeed = stopper.eulerAngles.z < 45 ? stopper.eulerAngles.z : 360 - stopper.eulerAngles.z;
			// Duration scales with the deflection: 30 degrees takes the full back_stopper_dur and
			// 15 takes half.
			float dur = back_stopper_dur * (curwheelspeed / 30.0f);
			LeanTween.rotateZ(stopper.gameObject, 0.0f, dur).setFrom(stopper.eulerAngles.z).setEase(stopperbacktwt);

			newwheelangle = wheel.eulerAngles;
			// Nudges the wheel back (+z) by deflection × 0.55 × deflection / 30, so 30 degrees
			// gives 16.5 and 15 gives about 4.1.
			newwheelangle.z += curwheelspeed * 0.55f * (curwheelspeed / 30.0f);
			LeanTween.rotateZ(wheel.gameObject, newwheelangle.z, back_wheel_dur * (curwheelspeed / angleinpiece)).setFrom(wheel.eulerAngles.z).setEase(wheelbacktwt);

			// Waits the longer of the two base durations rather than the scaled ones, then sets
			// the pointer to exactly zero.
			yield return new WaitForSeconds(back_wheel_dur > back_stopper_dur ? back_wheel_dur : back_stopper_dur);

			stopper.eulerAngles = Vector3.zero;
        }

        // A non-null resultcrtn is also the condition that ends the loop in CheckStopperAnim.
        resultcrtn = StartCoroutine(ResultCrtn());
    }

    /// <summary>
    /// Runs the payout in order: slot highlight and multiplier, the prize or blank banner, the chip
    /// count-up for a positive win only, then the level-up banner and the new level labels. It ends
    /// with ReadyToWheel, which resets the handles for the next spin.
    /// </summary>
    public IEnumerator ResultCrtn()
    {
        wheelaroundanim.SetTrigger("blinklamp");
        wheelpieces[result.nprizenum].PrizeEffect();
        Xl_wheel_win.Data wheelWinData = BQSingleton<BQDataManager>.Instance.xlWheelWin.GetData(result.nprizenum+1);
        
        if (wheelWinData != null)
        {
            multipletxt.text = "X" + wheelWinData.X.ToString();
            BQSingleton<BQSoundManager>.Instance.PlaySfx(wheelWinData.sfx_name, false);
        }
        else
        {
            multipletxt.text = "??";
        }

        // Prize Effect
        yield return StartCoroutine(PrizeEffectCrtn());

        if (result.winamount > 0L)
        {
            // update my chip tweening
            yield return StartCoroutine(UpdateMychiptextCrtn());
        }

        if (result.blvup)
        {
            BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_level_up", false);

            if (lvup_effect != null)
            {
                // The sprite lookup is capped at 10, so higher levels show the level-10 image.
                lvup_effect_lvimg.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetWheelLvSprite( Mathf.Min(result.nwheellv, 10) );
                lvup_effect.SetActive(true);
            }

            // Cleared so the banner cannot show again before the next SpinResult sets the flag.
            result.blvup = false;
            yield return new WaitForSeconds(2.5f);

            if (lvup_effect != null)
            {
                lvup_effect.SetActive(false);
            }

            wheellvtxt.text = result.nwheellv.ToString();

            Xl_wheel_level.Data wheelLevelData = BQSingleton<BQDataManager>.Instance.xlWheelLevel.GetData(result.nwheellv);
            if (wheelLevelData != null)
            {
                basepottxt.text = "$" + wheelLevelData.base_chip.ToString("#,##0");
                bettxt.text = wheelLevelData.ticket.ToString();
            }
            else
            {
                basepottxt.text = "??";
                bettxt.text = "??";
            }

            // From here on, the ticket checks in ReadyToWheel and OnStartWheel use the new level.
            curWheelLv = result.nwheellv;
        }

        ReadyToWheel();
    }

    public IEnumerator PrizeEffectCrtn()
    {
        GameObject cureffect;
        // A zero win shows the blank banner and any other amount shows the prize banner with that
        // amount. Either stays up for 2.6 seconds.
        if (result.winamount == 0)
        {
            blankeffect.gameObject.SetActive(true);
            cureffect = blankeffect.gameObject;
        }
        else
        {
            prizeeffect.gameObject.SetActive(true);
            prizetxt.text = "$" + result.winamount.ToString("#,##0");
            cureffect = prizeeffect.gameObject;
        }

        BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_win_coin", false);
        yield return new WaitForSeconds(2.6f);

        cureffect.SetActive(false);
    }

    /// <summary>
    /// Counts the chip label up from lastuserchip to lastuserchip + winamount. About every 0.04
    /// seconds it removes winamount × deltaTime, at least 1, from what is left, so 1000 at a
    /// 0.02-second frame adds 20 per tick. Any overshoot past zero is hidden by the exact total set
    /// at the end, which also becomes the new baseline.
    /// </summary>
    public IEnumerator UpdateMychiptextCrtn()
    {
        toplampAnim.SetTrigger("result");
        long speed = result.winamount;
        long amount = result.winamount;
        float elapse = 0.0f;

        mychipanim.speed = mychipanimspeed;
        mychipanim.Play("idle", 0);

        while (amount > 0L)
        {
            if (elapse > 0.04f)
            {
                amount -= (long)(Mathf.Max((speed * Time.deltaTime), 1.0f));
                mychiptxt.text = "$" + (result.lastuserchip + result.winamount - amount).ToString("#,##0");

                BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_score", false);
                mychipanim.SetTrigger("add");
                elapse = 0.0f;
            }

			elapse += Time.deltaTime;
			yield return null;
        }

        result.lastuserchip += result.winamount;
        mychiptxt.text = "$" + result.lastuserchip.ToString("#,##0");
        mychipanim.ResetTrigger("add");
        yield return null;
	}

    /// <summary>
    /// Picks the pointer motion from curwheelspeed each frame until resultcrtn exists. Above 6 it
    /// repeats quick flicks and cancels any edge-tracking coroutine; at 6 or below it starts
    /// StopperTweenCrtn once. The threshold is compared in whatever unit curwheelspeed holds at the
    /// time.
    /// </summary>
    public IEnumerator CheckStopperAnim()
    {
        while (resultcrtn == null)
        {
            BQUtil.DebugLog(string.Format("curwheelspeed = {0}", curwheelspeed));
            if (curwheelspeed > 6.0f)
            {
                if (bStartFastStopperAnim)
                {
                    if (stoppercrtn != null)
                    {
                        BQUtil.StopCrtn(this, stoppercrtn);
                        stoppercrtn = null;
                    }
                    FastAnimateStopper(0.06f);
                }
            }
            else
            {
                if (stoppercrtn == null && bStartFastStopperAnim)
                {
                    stoppercrtn = StartCoroutine(StopperTweenCrtn());
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Finds the position inside the current slot as (360 - z) mod pieceangleunit. From 8 to 14
    /// degrees the pointer leans linearly, reaching about 33.75 degrees near 14, and 12 gives 22.5.
    /// At 14 and beyond it tweens back. The pin sound plays on the first lean after each return,
    /// and the sign of the lean follows the sign of curwheelspeed.
    /// </summary>
    private IEnumerator StopperTweenCrtn()
    {
        float elapse = 0.0f;
        bool brestored = false;
        while (true)
        {
            elapse += Time.deltaTime;
            curwheel360deg = wheel.eulerAngles.z;
            float mag = (lastwheeldeg - wheel.eulerAngles).magnitude;

			float pieceangle = Mathf.Abs((360.0f - curwheel360deg) % pieceangleunit);

			if (pieceangle > 8.0f)
			{
                if (pieceangle < 14.0f)
                {
                    Vector3 newrot = stopper.eulerAngles;

                    if (curwheelspeed > 0)
                    {
                        newrot.z = 45.0f * ((pieceangle - 8.0f) / 8.0f);
                    }
                    else
                    {
                        newrot.z = -(45.0f * ((pieceangle - 8.0f) / 8.0f));
                    }

					stopper.eulerAngles = newrot;

					if (brestored)
					{
						brestored = false;
						BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_pin", false);
					}
                }
                else
                {
                    RestoreStopperRot();
					brestored = true;
                }
			}

            lastwheeldeg = wheel.eulerAngles;
            yield return null;
        }
    }

    /// <summary>
    /// One flick takes half of dur out to the angle and half back to 0 after the same delay, so
    /// 0.06 gives 0.03 each way. The gate reopens only when the return tween completes.
    /// </summary>
    private void FastAnimateStopper(float dur, float angle = 45.0f)
    {
        bStartFastStopperAnim = false;
        BQSingleton<BQSoundManager>.Instance.PlaySfx("wheel_pin", false);
        LeanTween.rotateZ(stopper.gameObject, angle, dur * 0.5f).setFrom(stopper.eulerAngles.z).setEase(LeanTweenType.easeInSine);
        LeanTween.rotateZ(stopper.gameObject, 0.0f, dur * 0.5f).setFrom(angle).setEase(LeanTweenType.easeOutQuad).setDelay(dur * 0.5f).setOnComplete(()=> 
        {
            bStartFastStopperAnim = true;
        });
    }

    /// <summary>
    /// Short 0.12-second return to rest, used once the slot position reaches 14 degrees.
    /// </summary>
    private void RestoreStopperRot()
    {
        LeanTween.rotateZ(stopper.gameObject, 0.0f, 0.12f).setFrom(stopper.eulerAngles.z).setEase(LeanTweenType.easeOutQuad);
    }
    //--------------------------------------------------------- End Of Wheeling

    private void ActiveWheelBtn(bool stop)
    {
        // true shows the stop button and replays its animation from the start, and false shows the
        // spin button.
        spinbtnGO.SetActive(!stop);
        stopbtnGO.SetActive(stop);

        stopbtn.interactable = stop;

        if (stop)
        {
            stopbtnanim.Play("StopButton", 0, 0.0f);
            stopbtnanim.enabled = true;
        }
    }
}
