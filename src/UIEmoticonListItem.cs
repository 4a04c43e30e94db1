/*
 * One emoticon button: a click hides the chat box and, if a sprite is set, sends an emoticon
 * extension request to SmartFox with the sprite's name as emo_string.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UIEmoticonListItem : MonoBehaviour 
{
	public Image imgIcon;

	public void SetInfo(Sprite sp)
	{
		imgIcon.sprite = sp;
	}

	public void OnBtn()
	{
		UIHudView.active.uiChatBox.Hide();

		if(imgIcon != null && imgIcon.sprite != null)
		{
			ISFSObject outData = new SFSObject();
			outData.PutUtfString("emo_string", imgIcon.sprite.name);
			ExtensionRequest emoticonRequest = new ExtensionRequest("emoticon", outData, null);
			BQSingleton<BQNetManager>.Instance.smartFox.Send(emoticonRequest);
		}
	}
}
