// Stand-in for the engine's assets and their loading: blank placeholders for sprites, textures,
// sounds and materials (textures hold real pixels, read and written as PNG/JPEG), and Resources,
// which reads ScriptableObjects and TextAssets from Resources/<path>.json (or .txt) beside the
// program and gives a placeholder for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	internal static class Asset
	{
		public static Object Placeholder(Type t, string name)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(t)) return Resources.Load(name, t);
			Object o = t == typeof(Sprite) ? new Sprite(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1))
				: t == typeof(Texture2D) || t == typeof(Texture) ? new Texture2D(1, 1)
				: (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = Enumerable.Repeat(new Color32(255, 255, 255, 255), width * height).ToArray();
		}
		public Color32[] GetPixels32(int miplevel = 0) { return (Color32[])pixels.Clone(); }
		/// <summary>
		/// Neither SetPixels32 nor SetPixels checks the array length against width times height in
		/// this stub; Unity rejects an array of the wrong size.
		/// </summary>
		public void SetPixels32(Color32[] colors, int miplevel = 0) { pixels = (Color32[])colors.Clone(); }
		public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
			return block;
		}
		public void SetPixels(Color[] colors) { pixels = colors.Select(c => (Color32)c).ToArray(); }
		/// <summary>
		/// Coordinates are not clamped or wrapped here, unlike Unity, which applies the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		/// <summary>
		/// The pixels become default Color32 values here, while after a Unity Resize their contents
		/// are undefined.
		/// </summary>
		public bool Resize(int width, int height)
		{
			this.width = width; this.height = height;
			pixels = new Color32[width * height];
			return true;
		}
		/// <summary>
		/// Empty in this stub; in Unity, Apply uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Rows run bottom-up here, top-down in image files.</summary>
		byte[] Rows()
		{
			var data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					int k = (y * width + x) * 4;
					data[k] = c.r; data[k + 1] = c.g; data[k + 2] = c.b; data[k + 3] = c.a;
				}
			return data;
		}
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int k = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color32(img.Data[k], img.Data[k + 1], img.Data[k + 2], img.Data[k + 3]);
				}
			return true;
		}
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(Rows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
			return ms.ToArray();
		}
		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(Rows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		internal Sprite(Texture2D texture, Rect rect) { this.texture = texture; this.rect = rect; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(texture, rect) { name = texture.name }; }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Always one second here; Unity gives the clip's real length.
		/// </summary>
		public float length { get { return 1f; } }
	}
	public class Material : Object { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		/// <summary>
		/// This stub gives the UTF-8 encoding of text, where Unity gives the file's raw bytes.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		/// <summary>The Resources folder: GAME_RESOURCES, else the one beside the program.</summary>
		public static string Root { get { return Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>With no type asked, what the game loads by path is sound.</summary>
		public static Object Load(string path) { return Load(path, typeof(AudioClip)); }
		public static Object Load(string path, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset))
			{
				string key = type.FullName + ":" + path;
				if (loaded.TryGetValue(key, out Object o) && o) return o;
				string file = new[] { ".json", ".txt" }.Select(ext => Path.Combine(Root, path + ext)).FirstOrDefault(File.Exists);
				if (file == null) return null;
				string text = File.ReadAllText(file);
				if (type == typeof(TextAsset)) o = new TextAsset { text = text };
				else { o = ScriptableObject.CreateInstance(type); JsonUtility.FromJsonOverwrite(text, o); }
				o.name = Path.GetFileName(path);
				return loaded[key] = o;
			}
			// Always null in this stub; Unity returns the stored prefab or component.
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			// A placeholder comes back even when nothing exists at path, where Unity returns null.
			return Asset.Placeholder(type, Path.GetFileName(path));
		}
		/// <summary>
		/// At most one asset, loaded by exact path; Unity loads all assets in the folder or file at
		/// path.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { T o = Load<T>(path); return o == null ? new T[0] : new[] { o }; }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(AudioClip)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest();
			r.Start(() => r.asset = Load(path, type));
			return r;
		}
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
