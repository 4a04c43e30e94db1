/*
 * A raise button that also shows or hides its toggle background along with its enabled state.
 */
using UnityEngine;
using UnityEngine.UI;
public class BQReserveBettingBtn_Raise : BQReserveBettingBtn
{
			
	public Image	togglbtn_bg;

	public override void SetState(string str, bool enable)
	{
		base.SetState(str, enable);
		togglbtn_bg.enabled = enable;
	}
}
