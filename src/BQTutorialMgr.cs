/*
 * Drives a tutorial as an ordered array of sequence components. Awake publishes this instance
 * through the static field and picks the first entry, Start begins it, and each OnNextSeq call
 * ends the current sequence and begins the next. Button handlers toggle the skip button and the
 * skip and end popups. The finishing handlers either change scene or ask the server to finish the
 * tutorial, depending on the network connection and the stored tutorial flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TutorialRoominfo
{
	public int room_id;
	public long buy_in;
	public string speed;
}
public class BQTutorialMgr : MonoBehaviour
{

	public GameObject skippop;
	public GameObject endtutpop;
	/// <summary>
	/// Index into seqs; OnNextSeq clamps it to the last entry.
	/// </summary>
	int curseqnum = 0;
	BQTutorialSeq curseq;
	public BQTutorialSeq[] seqs;
	public GameObject skipbtn;
	public Image blockimg;

	public static BQTutorialMgr active;
	void Awake ()
	{

		active = this;

		// Requires seqs to have at least one element, since entry 0 is read here.
		curseq = seqs [curseqnum];
	}

	GameObject curSeqGO = null;
	// Use this for initialization
	void Start ()
	{
		curseq.BeginSeq ();
	}

	public void StartTutorialSeq ()
	{
	}

	public void PauseTutorialSeq ()
	{
	}

	public void EndTutrialSeq ()
	{
	}

	public void OnNextSeq ()
	{
		if (curseq != null) { // 앞에것은 은퇴
			curseq.EndSeq ();
		}

		// Clamping means a call past the end re-runs the last sequence: with 4 entries and
		// curseqnum at 3, it stays 3.
		curseqnum = Mathf.Min (curseqnum + 1, seqs.Length - 1);
		curseq = seqs [curseqnum];

		if (curseq != null) {
			// The skip button is hidden only on the sequence whose object is named seq_3_complete.
			skipbtn.SetActive (curseq.name == "seq_3_complete" ? false : true);
			curseq.BeginSeq ();
		}
	}
	public void OnSkipTutorialbtn ()
	{
		skippop.SetActive (true);
		skipbtn.SetActive (false);
	}

	public void OnSkip ()
	{
		skippop.SetActive (false);
		endtutpop.SetActive (true);
	}

	public void OnResume ()
	{
		skippop.SetActive (false);
		skipbtn.SetActive (true);
	}

	public void ReturnToMain ()
	{
		SceneManager.UnloadScene ("TutorialGame");
		SceneManager.LoadScene ("Main", LoadSceneMode.Additive);
		// The handle is taken right after the additive load request, and the coroutine polls it
		// each frame until it reports loaded.
		StartCoroutine (CheckMainSceneLoadedCrtn (SceneManager.GetSceneByName ("Main")));
		OnNextSeq ();
	}

	IEnumerator CheckMainSceneLoadedCrtn (Scene main)
	{
		while (!main.isLoaded) {
			yield return null;
		}

		SceneManager.SetActiveScene (main);
		blockimg.enabled = true;
	}

	public void OnForceEndBtn ()
	{
		// Stored preference value recording that the tutorial was skipped.
		PlayerPrefs.SetInt ("TutorialSkipped", 1);
		BQSingleton<BQTapjoyManager>.Instance.RequestPlacement ("SkipTutorial");
		BQSingleton<BQSceneManager>.Instance.ChangeScene ("Main");
	}

	public void OnCompleteBtn ()
	{
		// A connected client returns to Main or finishes the tutorial on the server, and a
		// disconnected one goes back to Intro.
		if (BQSingleton<BQNetManager>.Instance.smartFox.IsConnected) { // 로그인 된 상태에 다시 튜토리얼 플레이시에는 그냥 메인으로
			SceneManager.UnloadScene ("Tutorial");
			if (BQSingleton<BQDataManager>.Instance.is_tutorial_done) { // 최초 신규사용자 가입시 is_tutorial_done이 false로 들어옴, 서버 콜 호출 방지
				BQSingleton<BQSceneManager>.Instance.ChangeScene ("Main");
			} else {
				UIBaseScene.active.SendToServer_ReqFinishTutorial ();
			}
		} else {
			BQSingleton<BQSceneManager>.Instance.ChangeScene ("Intro");
		}
	}

	public void SetCurSeq (GameObject go)
	{
		// Only a different object is deactivated, so passing the current one again keeps it
		// visible.
		if (curSeqGO != null && curSeqGO != go) {
			curSeqGO.SetActive (false);
		}

		curSeqGO = go;
	}

	public void SetBlock ()
	{
	}
}

/// <summary>
/// Sequence subclass holding a duration in seconds, 2 by default.
/// </summary>
public class BQTutseq_Delay : BQTutorialSeq
{
	public float dur = 2f;
}
