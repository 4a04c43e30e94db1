/*
 * Returns mission names and descriptions from the Xl_mission_lang table in the language chosen in
 * BQOption.strLanguage. LoadData must run before either getter, because they use the table
 * unguarded. An index missing from the table gives an empty string.
 */
using UnityEngine;

/// <summary>
/// Serves the mission names and descriptions of Xl_mission_lang in the chosen language.
/// </summary>
public class BQLangManager : BQSingleton<BQLangManager>
{
	private Xl_mission_lang xlMissionLang;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void LoadData()
	{
		if (xlMissionLang == null)
			xlMissionLang = Resources.Load<Xl_mission_lang>("Xl_mission_lang");
	}

	public string GetMissionName(int ind)
	{
		Xl_mission_lang.Data data = xlMissionLang.GetData(ind);
		return data == null ? string.Empty : ByLanguage(data.mission_name_en, data.mission_name_id, data.mission_name_ko);
	}

	public string GetMissionDescription(int ind)
	{
		Xl_mission_lang.Data data = xlMissionLang.GetData(ind);
		return data == null ? string.Empty : ByLanguage(data.mission_dec_en, data.mission_dec_id, data.mission_dec_ko);
	}

	static string ByLanguage(string strEn, string strId, string strKo)
	{
		switch (BQOption.strLanguage)
		{
		// Any code other than "ko" or "id" falls back to the English text.
		case "ko": return strKo;
		case "id": return strId;
		default: return strEn;
		}
	}
}
