using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// One step of the tutorial that BQTutorialMgr runs from its seqs. Beginning shows the step's own
/// object (the manager hides the previous step's one); OnNext ends it and the manager begins the
/// next step. A BQTutseq_Delay step moves on by itself after its dur.
/// </summary>
public class BQTutorialSeq : MonoBehaviour
{
	/// <summary>
	/// Set on the step that plays the scripted hand: it leaves Main for the TutorialGame scene, whose
	/// last step comes back through BQTutorialMgr.ReturnToMain and so moves on.
	/// </summary>
	public bool bPlayGame = false;

	public virtual void BeginSeq()
	{
		gameObject.SetActive(true);
		BQTutorialMgr.active.SetCurSeq(gameObject);

		if (bPlayGame)
		{
			// The reverse of ReturnToMain: Main goes, the table comes in additively beside Tutorial.
			SceneManager.UnloadScene("Main");
			SceneManager.LoadScene("TutorialGame", LoadSceneMode.Additive);
			StartCoroutine(CheckGameSceneLoadedCrtn(SceneManager.GetSceneByName("TutorialGame")));
		}

		BQTutseq_Delay delayseq = this as BQTutseq_Delay;
		if (delayseq != null)
		{
			StartCoroutine(NextAfterCrtn(delayseq.dur));
		}
	}

	/// <summary>
	/// Stops what the step still had pending. Its object stays shown until the next step takes its
	/// place, so the screen is never left empty between steps.
	/// </summary>
	public virtual void EndSeq()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Ends this step (the step's button calls it); the manager then begins the next one.
	/// </summary>
	public void OnNext()
	{
		BQTutorialMgr.active.OnNextSeq();
	}

	IEnumerator NextAfterCrtn(float dur)
	{
		yield return new WaitForSeconds(dur);
		OnNext();
	}

	IEnumerator CheckGameSceneLoadedCrtn(Scene game)
	{
		while (!game.isLoaded)
		{
			yield return null;
		}

		SceneManager.SetActiveScene(game);
	}
}
