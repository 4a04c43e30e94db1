using UnityEngine;

/// <summary>
/// Base of the scene views under UIBaseScene.goViewRoot; one view is shown at a time.
/// </summary>
public class UIBaseView : MonoBehaviour
{
	public virtual void NotifyActive() {}

	public virtual void NotifyInActive() {}

	public virtual void OnBackKeyPressed() {}

	public void SetCurView()
	{
		UIBaseScene.active.SetCurView(this);
	}
}
