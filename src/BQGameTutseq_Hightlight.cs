using UnityEngine;

/// <summary>
/// A step that frames one target of the table: the hightlight frame is laid over the target while
/// the step runs. On its own it ends by a tap (OnNext); BQGameTutseq_Input waits for the target's
/// own buttons instead.
/// </summary>
public class BQGameTutseq_Hightlight : BQGameTutseq
{
	public RectTransform target;
	public RectTransform hightlight;

	public override void BeginSeq()
	{
		base.BeginSeq();

		hightlight.position = target.position;
		hightlight.sizeDelta = target.sizeDelta;
		hightlight.gameObject.SetActive(true);
	}

	public override void EndSeq()
	{
		hightlight.gameObject.SetActive(false);
		base.EndSeq();
	}
}
