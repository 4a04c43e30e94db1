/*
 * Previews a chosen portrait with its VIP frame and the diamond price of changing the photo.
 * SetInfo keeps the texture and subscribes to the Android camera's image-picked event, and
 * ClearPop removes that subscription. Picking another image closes this popup and hands the new
 * image to the crop popup. Commit uploads the kept texture as base64 JPEG through the
 * upload_profile_photo extension request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.IO;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class UISelectPhotoPop : UIBasePop
{
	public static UISelectPhotoPop active;

	public Image imgPortrait;
	public Image imgVipLine;
	public Button btnCommit;
	public Text txtPrice;

	Texture2D texture;

	public override void Awake()
	{
		base.Awake();
		active = this;
	}

	/// <summary>
	/// A null texture closes the popup at once. The commit button is re-enabled here after an
	/// earlier commit disabled it.
	/// </summary>
	public void SetInfo(Texture2D tex, Sprite sprVip)
	{
		btnCommit.interactable = true;

		if (tex == null)
		{
			ClearPop();

			return;
		}

		texture = tex;

		// A zero Vector2 places the sprite pivot at its bottom-left corner.
		imgPortrait.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
		imgVipLine.sprite = sprVip;
		// For example, a cost of 1500 displays as "1,500".
		txtPrice.text = BQSingleton<BQDataManager>.Instance.nChangePhotoCost.ToString("#,##0");

		SA_Singleton<AndroidCamera>.instance.OnImagePicked += OnImagePicked;
	}

	public void OnSelectAgainBtn()
	{
		SA_Singleton<AndroidCamera>.instance.GetImageFromGallery();
	}

	public void OnSelectAgainBtnDown()
	{
	}

	public void FileDialogResult(string fileUrl)
	{
		StartCoroutine(PreviewCoroutine(fileUrl));
	}

	IEnumerator PreviewCoroutine(string url)
	{
		// Waits for the download, then closes this popup and passes the texture to the crop popup.
		WWW www = new WWW(url);
		yield return www;

		ClearPop();

		UICropPhotoPop.active.ActivePop();
		UICropPhotoPop.active.SetInfo(www.texture, imgVipLine.sprite);
	}

	void OnImagePicked(Texture2D tex)
	{
		ClearPop();

		if (tex != null)
		{
			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(tex, imgVipLine.sprite);
		}
	}

	void OnImagePicked(string result)
	{
		ClearPop();

		if ((result.Length > 0) && File.Exists(result))
		{
			byte[] data = File.ReadAllBytes(result);

			// The 2x2 size is replaced by the image's own size when LoadImage decodes the bytes.
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(data);

			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(tex, imgVipLine.sprite);
		}

	}

	void OnImagePicked(AndroidImagePickResult result)
	{
		ClearPop();

		if (result != null && result.Image != null)
		{
			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(result.Image, imgVipLine.sprite);
		}
	}

	/// <summary>
	/// If the player is short of diamonds, a two-button prompt opens whose OK leads to the diamond
	/// shop tab. Otherwise the button is disabled until SetInfo runs again, so one press sends one
	/// upload.
	/// </summary>
	public void OnCommitBtn()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.diamond < BQSingleton<BQDataManager>.Instance.nChangePhotoCost)
		{
			UIBaseScene.active.ActiveTwoBtnMessagePop(SmartLocalization.LanguageManager.Instance.GetTextValue("NotEnoughDiamond"), this.NotEnoughDiamondPopupOKCallback, true);
		}
		else
		{
			if (texture != null)
			{
				btnCommit.interactable = false;

				SFSObject param = new SFSObject();
				param.PutUtfString("data", Convert.ToBase64String(texture.EncodeToJPG()));

				BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("upload_profile_photo", param));
			}
		}
	}

	public override void ClearPop()
	{
		base.ClearPop();

		SA_Singleton<AndroidCamera>.instance.OnImagePicked -= OnImagePicked;
	}

	public void NotEnoughDiamondPopupOKCallback()
	{
		ClearPop();
		UIShopPop.active.ActivePop();
		UIShopPop.active.SetInfo(BQGlobal.eShopTabType.STT_DIAMOND);
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
