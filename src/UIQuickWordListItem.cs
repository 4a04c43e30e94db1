using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIQuickWordListItem : MonoBehaviour
{
    public Text txtWord;

    private string strKey;

    public void SetInfo(string key)
    {
        strKey = key;
    }

	void OnEnable()
	{
        txtWord.text = LanguageManager.Instance.GetTextValue(strKey);
	}
	
	public void OnBtn()
	{
		UIBaseScene.active.SendToServer_PublicMessage (txtWord.text);

		UIHudView.active.uiChatBox.Hide();
	}
}
