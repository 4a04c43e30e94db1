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
		if (data == null)
			return string.Empty;
		switch (BQOption.strLanguage)
		{
		case "ko": return data.mission_name_ko;
		case "id": return data.mission_name_id;
		default: return data.mission_name_en;
		}
	}

	public string GetMissionDescription(int ind)
	{
		Xl_mission_lang.Data data = xlMissionLang.GetData(ind);
		if (data == null)
			return string.Empty;
		switch (BQOption.strLanguage)
		{
		case "ko": return data.mission_dec_ko;
		case "id": return data.mission_dec_id;
		default: return data.mission_dec_en;
		}
	}
}
