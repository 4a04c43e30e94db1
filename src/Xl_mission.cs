/*
 * Keeps mission rows, with goals and exp, chip, ticket and dia rewards, in a serialized list.
 * After deserialization it indexes them by ind for lookup through GetData.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_mission : ScriptableObject, ISerializationCallbackReceiver {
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
			// Only the list is serialized, which is why OnBeforeSerialize is empty. Duplicate ind
			// values make Add throw, and unknown ids return null.
			dataDic.Add(data[i].ind, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int ind;
		public int connect;
		public string catagory;
		public string name;
		public string description;
		public string type;
		public long goal;
		public string count;
		public int exp;
		public long chip;
		public int ticket;
		public int dia;
	}
}
