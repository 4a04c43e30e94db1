/*
 * Keeps the per-language mission name and description rows in a serialized list.
 * OnAfterDeserialize maps them by ind so that GetData can fetch one row.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_mission_lang : ScriptableObject, ISerializationCallbackReceiver {
	Dictionary<int, Data> dataDic;
	public List<Data> data = new List<Data>();
	public Data GetData(int id)
	{
		Data targetdata = null;
		dataDic.TryGetValue (id, out targetdata);
		
		return targetdata;
	}

	public void OnBeforeSerialize () {
	}

	public void OnAfterDeserialize () {
		dataDic = new Dictionary<int, Data>();
		for(int i=0; i<data.Count; i++)
		{
			// The ind values are expected to be unique, since Add throws on a repeat; GetData
			// returns null for an id with no row.
			dataDic.Add(data[i].ind, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int ind;
		public string mission_name_en;
		public string mission_name_ko;
		public string mission_name_id;
		public string mission_dec_en;
		public string mission_dec_ko;
		public string mission_dec_id;
	}
}
