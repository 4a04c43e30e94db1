/*
 * Keeps wheel level rows, with chip amounts, tickets and level-up spins, in a serialized list.
 * After Unity deserializes the asset, it keys them by level for GetData.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_wheel_level : ScriptableObject, ISerializationCallbackReceiver {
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
			// Each level may appear only once or Add throws, and a level with no row returns null.
			dataDic.Add(data[i].level, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int level;
		public long max_chip;
		public long base_chip;
		public int ticket;
		public int lvup_spin;
	}
}
