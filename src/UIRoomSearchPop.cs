/*
 * Registers itself as the static active search popup when Awake runs.
 */
using UnityEngine;

public class UIRoomSearchPop : UIBasePop
{
	public static UIRoomSearchPop active;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}
}
