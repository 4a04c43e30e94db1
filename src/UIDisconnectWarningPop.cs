/*
 * Popup that shows a disconnect message and offers to quit the application or restart. Restarting
 * removes the network client's listeners, disconnects, resets the data manager and returns to the
 * Intro scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisconnectWarningPop : UIBasePop
{
	public static UIDisconnectWarningPop active;

	public Text txtMsg;

	public override void Awake ()
	{
		base.Awake();

		active = this;
	}

	public void SetInfo(string strMsg)
	{
		txtMsg.text = strMsg;
	}

	public void OnQuitBtn()
	{
		Application.Quit();
	}

	public void OnRestartBtn()
	{
		BQSingleton<BQNetManager>.Instance.smartFox.RemoveAllEventListeners();
		BQSingleton<BQNetManager>.Instance.smartFox.Disconnect();

		BQSingleton<BQDataManager>.Instance.InitData();

		BQSingleton<BQSceneManager>.Instance.ChangeScene("Intro");
	}

	public override void ClearPop ()
	{
	}

}
