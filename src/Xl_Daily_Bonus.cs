/*
 * Keeps daily-bonus rows as a serialized list on a ScriptableObject. After Unity deserializes the
 * asset, it indexes the rows by ind so that GetData can fetch one row by id.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_Daily_Bonus : ScriptableObject, ISerializationCallbackReceiver {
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
			// A repeated ind makes Dictionary.Add throw, so ids must be distinct; GetData returns
			// null for an unknown id.
			dataDic.Add(data[i].ind, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int ind;
		public string type;
		public long count;
		public string product_image_name;
		public string title_key;
	}
}
