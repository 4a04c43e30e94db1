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
	/// Largest on-screen size of the source preview; larger images are scaled down to fit, keeping
	/// aspect ratio.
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

	/// <summary>
	/// Both textures are cleared first, so a null source leaves the pop with nothing to crop.
	/// </summary>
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
		float num = this._sourceImage.width;
		float num2 = this._sourceImage.height;
		// Works on a re-encoded JPG copy so cropping reads pixels from a readable ARGB32 texture,
		// not from the source.
		this._selectedImage = new Texture2D((int)num, (int)num2, TextureFormat.ARGB32, false);
		this._selectedImage.LoadImage(this._sourceImage.EncodeToJPG(100));
		float num3 = 1f;
		// One scale for both axes: first fit the width, then shrink further if the height still
		// overflows. Example: 1450x2000 gives 0.5 from width, then 725x1000 is too tall, so
		// 512/2000 = 0.256, showing 371x512.
		if (num > this.MAX_CROP_IMAGE_SIZE.x)
		{
			num3 = this.MAX_CROP_IMAGE_SIZE.x / num;
		}
		if (num2 * num3 > this.MAX_CROP_IMAGE_SIZE.y)
		{
			num3 = this.MAX_CROP_IMAGE_SIZE.y / num2;
		}
		this._ratioX = num3;
		this._ratioY = num3;
		Vector2 vector = new Vector2(Mathf.Floor(num * this._ratioX), Mathf.Floor(num2 * this._ratioY));
		this._cropSourceImageRectTransform.sizeDelta = vector;
		// The crop handle is a square as large as the shorter displayed side, centred on the
		// preview.
		float num4 = (vector.x >= vector.y) ? vector.y : vector.x;
		this._cropHandleRectTransform.sizeDelta = new Vector2(num4, num4);
		this._cropHandleRectTransform.localPosition = this._cropSourceImageRectTransform.localPosition;
		this._cropSourceImage.texture = this._selectedImage;
		this._cropImage.texture = this._selectedImage;
	}

	public void OnRotateBtn()
	{
		if (this._sourceImage != null)
		{
			// Rotation rebuilds the working copy and resets the crop handle.
			this._sourceImage = BQUtil.RotateTexture(this._sourceImage, true);
			this.InitCrop();
		}
	}

	public void OnCropBtn()
	{
		// Converts the handle's centre-based position to an offset from the preview's bottom-left
		// corner, then undoes the display scale to get source pixels. Example: at scale 0.5, an
		// offset of 100 maps to pixel 200.
		Vector2 vector = this._cropSourceImageRectTransform.sizeDelta * 0.5f;
		Vector2 vector2 = this._cropHandleRectTransform.localPosition;
		Vector2 sizeDelta = this._cropHandleRectTransform.sizeDelta;
		Vector2 vector3 = vector + (vector2 - sizeDelta * 0.5f);
		float num = 1f / this._ratioX;
		float num2 = 1f / this._ratioY;
		// Offsets are clamped at 0 and width and height are trimmed to the image edge so GetPixels
		// stays in range.
		int num3 = Mathf.Max(Mathf.FloorToInt(vector3.x * num), 0);
		int num4 = Mathf.Max(Mathf.FloorToInt(vector3.y * num2), 0);
		int num5 = Mathf.FloorToInt(sizeDelta.x * num);
		if (num3 + num5 > this._selectedImage.width)
		{
			num5 = this._selectedImage.width - num3;
		}
		int num6 = Mathf.FloorToInt(sizeDelta.y * num2);
		if (num4 + num6 > this._selectedImage.height)
		{
			num6 = this._selectedImage.height - num4;
		}
		Color[] pixels = this._selectedImage.GetPixels(num3, num4, num5, num6);
		Texture2D texture2D = new Texture2D(num5, num6);
		texture2D.SetPixels(pixels);
		texture2D.Apply();
		// The crop is always resampled to IMAGE_SIZE x IMAGE_SIZE before it is handed to the
		// select-photo pop.
		TextureScale.Bilinear(texture2D, 100, 100);
		this._selectedImage = null;
		this.ClearPop();
		UIChangePhotoPop.active.ClearPop();
		UISelectPhotoPop.active.ActivePop();
		UISelectPhotoPop.active.SetInfo(texture2D, this.sprVipLine);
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
