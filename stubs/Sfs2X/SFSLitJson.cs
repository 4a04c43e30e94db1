// Stand-in for the LitJson copy bundled with the SmartFoxServer 2X C# client library (SFSLitJson), handed on to the LitJson package.
using System.Collections.Generic;

namespace SFSLitJson
{
	public class JsonData
	{
		readonly LitJson.JsonData d;
		internal JsonData(LitJson.JsonData data) { d = data; }
		internal static JsonData Wrap(LitJson.JsonData data) => data == null ? null : new JsonData(data);

		public ICollection<string> Keys => d.Keys;
		public int Count => d.Count;
		public JsonData this[string key] => Wrap(d[key]);
		public JsonData this[int index] => Wrap(d[index]);
		public override string ToString() => d.ToString();
	}

	public class JsonMapper
	{
		public static JsonData ToObject(string json) => JsonData.Wrap(LitJson.JsonMapper.ToObject(json));
	}
}
