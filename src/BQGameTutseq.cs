using UnityEngine;
using System.Collections;

/// <summary>
/// One step of the tutorial at the scripted table (TutorialGame). BQTutoMode_Classic begins its
/// steps in order between the moves of the hand; OnNext lets the hand go on, and the step is ended
/// when the next one begins. For the first delay seconds bDelaying is set and the step takes no tap.
/// </summary>
public class BQGameTutseq : MonoBehaviour
{
	/// <summary>
	/// Seconds after the step begins before it takes a tap.
	/// </summary>
	public float delay = 0.5f;

	protected bool bDelaying = false;

	public virtual void BeginSeq()
	{
		gameObject.SetActive(true);

		bDelaying = true;
		StartCoroutine(DelayCrtn());
	}

	IEnumerator DelayCrtn()
	{
		yield return new WaitForSeconds(delay);
		bDelaying = false;
	}

	/// <summary>
	/// Hides the step, which also stops its delay.
	/// </summary>
	public virtual void EndSeq()
	{
		bDelaying = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Lets the table go on; ignored while the step is delaying. Also the handler of a tap-to-go-on
	/// button on the step.
	/// </summary>
	public void OnNext()
	{
		if (bDelaying)
			return;

		BQTutoMode_Classic mode = BQGameMode.active as BQTutoMode_Classic;
		if (mode != null)
		{
			mode.OnNextSeq(this);
		}
	}
}
