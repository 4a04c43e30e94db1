// Part of the scene table: an animation clip whose event the game's code waits for (a row's delete
// animation, a mission row's refresh, the alarm's show and hide). The engine's animators only record
// what they are told, so the clip is described here: it plays when its animator comes on (enabled on
// an active object) or is given its trigger, and when it ends its event calls the method on the
// animator's object.
using UnityEngine;

public class ClipEvent : MonoBehaviour
{
	[SerializeField] Animator animator;
	[SerializeField] string trigger;
	[SerializeField] string method;
	[SerializeField] float length;
	float left = -1f;
	bool wasOn;

	/// <summary>A clip of the animator: started by the trigger, or with no trigger each time the animator comes on; after length seconds it calls method.</summary>
	public static void Add(Animator animator, string trigger, string method, float length)
	{
		ClipEvent clip = animator.gameObject.AddComponent<ClipEvent>();
		clip.animator = animator;
		clip.trigger = trigger ?? "";
		clip.method = method;
		clip.length = length;
	}

	void OnDisable()
	{
		wasOn = false;
		left = -1f;
	}

	void Update()
	{
		bool on = animator.isActiveAndEnabled;
		bool start = trigger == "" ? on && !wasOn : animator.triggers.Remove(trigger);
		wasOn = on;
		if (start) left = length;
		if (left < 0f) return;
		left -= Time.deltaTime;
		if (left > 0f) return;
		left = -1f;
		SendMessage(method);
	}
}
