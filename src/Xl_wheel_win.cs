/*
 * Keeps wheel result rows, with text, multiplier, ratio, sprite and sound names, in a serialized
 * list. OnAfterDeserialize keys them by number so that GetData can fetch one.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_wheel_win : ScriptableObject, ISerializationCallbackReceiver {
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
			// A repeated number throws while the lookup is rebuilt; an unknown number gives null
			// from GetData.
			dataDic.Add(data[i].number, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int number;
		public string win_txt;
		public int X;
		public int ratio_pct;
		public string win_size;
		public string sprname;
		public string sfx_name;
	}
}
