/*
 * Shows a chat message over a seat for showDur seconds, then fades it out over fadeDur seconds by
 * lowering a CanvasGroup's alpha, and finally deactivates the object. Show resets the text, the
 * alpha and the timer, and the fade coroutine reads the CanvasGroup that Show cached.
 * SaveObjectTransformInfo copies the layout of the balloon, its background and its text into an
 * sPlayerObjectsPosInfo. SeatChange applies such a copy, so one balloon can take on another seat's
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The chat balloon over a seat: shows a message for showDur seconds, then fades out. Its layout
/// moves with the seat like BQStatusBalloon's.
/// </summary>
public class BQChatBalloon : MonoBehaviour
{
	public	Image	chatbg;
	public	Text	chattxt;
	public	float	showDur		= 3f;
	public	float	fadeDur		= 0.3f;

	/// <summary>
	/// Filled lazily by GetCanvasGroup. HideCrtn reads this field directly, so it relies on Show
	/// having run first.
	/// </summary>
	CanvasGroup	cg;

	RectTransform rt { get { return (RectTransform)transform; } }

	CanvasGroup GetCanvasGroup()
	{
		if( cg == null ) cg = gameObject.GetComponent<CanvasGroup>();
		// A CanvasGroup is added when the prefab has none, so Show always has one to fade.
		if( cg == null ) cg = gameObject.AddComponent<CanvasGroup>();
		return cg;
	}

	public void Show( string msg )
	{
		chattxt.text = msg;
		// A message shown mid-fade would otherwise keep the partly faded alpha.
		GetCanvasGroup().alpha = 1f;
		gameObject.SetActive( true );

		// A new message cancels the running hide, so the showDur countdown restarts from the
		// latest message.
		StopAllCoroutines();
		// Unity cannot start a coroutine on an object that is inactive in the hierarchy. With an
		// inactive parent the balloon stays shown and is never hidden by the timer.
		if( gameObject.activeInHierarchy )
			StartCoroutine( HideCrtn() );
	}

	IEnumerator HideCrtn()
	{
		yield return new WaitForSeconds( showDur );

		float elapse = 0f;
		while( elapse < fadeDur )
		{
			// Alpha falls linearly: with fadeDur 0.3 and elapse 0.15 it is 0.5. The last frame may
			// leave it slightly above 0, and the SetActive(false) below hides the rest.
			cg.alpha = 1f - elapse / fadeDur;
			elapse += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Captures the balloon, its background and its text layout for SeatChange on another seat.
	/// </summary>
	public void SaveObjectTransformInfo( ref sPlayerObjectsPosInfo save )
	{
		save.chat_ancpos = rt.anchoredPosition3D;
		save.chat_anc_min = rt.anchorMin;
		save.chat_anc_max = rt.anchorMax;
		save.chat_pivot = rt.pivot;
		save.chat_lr = rt.localRotation;

		save.chatbg = chatbg.sprite;
		save.chatbg_ancpos = chatbg.rectTransform.anchoredPosition3D;
		save.chatbg_ancmin = chatbg.rectTransform.anchorMin;
		save.chatbg_ancmax = chatbg.rectTransform.anchorMax;
		save.chatbg_lr = chatbg.rectTransform.localRotation;

		save.chattxt_ancpos = chattxt.rectTransform.anchoredPosition3D;
		save.chattxt_ancmin = chattxt.rectTransform.anchorMin;
		save.chattxt_ancmax = chattxt.rectTransform.anchorMax;
		save.chattxt_lr = chattxt.rectTransform.localRotation;
	}

	public void SeatChange( sPlayerObjectsPosInfo save )
	{
		// Anchors and pivot are set before anchoredPosition3D, because that position is measured
		// from the anchors and pivot it is applied against.
		rt.anchorMin = save.chat_anc_min;
		rt.anchorMax = save.chat_anc_max;
		rt.pivot = save.chat_pivot;
		rt.anchoredPosition3D = save.chat_ancpos;
		rt.localRotation = save.chat_lr;

		chatbg.sprite = save.chatbg;
		chatbg.rectTransform.anchorMin = save.chatbg_ancmin;
		chatbg.rectTransform.anchorMax = save.chatbg_ancmax;
		chatbg.rectTransform.anchoredPosition3D = save.chatbg_ancpos;
		chatbg.rectTransform.localRotation = save.chatbg_lr;

		chattxt.rectTransform.anchorMin = save.chattxt_ancmin;
		chattxt.rectTransform.anchorMax = save.chattxt_ancmax;
		chattxt.rectTransform.anchoredPosition3D = save.chattxt_ancpos;
		chattxt.rectTransform.localRotation = save.chattxt_lr;
	}
}
