// Stand-in for the engine's JsonUtility: reads and writes the serialized fields (public or
// [SerializeField]) of plain classes and structs, arrays and lists of them, and, in asset files,
// asset references written as the asset's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// A ScriptableObject type is created through CreateInstance and filled here. The
			// engine's FromJson accepts only plain classes and structs and throws for types
			// derived from Object, leaving FromJsonOverwrite for those.
			object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
			return Read(JsonDocument.Parse(json).RootElement, type, o);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Read(JsonDocument.Parse(json).RootElement, objectToOverwrite.GetType(), objectToOverwrite);
		}
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj, obj.GetType());
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != Engine.engine; t = t.BaseType)
				list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => Engine.IsSerialized(f) && Engine.Serializable(f.FieldType)));
			if (type.Assembly == Engine.engine && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))) list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public));
			return list;
		}

		static object Read(JsonElement e, Type type, object into)
		{
			if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: an object was expected");
			foreach (FieldInfo f in Fields(type))
				if (e.TryGetProperty(f.Name, out JsonElement v) && v.ValueKind != JsonValueKind.Null)
					f.SetValue(into, Value(v, f.FieldType, f.GetValue(into)));
			(into as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return into;
		}

		static object Value(JsonElement v, Type t, object current)
		{
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (t.IsEnum) return Enum.ToObject(t, v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : (object)v.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
				return v.ValueKind == JsonValueKind.String ? Asset.Placeholder(t, v.GetString()) : null;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				object[] items = v.EnumerateArray().Select(x => x.ValueKind == JsonValueKind.Null ? null : Value(x, et, null)).ToArray();
				Array arr = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in v.EnumerateArray()) list.Add(x.ValueKind == JsonValueKind.Null ? null : Value(x, et, null));
				return list;
			}
			return Read(v, t, current ?? Activator.CreateInstance(t, true));
		}

		static void Write(Utf8JsonWriter w, object o, Type t)
		{
			switch (o)
			{
				case null: if (t == typeof(string)) w.WriteStringValue(""); else w.WriteNullValue(); return;
				case string s: w.WriteStringValue(s); return;
				case bool b: w.WriteBooleanValue(b); return;
				case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
				case float f: w.WriteNumberValue(f); return;
				case double d: w.WriteNumberValue(d); return;
				case Object uo: w.WriteStartObject(); w.WriteNumber("instanceID", uo.GetInstanceID()); w.WriteEndObject(); return;
			}
			if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(o)); return; }
			if (o is IList list)
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				foreach (object x in list) Write(w, x, et);
				w.WriteEndArray();
				return;
			}
			(o as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(t)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(o), f.FieldType); }
			w.WriteEndObject();
		}
	}
}
