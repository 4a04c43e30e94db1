/*
 * Handles the chat input row: the Unity field is disabled and a tap opens a native edit box;
 * sending from either path, non-empty text only, hides the chat box and sends a public message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatInputPan : MonoBehaviour 
{
	public InputField ifChat;

	void Awake()
	{
		ifChat.enabled = false;
	}

	public void OnWhisperBtn()
	{
		UIHudView.active.uiChatBox.ShowPrivateChat();
	}

	public void SetMessageToInputField(string strMsg)
	{
		ifChat.text = strMsg;
	}

	public void OnInputFieldClick()
	{
		BQPlugin.ShowEditText(string.Empty);
	}

	public void OnSendBtn()
	{
		if(!string.IsNullOrEmpty(ifChat.text))
		{
			SendChatMessage(ifChat.text);
		}
	}

	public void OnNativeSendBtn(string str)
	{
		if(!string.IsNullOrEmpty(str))
		{
			SendChatMessage(str);
		}
	}

	void SendChatMessage(string str)
	{
		UIHudView.active.uiChatBox.Hide();
		UIBaseScene.active.SendToServer_PublicMessage(str);
	}

}
