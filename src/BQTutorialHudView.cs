using UnityEngine;

/// <summary>
/// The view of the tutorial table (TutorialGame), as UIHudView is the game table's; UITutorialScene
/// shows it when it starts.
/// </summary>
public class BQTutorialHudView : UIBaseView
{
	public static BQTutorialHudView active;

	void Awake()
	{
		// Set in Awake so UITutorialScene can reach the view from its Start.
		active = this;
	}
}
