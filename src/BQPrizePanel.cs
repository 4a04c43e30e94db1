/*
 * Animates the prize text from its current value to a new one. UpdatePrize ignores an unchanged
 * value; otherwise it restarts the coroutine. The coroutine waits for the delay, fires the
 * "bUpdated" trigger and counts up over about one second. Half a second later it replaces the
 * "$#,#" text with BQUtil.ConvertGoldstring's format.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class BQPrizePanel : MonoBehaviour
{
    public Text prizeTxt;

    public Animator anim;

    private long curPrize;

    public void Awake()
    {
        curPrize = 0;
    }
    public void UpdatePrize(long newprize , float delay)
    {
        if (curPrize == newprize)
            return;
        // Stopping the running count makes a new update start from whatever curPrize the earlier
        // count had reached.
        StopAllCoroutines();
        StartCoroutine(UpdatePrizeCrtn(newprize, delay));
    }

    public IEnumerator UpdatePrizeCrtn(long newprize , float delay)
    {
        yield return new WaitForSeconds(delay);

        float elapse = 0.0f;
        long delta = newprize - curPrize;
        long cur = curPrize;


        anim.SetTrigger("bUpdated");
        while (elapse <= 1.0f)
        {
            // Lerp clamps elapse to 1. For example, going from 1000 to 3000 with elapse 0.5 shows
            // 1000 + 2000*0.5 = 2000.
            curPrize = cur + (long)(delta * Mathf.Lerp(0.0f , 1.0f , elapse));
            elapse += Time.deltaTime;
            // "#,#" prints nothing for zero, so zero and negative values show "$0" instead.
            prizeTxt.text = curPrize > 0 ? ("$" + curPrize.ToString("#,#")) : "$0";

            yield return null;
        }
        curPrize = newprize;
        prizeTxt.text = curPrize > 0 ? ( "$" + curPrize.ToString("#,#")) : "$0";

        yield return new WaitForSeconds(0.5f);

        curPrize = newprize;
        prizeTxt.text = BQUtil.ConvertGoldstring(curPrize , true);
        yield return null;
    }
}
