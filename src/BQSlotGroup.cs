/*
 * Drives one reel column of BQSlotIcon cells stacked by iconheight. Ready and Reset fill the name
 * pools (iconnames, blurediconnames) from the shared sprite set, leaving out names already shown.
 * Only Reset sets totaldist, so it must precede StartSpin. During a spin, one coroutine advances
 * curmovedelta along animcurve to totaldist. Phase coroutines move each cell down by the change
 * since its lastmovedelta, and wrap cells that fall below 1.5 heights to the top with a sprite
 * drawn from a pool. The phases are a small bounce, a plain spin, a blurred spin, and a final
 * plain spin that forces "seven" into cell 1 near the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQSlotGroup : MonoBehaviour
{
    public BQSlotIcon[] icons;

    List<string> iconnames = new List<string>();
    List<string> blurediconnames = new List<string>();

    private float maxspinspeed;
    private float spinaccel;
    private float iconheight;

    private Coroutine spinCrtn;

    private Vector2 newpos;
    private Sprite[] iconarray = null;
    private Sprite[] blurediconarray = null;


    private bool bInit = false;


    private AnimationCurve animcurve;   
    float totaldist = 0.0f;
    float curmovedelta = 0.0f;

    public void Awake()
    {
        // Only index 0 is read, so every cell is assumed to share its height. An empty icons array
        // leaves iconheight at 0.
        for(int i = 0; i < icons.Length; i++)
        {
            if(i == 0)
            {
                iconheight = icons[i].mRT.sizeDelta.y;
            }
        }
    }

	public void Start ()
    {
        
    }

    public void Reset(AnimationCurve animcrv, int spincount, float accel, float maxspeed)
    {
        // The full distance travelled during a spin. For example, 50 spins * 100 height * 3 cells
        // = 15000 units.
        totaldist = spincount * iconheight * icons.Length;

        animcurve = animcrv;

        spinaccel = accel;
        maxspinspeed = maxspeed;

        curmovedelta = 0.0f;

        iconarray = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotIconArray();
        blurediconarray = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotBluredIconArray();

        iconnames.Clear();
        foreach (Sprite sp in iconarray)
        {
            iconnames.Add(sp.name);
        }

        blurediconnames.Clear();
        foreach (Sprite sp in blurediconarray)
        {
            blurediconnames.Add(sp.name);
        }

        // Names on the reel are removed so the pool holds only off-reel sprites. lastmovedelta is
        // zeroed because curmovedelta restarts at 0; otherwise the first step would move cells
        // backwards.
        for( int i=0;i < icons.Length;i++ )
        {
            iconnames.Remove(icons[i].GetIconSprName());
            icons[i].lastmovedelta = 0;
        }
    }

    /// <summary>
    /// Lays the cells out top-down from +iconheight; with height 100 and 3 cells that gives y =
    /// 100, 0 and -100. Each cell gets a distinct random name taken from the pool, so the pool
    /// needs at least icons.Length names.
    /// </summary>
    public void InitIconSprites()
    {
        int idx = 0;
        float y = iconheight;
        for (int i = 0; i < icons.Length; i++)
        {
            newpos = icons[i].mRT.anchoredPosition;
            newpos.y = y;
            icons[i].mRT.anchoredPosition = newpos;
            y -= iconheight ;
            idx = UnityEngine.Random.Range(0, iconnames.Count);
            icons[i].SetIconSpr(iconnames[idx]);
            iconnames.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Refills both pools in full and reassigns every cell through InitIconSprites. Unlike Reset,
    /// it leaves totaldist and lastmovedelta untouched.
    /// </summary>
    public void Ready(AnimationCurve animcrv, int spincount, float accel, float maxspeed)
    {
        animcurve = animcrv;

        spinaccel = accel;
        maxspinspeed = maxspeed;

        newpos = Vector2.zero;

        iconarray = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotIconArray();
        blurediconarray = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotBluredIconArray();

        iconnames.Clear();
        foreach (Sprite sp in iconarray)
        {
            iconnames.Add(sp.name);
        }

        blurediconnames.Clear();
        foreach (Sprite sp in blurediconarray)
        {
            blurediconnames.Add(sp.name);
        }

        InitIconSprites();
    }

    IEnumerator UpdateMovedeltaCrtn(float dur)
    {
        float elapse = 0.0f;
        while(elapse < dur)
        {
            curmovedelta = totaldist * animcurve.Evaluate(elapse / dur);
            elapse += Time.deltaTime;
            yield return null;
        }
        // Assigning exactly totaldist at the end lets SpinDecreaseLowSpeed detect the finish with
        // an equality test.
        curmovedelta = totaldist;
    }


    public void StartSpin(float dur ,int result)
    {
        StartCoroutine(StartSpinCrtn(dur));
    }

    IEnumerator StartSpinCrtn(float dur)
    {
        // This coroutine is not yielded, so the distance advances alongside the phases. The phase
        // fractions 0.05+0.3+0.3+0.35 add up to the whole duration.
        StartCoroutine(UpdateMovedeltaCrtn(dur));

        yield return StartCoroutine(SpinStartAnimCrtn(dur * 0.05f));
        yield return StartCoroutine(SpinLowSpeed(dur * 0.3f));
        yield return StartCoroutine(SpinHighSpeed(dur * 0.3f));
        yield return StartCoroutine(SpinDecreaseLowSpeed(dur * 0.35f));

        // A last pass applies any movement left over after the final phase ends.
        for (int i = 0; i < icons.Length; i++)
        {
            newpos = icons[i].mRT.anchoredPosition;
            // Each cell moves by the change since its own last update, so every cell takes the
            // same step whichever phase is running.
            newpos.y -= curmovedelta - icons[i].lastmovedelta;
            icons[i].lastmovedelta = curmovedelta;
            icons[i].mRT.anchoredPosition = newpos;
        }
    }

    IEnumerator SpinStartAnimCrtn(float dur)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            newpos = icons[i].mRT.anchoredPosition;

            // Lifts the cell 5 units in the first half of dur and drops it back in the second
            // half; the wait below covers both.
            LeanTween.moveLocalY(icons[i].gameObject, newpos.y + 5, dur * 0.5f).setFrom(newpos.y).setEase(LeanTweenType.easeInCubic);
            LeanTween.moveLocalY(icons[i].gameObject, newpos.y, dur * 0.5f).setFrom(newpos.y + 5.0f).setEase(LeanTweenType.easeOutCubic).setDelay(dur*0.5f);
        }
        yield return new WaitForSeconds(dur);
    }

    IEnumerator SpinLowSpeed(float dur)
    {
        float elapse = 0.0f;
        string changeiconname = string.Empty;
        while (elapse < dur)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                newpos = icons[i].mRT.anchoredPosition;

                newpos.y -= curmovedelta - icons[i].lastmovedelta;

                icons[i].lastmovedelta = curmovedelta;
                icons[i].mRT.anchoredPosition = newpos;

                // A cell below -1.5 heights wraps to the top while keeping its overshoot. With
                // height 100 and 3 cells, y -160 becomes -160 + 300 = 140.
                if (icons[i].mRT.anchoredPosition.y <  -(iconheight + (iconheight*0.5f)))
                {
                    float cury = icons[i].mRT.anchoredPosition.y;

                    // The old name goes back into the pool after a new one is drawn and removed.
                    // This keeps the pool size constant and stops the new sprite from duplicating
                    // one still on the reel.
                    changeiconname = icons[i].GetIconSprName();

                    int spridx = UnityEngine.Random.Range(0, iconnames.Count);
                    icons[i].SetIconSpr( iconnames[spridx] );
                    iconnames.RemoveAt(spridx);

                    iconnames.Add(changeiconname);

                    newpos.y = cury + (iconheight * icons.Length);
                    icons[i].mRT.anchoredPosition = newpos;
                }
            }
            elapse += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator SpinHighSpeed(float dur)
    {
        float elapse = 0.0f;
        string iconname = string.Empty;

        for (int i = 0; i < icons.Length; i++)
        {
            iconname = icons[i].GetIconSprName();
            // Blurred sprites are looked up as the plain name plus "_blured".
            iconname += "_blured";
            icons[i].SetIconSpr(iconname ,true) ;
            blurediconnames.Remove(iconname);
        }

        while (elapse < dur)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                newpos = icons[i].mRT.anchoredPosition;
                newpos.y -= curmovedelta - icons[i].lastmovedelta;
                icons[i].lastmovedelta = curmovedelta;
                icons[i].mRT.anchoredPosition = newpos;
                if (icons[i].mRT.anchoredPosition.y < -(iconheight + (iconheight * 0.5f)))
                {
                    float cury = icons[i].mRT.anchoredPosition.y;

                    iconname = icons[i].GetIconSprName();

                    int spridx = UnityEngine.Random.Range(0, blurediconnames.Count);
                    icons[i].SetIconSpr(blurediconnames[spridx] , true);
                    blurediconnames.RemoveAt(spridx);

                    blurediconnames.Add(iconname);

                    newpos.y = cury + (iconheight * icons.Length);

                    icons[i].mRT.anchoredPosition = newpos;
                }
            }
            elapse += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator SpinDecreaseLowSpeed(float dur)
    {
        float elapse = 0.0f;
        string changeiconname = string.Empty;


        // The plain pool is rebuilt in full, then the names now shown are removed.
        iconnames.Clear();
        foreach (Sprite sp in iconarray)
        {
            iconnames.Add(sp.name);
        }

        string iconname = string.Empty;
        for (int i = 0; i < icons.Length; i++)
        {
            iconname = icons[i].GetIconSprName();
            // The blur suffix is stripped by cutting at the first underscore, which relies on
            // plain names containing no '_'.
            iconname = iconname.Split('_')[0];
            icons[i].SetIconSpr(iconname , false);
            iconnames.Remove(iconname);
        }

        while (elapse < dur)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                newpos = icons[i].mRT.anchoredPosition;

                newpos.y -= curmovedelta - icons[i].lastmovedelta;
                icons[i].lastmovedelta = curmovedelta;
                

                icons[i].mRT.anchoredPosition = newpos;

                if (icons[i].mRT.anchoredPosition.y < -(iconheight + (iconheight * 0.5f)))
                {
                    float cury = icons[i].mRT.anchoredPosition.y;
                    changeiconname = icons[i].GetIconSprName();

                    int spridx = 0;
                    // Once the remaining distance is at most 1.5 heights, cell 1 is given "seven"
                    // when it wraps instead of a random name.
                    if (totaldist - curmovedelta <= iconheight + (iconheight * 0.5f) && i == 1)
                    {
                        icons[i].SetIconSpr("seven", false );
                        iconnames.Remove("seven");
                    }
                    else
                    {
                        spridx = UnityEngine.Random.Range(0, iconnames.Count);
                        icons[i].SetIconSpr(iconnames[spridx], false );
                        iconnames.RemoveAt(spridx);
                    }

                    iconnames.Add(changeiconname);
                    newpos.y = cury + (iconheight * icons.Length);
                    icons[i].mRT.anchoredPosition = newpos;
                }
            }

            // Exact equality works here because UpdateMovedeltaCrtn ends by assigning totaldist
            // itself.
            if (curmovedelta == totaldist)
                yield break;

            elapse += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator ResultSpinCrtn(float dur)
    {
        yield return null;
    }

    int GetMoveDelta()
    {
        return 1;
    }
}
