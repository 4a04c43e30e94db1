/*
 * Keeps friend-invite reward rows in a serialized list. Once Unity has deserialized the asset, the
 * rows are indexed by ind for GetData.
 */
using UnityEngine;
using System.Collections.Generic;
public class Xl_facebook_invite : ScriptableObject, ISerializationCallbackReceiver {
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
			// The dictionary is not serialized and is rebuilt here from the list; a repeated ind
			// throws, and an unknown one yields null.
			dataDic.Add(data[i].ind, data[i]);
		}
	}

	[System.Serializable]
	public class Data{
		public int ind;
		public int invite;
		public string type;
		public long count;
		public string product_image_name;
		public string title;
		public string title_key;
	}
}
