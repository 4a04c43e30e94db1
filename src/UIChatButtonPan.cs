/*
 * Drives the two-row preview of recent chat messages beside the chat and emoticon buttons. A new
 * message fills row 1 while it is empty; after that, row 2's text moves up into row 1 and the new
 * message goes to row 2. Each message is length-trimmed, its nickname coloured, and the whole
 * wrapped in the sender's colour. The emoticon button is polled and disabled while the owner is a
 * spectator.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatButtonPan : MonoBehaviour 
{
	public Button btnChat;
	public Button btnEmoticon;
	public Text txtChat1;
	public Text txtChat2;

	void Awake()
	{
		txtChat1.text = string.Empty;
		txtChat2.text = string.Empty;
	}

	void Start()
	{
		// Polls ten times a second, starting at once, rather than reacting to a spectator change.
		InvokeRepeating("UpdateEmoticonButtonStatus", 0.0f, 0.1f);
	}

	void UpdateEmoticonButtonStatus()
	{
		if(BQGameMode.active.IsOwnerSpectator())
		{
			btnEmoticon.interactable = false;
		}
		else
		{
			btnEmoticon.interactable = true;
		}
	}

	public void OnChatBtn()
	{
		UIHudView.active.uiChatBox.ShowPublicChat();
	}

	public void OnEmoticonBtn()
	{
		UIHudView.active.uiChatBox.ShowEmoticon();
	}

	/// <summary>
	/// Example: with both rows empty, A fills row 1; B goes to row 2; C copies B into row 1 and
	/// puts C in row 2, so row 1 holds the older of the last two.
	/// </summary>
	public void SetLastMessage(string strMsg, bool bMe)
	{
		// row1, row2 swap
		if(string.IsNullOrEmpty(txtChat1.text))
		{
			txtChat1.text = strMsg;
			BQUtil.AdjustLimitText(txtChat1);
			txtChat1.text = BQUtil.SetNicknameColor(txtChat1.text, UIHudView.active.colorWhisperTarget);

			if(bMe)
			{
				// Each component is written with format X2, two uppercase hex digits, so byte
				// values 255,128,0,255 give the tag #FF8000FF.
				txtChat1.text = string.Format
					(
						"<color=#{0}{1}{2}{3}>{4}</color>",
						UIHudView.active.colorMyChat.r.ToString("X2"),
						UIHudView.active.colorMyChat.g.ToString("X2"),
						UIHudView.active.colorMyChat.b.ToString("X2"),
						UIHudView.active.colorMyChat.a.ToString("X2"),
						txtChat1.text
					);
			}
			else
			{
				txtChat1.text = string.Format
					(
						"<color=#{0}{1}{2}{3}>{4}</color>",
						UIHudView.active.colorOtherChat.r.ToString("X2"),
						UIHudView.active.colorOtherChat.g.ToString("X2"),
						UIHudView.active.colorOtherChat.b.ToString("X2"),
						UIHudView.active.colorOtherChat.a.ToString("X2"),
						txtChat1.text
					);
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(txtChat2.text))
			{
				// Row 2 moves up only if it has text; the copied text keeps the colour tags it
				// already carries.
				txtChat1.text = txtChat2.text;
			}

			txtChat2.text = strMsg;
			BQUtil.AdjustLimitText(txtChat2);
			txtChat2.text = BQUtil.SetNicknameColor(txtChat2.text, UIHudView.active.colorWhisperTarget);

			if(bMe)
			{
				txtChat2.text = string.Format
					(
						"<color=#{0}{1}{2}{3}>{4}</color>",
						UIHudView.active.colorMyChat.r.ToString("X2"),
						UIHudView.active.colorMyChat.g.ToString("X2"),
						UIHudView.active.colorMyChat.b.ToString("X2"),
						UIHudView.active.colorMyChat.a.ToString("X2"),
						txtChat2.text
					);
			}
			else
			{
				txtChat2.text = string.Format
					(
						"<color=#{0}{1}{2}{3}>{4}</color>",
						UIHudView.active.colorOtherChat.r.ToString("X2"),
						UIHudView.active.colorOtherChat.g.ToString("X2"),
						UIHudView.active.colorOtherChat.b.ToString("X2"),
						UIHudView.active.colorOtherChat.a.ToString("X2"),
						txtChat2.text
					);
			}
		}
	}
}
