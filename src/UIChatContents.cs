/*
 * Holds the chat panel with quick-word and chat-log tabs. On start it builds 19 quick-word items
 * and selects the quick-word tab. AddChatMsgToLog colours a message, appends it to the log, trims
 * the oldest line once the log passes 2000 characters, clears the input field and passes the raw
 * message to the button pan preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatContents : MonoBehaviour
{
	public GameObject goQuickWordPan;
	public GameObject goChatLogPan;
	public Text txtChatLog;
	public GameObject goContents;
	public UIQuickWordListItem uiQuickWordListItem;
	public Toggle tglQuickWords;
	public Toggle tglChatLog;

	void Start()
	{
		for(int i=1; i<=19; i++)
		{
			// Format 00 pads to two digits, so i=7 gives the key QuickWords.07.
			string dicKey = "QuickWords." + i.ToString("00");
			UIQuickWordListItem listItem = Instantiate(uiQuickWordListItem);
			listItem.transform.SetParent( goContents.transform, false );
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo(dicKey);
		}

		tglQuickWords.isOn = true;
	}

	public void AddChatMsgToLog(string strChat, bool bMe)
	{
		string strChatLog = BQUtil.SetNicknameColor(strChat, UIHudView.active.colorWhisperTarget);

		if(bMe)
		{
			strChatLog = string.Format
				(
					"<color=#{0}{1}{2}{3}>{4}</color>",
					UIHudView.active.colorMyChat.r.ToString("X2"),
					UIHudView.active.colorMyChat.g.ToString("X2"),
					UIHudView.active.colorMyChat.b.ToString("X2"),
					UIHudView.active.colorMyChat.a.ToString("X2"),
					strChatLog
				);
		}
		else
		{
			strChatLog = string.Format
				(
					"<color=#{0}{1}{2}{3}>{4}</color>",
					UIHudView.active.colorOtherChat.r.ToString("X2"),
					UIHudView.active.colorOtherChat.g.ToString("X2"),
					UIHudView.active.colorOtherChat.b.ToString("X2"),
					UIHudView.active.colorOtherChat.a.ToString("X2"),
					strChatLog
				);
		}

		// The newline goes only between entries, so the log never starts with a blank line.
		if(0 < txtChatLog.text.Length)
		{
			txtChatLog.text += ("\n" + strChatLog);
		}
		else
		{
			txtChatLog.text += strChatLog;
		}

		// Only the first line is removed per message, so trimming is gradual; if the first newline
		// is at index 0 or absent, nothing is cut.
		if(2000 < txtChatLog.text.Length)
		{
			int nFirstNewline = txtChatLog.text.IndexOf('\n');
			if(0 < nFirstNewline)
			{
				txtChatLog.text = txtChatLog.text.Substring(nFirstNewline+1);
			}
		}

		UIHudView.active.uiChatBox.uiChatInputPan.ifChat.text = string.Empty;
		// The uncoloured text is passed on because the preview applies its own colouring.
		UIHudView.active.uiChatButtonPan.SetLastMessage(strChat, bMe);
	}

	void ShowQuickWordPan()
	{
		goQuickWordPan.SetActive(true);
		goChatLogPan.SetActive(false);
	}

	void ShowChatLogPan()
	{
		goQuickWordPan.SetActive(false);
		goChatLogPan.SetActive(true);
	}

	public void OnToggleQuickWordsChanged(bool bOn)
	{
		if(bOn)
		{
			ShowQuickWordPan();
		}
	}

	public void OnToggleChatLogChanged(bool bOn)
	{
		if(bOn)
		{
			ShowChatLogPan();
		}
	}

}
