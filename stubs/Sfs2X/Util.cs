// Stand-in for the SmartFoxServer 2X C# client library: Sfs2X.Util (connection settings, disconnection reasons, the JSON wire format shared with the stand-in server).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Util
{
	public class ConfigData
	{
		public string Host { get; set; } = "127.0.0.1";
		public int Port { get; set; } = 9933;
		public string Zone { get; set; } = "";
		public bool Debug { get; set; }
	}

	public class ClientDisconnectionReason
	{
		public static readonly string IDLE = "idle";
		public static readonly string KICK = "kick";
		public static readonly string MANUAL = "manual";
		public static readonly string UNKNOWN = "unknown";
	}

	/// <summary>
	/// The wire: one JSON object per line, field "t" = message type. A typed value is [code, value] with code
	/// n null, b bool, i int, l long, d double, s string, I int[], L long[], S string[], o SFSObject ({key: typed}),
	/// a SFSArray ([typed...]). A variable is {"n": name, "v": typed}. A user is {"id","name","pid"?,"vars"?},
	/// a room {"id","name","group","game","max","maxSpec","uc","sc","vars","users"?}.
	/// </summary>
	public static class Wire
	{
		static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string Line(JsonNode n) => n.ToJsonString(Opts);
		public static JsonObject Parse(string line) => JsonNode.Parse(line).AsObject();

		static JsonArray Arr<T>(IEnumerable<T> items, Func<T, JsonNode> f) => new JsonArray(items.Select(f).ToArray());

		public static JsonNode Enc(object v) => v switch
		{
			null => new JsonArray("n", null),
			bool b => new JsonArray("b", b),
			int i => new JsonArray("i", i),
			long l => new JsonArray("l", l),
			double d => new JsonArray("d", d),
			string s => new JsonArray("s", s),
			int[] a => new JsonArray("I", Arr(a, x => x)),
			long[] a => new JsonArray("L", Arr(a, x => x)),
			string[] a => new JsonArray("S", Arr(a, x => x)),
			SFSObject o => new JsonArray("o", Obj(o)),
			SFSArray a => new JsonArray("a", Arr(a.items, Enc)),
			_ => throw new ArgumentException("unsupported value " + v.GetType()),
		};

		public static object Dec(JsonNode n)
		{
			JsonArray a = n.AsArray();
			JsonNode v = a[1];
			switch ((string)a[0])
			{
				case "b": return (bool)v;
				case "i": return (int)v;
				case "l": return (long)v;
				case "d": return (double)v;
				case "s": return (string)v;
				case "I": return v.AsArray().Select(x => (int)x).ToArray();
				case "L": return v.AsArray().Select(x => (long)x).ToArray();
				case "S": return v.AsArray().Select(x => (string)x).ToArray();
				case "o": return Obj(v);
				case "a": var r = new SFSArray(); foreach (JsonNode x in v.AsArray()) r.items.Add(Dec(x)); return r;
				default: return null;
			}
		}

		/// <summary>An SFSObject as {key: typed} (null gives {}).</summary>
		public static JsonObject Obj(ISFSObject o)
		{
			var j = new JsonObject();
			if (o != null) foreach (var kv in ((SFSObject)o).data) j[kv.Key] = Enc(kv.Value);
			return j;
		}

		public static SFSObject Obj(JsonNode j)
		{
			var o = new SFSObject();
			if (j != null) foreach (var kv in j.AsObject()) o.data[kv.Key] = Dec(kv.Value);
			return o;
		}

		public static JsonObject Var(UserVariable v) => new JsonObject { ["n"] = v.Name, ["v"] = Enc(v.Value) };
		public static JsonArray Vars(IEnumerable<UserVariable> vars) => Arr(vars, x => Var(x));

		/// <summary>Plain JSON of a value, as SFSObject.ToJson gives it.</summary>
		public static JsonNode Plain(object v) => v switch
		{
			null => null,
			int[] a => Arr(a, x => x),
			long[] a => Arr(a, x => x),
			string[] a => Arr(a, x => x),
			SFSObject o => new JsonObject(o.data.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key, Plain(kv.Value)))),
			SFSArray a => Arr(a.items, Plain),
			bool b => b,
			int i => i,
			long l => l,
			double d => d,
			string s => s,
			_ => v.ToString(),
		};

		/// <summary>A value from plain JSON: objects become SFSObject, arrays SFSArray, whole numbers int (or long if too big).</summary>
		public static object FromPlain(JsonNode n)
		{
			switch (n)
			{
				case null: return null;
				case JsonObject o: var r = new SFSObject(); foreach (var kv in o) r.data[kv.Key] = FromPlain(kv.Value); return r;
				case JsonArray a: var s = new SFSArray(); foreach (JsonNode x in a) s.items.Add(FromPlain(x)); return s;
			}
			JsonValue v = n.AsValue();
			switch (v.GetValueKind())
			{
				case JsonValueKind.String: return (string)v;
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			if (v.TryGetValue(out int i)) return i;
			if (v.TryGetValue(out long l)) return l;
			return (double)v;
		}
	}
}
