// Stand-in for the engine's Instantiate: clones a whole GameObject tree, copying the serialized
// fields of the game's components (and the state of the engine's own) and pointing references
// inside the tree at the clones; events start with no listeners, as runtime listeners aren't kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		public static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				var map0 = new Dictionary<Object, Object>();
				CopyFields(so, copy, map0);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			if (source.isPrefab) Engine.FillPrefab(source);
			var map = new Dictionary<Object, Object>();
			bool was = Engine.deferActivation;
			Engine.deferActivation = true;
			GameObject clone;
			try
			{
				clone = Copy(source, null, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
			}
			finally { Engine.deferActivation = was; }
			if (clone.activeInHierarchy) Engine.Propagate(clone, true);
			return map[original];
		}

		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { filled = s.filled };
			d.self = s.self;
			map[s] = d;
			Transform st = s.transform, dt = d.transform;
			map[st] = dt;
			if (parent != null) dt.SetParent(parent, false);
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			var sr = (RectTransform)st; var dr = (RectTransform)dt;
			dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
			foreach (Component c in s.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				d.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) Copy(child.gameObject, dt, map);
			return d;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				bool own = t.Assembly == Engine.engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					if (!own && (!Engine.IsSerialized(f) || !Engine.Serializable(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), f.FieldType, map, 0));
				}
			}
		}

		static object Remap(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object n) ? n : o;
				// An event field gets a new, empty instance of its type, so the clone keeps none
				// of its listeners, not even those set in serialized data. The engine's
				// Instantiate copies those persistent listeners and drops only the ones added at
				// run time.
				case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
				case Delegate _: return null;
				case string _: return v;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), a.GetType().GetElementType(), map, depth), i);
					return arr;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(Remap(x, t.GetGenericArguments()[0], map, depth));
				return list;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && depth < 7 && t.Assembly != Engine.engine)
			{
				object copy = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in JsonUtility.Fields(t)) f.SetValue(copy, Remap(f.GetValue(v), f.FieldType, map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
