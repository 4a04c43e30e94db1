// Stand-in for the engine's PlayerPrefs (kept in a JSON file, GAME_PREFS or prefs.json in the
// game's data folder, so values survive a restart) and WWW (real HTTP over HttpClient).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;
		static Dictionary<string, string> Values
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(Application.persistentDataPath, "prefs.json");
				if (values == null || path != file)
				{
					file = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}
		/// <summary>
		/// Every write is saved to the file at once in this stub, whereas Unity keeps changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(values)); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data;
		Texture2D tex;
		public string url { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			task = Fetch(postData);
		}
		async Task Fetch(byte[] postData)
		{
			try
			{
				HttpResponseMessage r = postData == null ? await client.GetAsync(url) : await client.PostAsync(url, new ByteArrayContent(postData));
				foreach (var h in r.Headers.Concat(r.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception ex) { error = ex.InnerException?.Message ?? ex.Message; data = new byte[0]; }
		}
		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 here, where Unity reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { task.Wait(); return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>The picture fetched, or the engine's small question-mark texture when it is not one.</summary>
		public Texture2D texture
		{
			get
			{
				if (tex != null) return tex;
				tex = new Texture2D(8, 8) { name = url };
				if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8) { name = "?" };
				return tex;
			}
		}
		/// <summary>
		/// Disposing does nothing in this stub, whereas Unity's WWW aborts a download still
		/// running.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
