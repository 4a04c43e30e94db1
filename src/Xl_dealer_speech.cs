/*
 * Keeps dealer speech rows in a serialized list. OnAfterDeserialize rebuilds a dictionary keyed by
 * speech_id from that list, and GetData depends on this.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_dealer_speech : ScriptableObject, ISerializationCallbackReceiver {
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
			// Each speech_id must be unique or Add throws, and an unknown id gives null.
			dataDic.Add(data[i].speech_id, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int speech_id;
		public string speech_type;
		public string speech_key;
	}
}
