/*
 * Keeps room-type rows, with blind, buy-in and chip limits, in a serialized list. After
 * deserialization it builds a lookup keyed by roomtype_id, which GetData reads.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_RoomType : ScriptableObject, ISerializationCallbackReceiver {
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
			// Add throws on a repeated roomtype_id; a missing id returns null from GetData.
			dataDic.Add(data[i].roomtype_id, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int roomtype_id;
		public string room_class;
		public int blind;
		public long buyin;
		public long min_chip;
		public long max_chip;
	}
}
