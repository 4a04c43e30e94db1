/*
 * Shows one Facebook friend as an invite row with a checkbox. SetInfo stores the user, fills the
 * name, fades the row in and starts a coroutine that sets the portrait. The coroutine reads the
 * portrait from the local cache, or downloads it and then caches it. Select and Unselect drive the
 * toggle, and GetId and GetName return empty strings until SetInfo has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIFriendInviteListItem : MonoBehaviour
{
	private FBUser fbUser = null;

	public Image imgPortrait;
	public Text txtName;
	public Toggle tglCheck;

	public void SetInfo(FBUser fbUsr)
	{
		fbUser = fbUsr;
		txtName.text = fbUser.name;
		StartCoroutine(SetProfilePicture());

		BQUtil.SetAlphaAllUIChildren(gameObject, 0.0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1.0f, 0.5f, false);
	}

	public string GetId()
	{
		string result = string.Empty;

		if (fbUser != null)
		{
			result = fbUser.userId;
		}
		return result;
	}

	public string GetName()
	{
		string result = string.Empty;

		if (fbUser != null)
		{
			result = fbUser.name;
		}
		return result;
	}

	IEnumerator SetProfilePicture()
	{
		// savedProfilePicList only serves as a set of user ids whose picture is on disk, since its
		// values are stored as null. The texture is read back from the cache folder, and a failed
		// read leaves the portrait unchanged.
		if (BQSingleton<BQDataManager>.Instance.savedProfilePicList.ContainsKey(fbUser.userId))
		{
			Texture2D tex = BQUtil.LoadImageFromCacheFolder(fbUser.userId);
			if (tex != null)
			{
				imgPortrait.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
			}
		}
		else
		{
			if (fbUser == null || string.IsNullOrEmpty(fbUser.profilePicUrl))
			{
				yield break;
			}

			WWW www = new WWW(fbUser.profilePicUrl);
			yield return www;

			// A failed download keeps the portrait as it is and records nothing, so a later row
			// tries again.
			if (!string.IsNullOrEmpty(www.error))
				yield break;

			imgPortrait.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));

			BQUtil.SaveImageToCacheFolder(www.texture, fbUser.userId);
			BQSingleton<BQDataManager>.Instance.savedProfilePicList.Add(fbUser.userId, null);
			www.Dispose();
		}
	}

	public void Select()
	{
		tglCheck.isOn = true;
	}

	public void Unselect()
	{
		tglCheck.isOn = false;
	}
}
