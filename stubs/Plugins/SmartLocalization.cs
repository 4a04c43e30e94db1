// Stands in for the SmartLocalization plug-in: the texts of each language come from Resources.
// One file per language, Resources/Localization/<code>.json (codes "en-US", "id", "ko"), a flat
// JSON object key -> text. The starting language is the one the game saved (PlayerPrefs
// "language", which BQOption writes), else "en-US"; BQOption.strLanguage calls ChangeLanguage.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		const string DefaultCode = "en-US";
		static LanguageManager instance;
		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

		Dictionary<string, string> texts = new Dictionary<string, string>();
		string code;

		LanguageManager() { if (!Load(PlayerPrefs.GetString("language", DefaultCode))) Load(DefaultCode); }

		/// <summary>A code with no language file leaves the current language as it is.</summary>
		public void ChangeLanguage(string languageCode) { Load(languageCode); }

		bool Load(string languageCode)
		{
			if (string.IsNullOrEmpty(languageCode)) return false;
			if (languageCode == code) return true;
			TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
			if (file == null) return false;
			texts = JsonSerializer.Deserialize<Dictionary<string, string>>(file.text);
			code = languageCode;
			return true;
		}

		/// <summary>
		/// A missing key gives an empty string, not null and not the key: the error popup
		/// (UIBaseScene) tests the result with IsNullOrEmpty and then shows the raw err_msg, and the
		/// other callers put the result in string.Format, string concatenation and Text.text, which
		/// all take an empty string (string.Format throws on null).
		/// </summary>
		public string GetTextValue(string key)
		{
			return key != null && texts.TryGetValue(key, out string text) ? text : string.Empty;
		}
	}
}
