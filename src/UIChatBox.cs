/*
 * Switches the chat box between public chat, whisper chat and emoticon panels; each Show method
 * first activates the box, then sets every panel, so no earlier state carries over.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatBox : MonoBehaviour 
{
	public UIChatInputPan uiChatInputPan;
	public UIChatContents uiChatContents;
	public UIWhisperContents uiWhisperContents;
	public UIEmoticonContents uiEmoticonContents;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ShowPublicChat()
	{
		Show();
		uiChatInputPan.gameObject.SetActive(true);
		uiChatContents.gameObject.SetActive(true);
		uiWhisperContents.gameObject.SetActive(false);
		uiEmoticonContents.gameObject.SetActive(false);
	}

	public void ShowPrivateChat()
	{
		Show();
		uiChatInputPan.gameObject.SetActive(true);
		uiChatContents.gameObject.SetActive(false);
		uiWhisperContents.gameObject.SetActive(true);
		// Called after the whisper panel is activated, and again on each switch to private chat.
		uiWhisperContents.SetInfo();
		uiEmoticonContents.gameObject.SetActive(false);
	}

	public void ShowEmoticon()
	{
		Show();
		uiChatInputPan.gameObject.SetActive(false);
		uiChatContents.gameObject.SetActive(false);
		uiWhisperContents.gameObject.SetActive(false);
		uiEmoticonContents.gameObject.SetActive(true);
	}

	public void OnCloseBtn()
	{
		// The native edit text is hidden along with the box when this button closes it.
		BQPlugin.HideEditText();
		Hide();
	}
}
