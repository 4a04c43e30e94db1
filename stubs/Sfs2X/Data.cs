// Stand-in for the SmartFoxServer 2X C# client library: SFSObject and SFSArray (Sfs2X.Entities.Data); getters convert to the type asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// The library's ISFSObject has many more members, such as typed getters and putters for bytes,
	/// shorts and floats, plus removal and dump methods; this interface keeps only the types the
	/// game uses.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		string ToJson();
		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		int[] GetIntArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutUtfString(string key, string val);
		void PutIntArray(string key, int[] val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
	}

	/// <summary>
	/// The library's ISFSArray also offers adders for bool, long, double and the other array types;
	/// this interface can only append ints, strings and objects.
	/// </summary>
	public interface ISFSArray
	{
		int Size();
		string ToJson();
		bool GetBool(int index);
		int GetInt(int index);
		long GetLong(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		int[] GetIntArray(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
		void AddInt(int val);
		void AddUtfString(string val);
		void AddSFSObject(ISFSObject val);
	}

	internal static class Conv
	{
		public static T To<T>(object v) => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		public static T[] Arr<T>(object v) => v switch
		{
			null => null,
			T[] a => a,
			Array a => a.Cast<object>().Select(To<T>).ToArray(),
			SFSArray s => s.items.Select(To<T>).ToArray(),
			_ => throw new InvalidCastException(),
		};
	}

	/// <summary>
	/// Unlike the library, this stub has no static NewInstance factory, so instances come only from
	/// the constructor.
	/// </summary>
	public class SFSObject : ISFSObject
	{
		internal readonly OrderedDictionary<string, object> data = new OrderedDictionary<string, object>();

		object Get(string key) => data.TryGetValue(key, out object v) ? v : null;
		public bool ContainsKey(string key) => data.ContainsKey(key);
		public string[] GetKeys() => data.Keys.ToArray();
		public int Size() => data.Count;
		public string ToJson() => Wire.Line(Wire.Plain(this));
		public bool GetBool(string key) => Conv.To<bool>(Get(key));
		public int GetInt(string key) => Conv.To<int>(Get(key));
		public long GetLong(string key) => Conv.To<long>(Get(key));
		public double GetDouble(string key) => Conv.To<double>(Get(key));
		public string GetUtfString(string key) => Conv.To<string>(Get(key));
		public int[] GetIntArray(string key) => Conv.Arr<int>(Get(key));
		public string[] GetUtfStringArray(string key) => Conv.Arr<string>(Get(key));
		public ISFSObject GetSFSObject(string key) => (ISFSObject)Get(key);
		public ISFSArray GetSFSArray(string key) => (ISFSArray)Get(key);
		public void PutBool(string key, bool val) => data[key] = val;
		public void PutInt(string key, int val) => data[key] = val;
		public void PutLong(string key, long val) => data[key] = val;
		public void PutUtfString(string key, string val) => data[key] = val;
		public void PutIntArray(string key, int[] val) => data[key] = val;
		public void PutUtfStringArray(string key, string[] val) => data[key] = val;
		public void PutSFSObject(string key, ISFSObject val) => data[key] = val;
		public void PutSFSArray(string key, ISFSArray val) => data[key] = val;
	}

	public class SFSArray : ISFSArray
	{
		internal readonly List<object> items = new List<object>();

		public int Size() => items.Count;
		public string ToJson() => Wire.Line(Wire.Plain(this));
		public bool GetBool(int index) => Conv.To<bool>(items[index]);
		public int GetInt(int index) => Conv.To<int>(items[index]);
		public long GetLong(int index) => Conv.To<long>(items[index]);
		public double GetDouble(int index) => Conv.To<double>(items[index]);
		public string GetUtfString(int index) => Conv.To<string>(items[index]);
		public int[] GetIntArray(int index) => Conv.Arr<int>(items[index]);
		public ISFSObject GetSFSObject(int index) => (ISFSObject)items[index];
		public ISFSArray GetSFSArray(int index) => (ISFSArray)items[index];
		public void AddInt(int val) => items.Add(val);
		public void AddUtfString(string val) => items.Add(val);
		public void AddSFSObject(ISFSObject val) => items.Add(val);
	}
}
