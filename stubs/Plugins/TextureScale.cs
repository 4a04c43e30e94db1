// Stand-in for the community TextureScale script: resamples a texture's pixels in place to a new
// size with bilinear filtering.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width, h = tex.height;
		Color[] src = tex.GetPixels(), dst = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++)
		{
			float fy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0f, h - 1);
			int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++)
			{
				float fx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0f, w - 1);
				int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
				Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0), bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
				dst[y * newWidth + x] = Color.Lerp(bottom, top, fy - y0);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
