/*
 * Keeps table item rows, with price, animation, effect and sound names, in a serialized list.
 * After deserialization it indexes the rows by item_id for GetData.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_table_Item : ScriptableObject, ISerializationCallbackReceiver {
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
			// A duplicate item_id throws during this rebuild, and looking up an absent id returns
			// null.
			dataDic.Add(data[i].item_id, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int item_id;
		public string item_name;
		public int item_price;
		public string item_anim_name;
		public string item_effect_type;
		public string item_sfx;
		public int on_sale;
	}
}
