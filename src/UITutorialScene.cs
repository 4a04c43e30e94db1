/*
 * Tutorial scene that keeps the screen awake and sets the tutorial HUD's current view after the
 * base start.
 */
using UnityEngine;

public class UITutorialScene: UIBaseScene
{
	public override void Start()
	{
		base.Start();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		BQTutorialHudView.active.SetCurView();
	}
}
