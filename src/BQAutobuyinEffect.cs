/*
 * Shows an automatic buy-in being taken from the player's bank. Play restarts the effect and shows
 * the object, then PlayCrtn shows both amounts, waits buyindelay, counts the bank down over about
 * one second, waits effdur and hides the object again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQAutobuyinEffect : MonoBehaviour
{
	public Text buyintxt;
	public Text banktxt;
	private Coroutine playcrtn;
	public float buyindelay = 1.5f;
	public float effdur = 3f;

	public void Active(bool bact)
	{
		gameObject.SetActive (bact);
	}

	public void Play(long bank, long buyin)
	{
		BQUtil.StopCrtn (this, playcrtn);
		playcrtn = null;
		Active (true);
		playcrtn = StartCoroutine (PlayCrtn (bank, buyin));
	}

	IEnumerator PlayCrtn(long bank, long buyin)
	{
		banktxt.text = bank.ToString ("$#,#");
		buyintxt.text = buyin.ToString ("- $#,#");
		float elapse = 0;
		long cur = bank;
		yield return new WaitForSeconds (buyindelay);
		while (elapse <= 1.0f) {
			// Mathf.Lerp clamps to 0..1; e.g. bank 10000 and buyin 2000 at elapse 0.5 shows
			// $9,000, and the exact total is then set after the loop.
			cur = bank - (long)(buyin * Mathf.Lerp (0f, 1f, elapse));
			banktxt.text = "$" + cur.ToString ("#,#");
			elapse += Time.deltaTime;
			yield return null;
		}
		cur = bank - buyin;
		banktxt.text = "$" + cur.ToString ("#,#");
		yield return new WaitForSeconds (effdur);
		Active (false);
	}
}
