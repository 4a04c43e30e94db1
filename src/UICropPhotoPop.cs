/*
 * Lets the player crop a square from a picked image and passes it on as the new portrait. SetInfo
 * stores the source and builds a working copy sized to fit the display box; rotating replaces the
 * source and rebuilds the copy. OnCropBtn maps the square handle from display space back to image
 * pixels and cuts that region. It hands the region to TextureScale.Bilinear with IMAGE_SIZE,
 * closes this popup and the change-photo popup, and opens the select-photo popup with the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICropPhotoPop : UIBasePop
{
	public const int IMAGE_SIZE = 100;

	public static UICropPhotoPop active;

	[SerializeField]
	private RectTransform _cropSourceImageRectTransform;

	[SerializeField]
	private RectTransform _cropHandleRectTransform;

	[SerializeField]
	private RawImage _cropSourceImage;

	[SerializeField]
	private RawImage _cropImage;

	private Texture2D _sourceImage;

	private Texture2D _selectedImage;

	/// <summary>
	/// Largest on-screen size of the displayed image; both ratios share one scale, so the aspect
	/// ratio is kept.
	/// </summary>
	private Vector2 MAX_CROP_IMAGE_SIZE = new Vector2(725f, 512f);

	private float _ratioX = 1f;

	private float _ratioY = 1f;

	private Sprite sprVipLine;

	public override void Awake()
	{
		base.Awake();
		UICropPhotoPop.active = this;
	}

	public void SetInfo(Texture2D source, Sprite sprVip)
	{
		this._sourceImage = null;
		this._selectedImage = null;
		if (source != null)
		{
			this.sprVipLine = sprVip;
			this._sourceImage = source;
			this.InitCrop();
		}
	}

	private void InitCrop()
	{
		if (this._sourceImage == null)
		{
			return;
		}
		float width = this._sourceImage.width;
		float height = this._sourceImage.height;
		this._selectedImage = new Texture2D((int)width, (int)height, TextureFormat.ARGB32, false);
		this._selectedImage.LoadImage(this._sourceImage.EncodeToJPG(100));
		float scale = 1f;
		// Width is fitted first, then height. A 1450x800 image gets scale 0.5 and shows as
		// 725x400. A 600x1024 image keeps scale 1 for width, then drops to 0.5 and shows as
		// 300x512. Smaller images are not enlarged.
		if (width > this.MAX_CROP_IMAGE_SIZE.x)
		{
			scale = this.MAX_CROP_IMAGE_SIZE.x / width;
		}
		if (height * scale > this.MAX_CROP_IMAGE_SIZE.y)
		{
			scale = this.MAX_CROP_IMAGE_SIZE.y / height;
		}
		this._ratioX = scale;
		this._ratioY = scale;
		Vector2 displaySize = new Vector2(Mathf.Floor(width * this._ratioX), Mathf.Floor(height * this._ratioY));
		this._cropSourceImageRectTransform.sizeDelta = displaySize;
		// The handle is a square as large as the shorter displayed side, placed at the image's
		// position.
		float handleSize = (displaySize.x >= displaySize.y) ? displaySize.y : displaySize.x;
		this._cropHandleRectTransform.sizeDelta = new Vector2(handleSize, handleSize);
		this._cropHandleRectTransform.localPosition = this._cropSourceImageRectTransform.localPosition;
		this._cropSourceImage.texture = this._selectedImage;
		this._cropImage.texture = this._selectedImage;
	}

	public void OnRotateBtn()
	{
		if (this._sourceImage != null)
		{
			this._sourceImage = BQUtil.RotateTexture(this._sourceImage, true);
			this.InitCrop();
		}
	}

	public void OnCropBtn()
	{
		Vector2 halfSourceSize = this._cropSourceImageRectTransform.sizeDelta * 0.5f;
		Vector2 handlePos = this._cropHandleRectTransform.localPosition;
		Vector2 sizeDelta = this._cropHandleRectTransform.sizeDelta;
		// Handle's lower-left corner measured from the displayed image's lower-left corner, which
		// matches the bottom-left origin of GetPixels. Example: 725x400 at the local origin with a
		// centred 400 handle gives offset (162.5, 0), which at scale 0.5 becomes pixel (325, 0)
		// with size 800.
		Vector2 cropOffset = halfSourceSize + (handlePos - sizeDelta * 0.5f);
		float invRatioX = 1f / this._ratioX;
		float invRatioY = 1f / this._ratioY;
		// Negative offsets become 0, and width and height are trimmed so the region stays inside
		// the working copy.
		int cropX = Mathf.Max(Mathf.FloorToInt(cropOffset.x * invRatioX), 0);
		int cropY = Mathf.Max(Mathf.FloorToInt(cropOffset.y * invRatioY), 0);
		int cropWidth = Mathf.FloorToInt(sizeDelta.x * invRatioX);
		if (cropX + cropWidth > this._selectedImage.width)
		{
			cropWidth = this._selectedImage.width - cropX;
		}
		int cropHeight = Mathf.FloorToInt(sizeDelta.y * invRatioY);
		if (cropY + cropHeight > this._selectedImage.height)
		{
			cropHeight = this._selectedImage.height - cropY;
		}
		Color[] pixels = this._selectedImage.GetPixels(cropX, cropY, cropWidth, cropHeight);
		Texture2D croppedImage = new Texture2D(cropWidth, cropHeight);
		croppedImage.SetPixels(pixels);
		croppedImage.Apply();
		TextureScale.Bilinear(croppedImage, IMAGE_SIZE, IMAGE_SIZE);
		this._selectedImage = null;
		this.ClearPop();
		UIChangePhotoPop.active.ClearPop();
		UISelectPhotoPop.active.ActivePop();
		UISelectPhotoPop.active.SetInfo(croppedImage, this.sprVipLine);
	}

	public override void ClearPop()
	{
		base.ClearPop();
		this._sourceImage = null;
		this._cropSourceImage.texture = null;
	}

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
