/*
 * Shows the current portrait and starts picking a new one from the Android gallery. SetInfo
 * subscribes to the camera's image-picked event and ClearPop unsubscribes, so each open must go
 * through SetInfo and each close through ClearPop to keep one handler attached. A picked image,
 * whether it comes as a texture, a file path or a pick result, goes with the current VIP line
 * sprite to the crop popup, which is opened first.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIChangePhotoPop : UIBasePop
{
	public static UIChangePhotoPop active;

	public Image imgPortrait;

	public Image imgVipline;

	public override void Awake()
	{
		base.Awake();
		UIChangePhotoPop.active = this;
	}

	public void SetInfo(Sprite sprPortrait, Sprite sprVipLine)
	{
		this.imgPortrait.sprite = sprPortrait;
		this.imgVipline.sprite = sprVipLine;
		AndroidCamera.instance.OnImagePicked += OnImagePicked;
	}

	public void OnChangeBtn()
	{
		AndroidCamera.instance.GetImageFromGallery();
	}

	public void OnChangeBtnDown()
	{
	}

	public void FileDialogResult(string fileUrl)
	{
		StartCoroutine(PreviewCoroutine(fileUrl));
	}

	private IEnumerator PreviewCoroutine(string url)
	{
		WWW www = new WWW(url);
		// Waits for the download to finish before reading its texture.
		yield return www;
		UICropPhotoPop.active.ActivePop();
		UICropPhotoPop.active.SetInfo(www.texture, imgVipline.sprite);
	}

	private void OnImagePicked(Texture2D tex)
	{
		if (tex != null)
		{
			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(tex, imgVipline.sprite);
		}
	}

	private void OnImagePicked(string path)
	{
		// Empty paths and missing files are ignored, so the crop popup does not open.
		if (path.Length > 0 && File.Exists(path))
		{
			byte[] data = File.ReadAllBytes(path);
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(data);
			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(tex, imgVipline.sprite);
		}
	}

	private void OnImagePicked(AndroidImagePickResult result)
	{
		if (result != null && result.Image != null)
		{
			UICropPhotoPop.active.ActivePop();
			UICropPhotoPop.active.SetInfo(result.Image, imgVipline.sprite);
		}
	}

	public override void ClearPop()
	{
		base.ClearPop();
		AndroidCamera.instance.OnImagePicked -= OnImagePicked;
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
