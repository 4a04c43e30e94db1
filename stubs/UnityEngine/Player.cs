// Stand-in for the engine's player loop: scenes built from the scene table that the Player hands
// in, the life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines, Invoke, end-of-frame destruction and scene loading, the filling of serialized
// references, and the screen dump. `Player.Frame(dt)` runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps all loop state in Engine's static lists, which Player only reaches into, and Reset
	/// empties them between runs because they outlive a run. A scene table entry runs with
	/// pendingFill and deferActivation set, so references are filled and Awake and OnEnable are
	/// sent only after the whole entry has built its objects. Destruction, Invoke, coroutines and
	/// scene loads are all queued entries that Frame drains in a fixed order.
	/// </summary>
	public static class Player
	{
		/// <summary>The scene table: name and builder of each scene, in build-index order.</summary>
		public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>Errors and exceptions logged since the last reset.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static Action<string> Log = s => Console.Error.WriteLine(s);

		public static void Frame(float dt) { Engine.Frame(dt); }
		/// <summary>Makes a prefab: a GameObject tree outside every scene, only cloned.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			bool was = Engine.creatingPrefab;
			Engine.creatingPrefab = true;
			try { return new GameObject(name, components); }
			finally { Engine.creatingPrefab = was; }
		}
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		public static IEnumerable<GameObject> ActiveObjects() { return Engine.AllGameObjects(false).Where(g => g.activeInHierarchy); }
		public static string PathOf(GameObject g) { return Engine.PathOf(g); }
		/// <summary>Destroys every object and scene and clears the loop's state (between tests).</summary>
		public static void Reset()
		{
			foreach (SceneData s in Engine.scenes.ToArray()) foreach (GameObject g in s.roots.ToArray()) Engine.DestroyNow(g);
			foreach (GameObject g in Engine.dontDestroyScene.roots.ToArray()) Engine.DestroyNow(g);
			Engine.scenes.Clear(); Engine.coroutines.Clear(); Engine.invokes.Clear(); Engine.destroyQueue.Clear();
			Engine.pendingLoads.Clear(); Engine.startQueue.Clear(); Engine.asyncOps.Clear();
			Engine.activeScene = new SceneData { name = "", buildIndex = -1, isLoaded = true };
			Engine.scenes.Add(Engine.activeScene);
			Errors.Clear(); Device.Shown.Clear(); QuitRequested = false; Time.Reset();
		}

		/// <summary>The screen: one line per active object that shows something.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (GameObject g in ActiveObjects())
			{
				string shown = string.Join(" ", g.components.OfType<IShown>().Where(c => !(c is Behaviour b) || b.enabled).Select(c => c.Shown()).Where(s => !string.IsNullOrEmpty(s)));
				if (shown.Length > 0) sb.Append(PathOf(g)).Append(": ").AppendLine(shown);
			}
			foreach (var d in Device.Shown) sb.Append("[device] ").Append(d.Key).Append(": ").AppendLine(d.Value);
			return sb.ToString();
		}
	}

	/// <summary>A component that shows something on the screen dump.</summary>
	internal interface IShown { string Shown(); }

	internal sealed class SceneData
	{
		public string name;
		public int buildIndex;
		public bool isLoaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

	internal static class Engine
	{
		public const int ArrayLength = 10;
		public static readonly Assembly engine = typeof(Object).Assembly;
		public static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
		public static readonly List<SceneData> scenes = new List<SceneData>();
		public static SceneData activeScene, building;
		public static bool creatingPrefab, deferActivation;
		static List<Component> pendingFill;
		public static readonly List<Coroutine> coroutines = new List<Coroutine>();
		public static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		public static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		public static readonly List<Behaviour> startQueue = new List<Behaviour>();
		public static readonly List<Action> pendingLoads = new List<Action>();
		public static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();

		static Engine() { Player.Reset(); }

		// ---- hierarchy ----
		public static SceneData CurrentSceneForNew() { return building ?? activeScene; }
		public static void AddRoot(GameObject g, SceneData s) { if (!s.roots.Contains(g)) s.roots.Add(g); g.sceneData = s; }
		public static void RemoveRoot(GameObject g) { g.sceneData?.roots.Remove(g); g.sceneData = null; }
		public static void MoveToScene(GameObject g, SceneData s) { if (g.sceneData == s) return; RemoveRoot(g); AddRoot(g, s); }
		public static IEnumerable<SceneData> LoadedScenes() { return new[] { dontDestroyScene }.Concat(scenes).ToList(); }
		public static IEnumerable<GameObject> AllGameObjects(bool activeOnly)
		{
			var list = new List<GameObject>();
			foreach (SceneData s in LoadedScenes()) foreach (GameObject g in s.roots.ToList()) Walk(g, activeOnly, list);
			return list;
		}
		static void Walk(GameObject g, bool activeOnly, List<GameObject> list)
		{
			if (g.destroyed || (activeOnly && !g.activeSelf)) return;
			list.Add(g);
			foreach (Transform c in g.transform.children.ToList()) Walk(c.gameObject, activeOnly, list);
		}
		public static string PathOf(GameObject g) { return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name; }

		// ---- life cycle ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		public static MethodInfo FindMethod(Type type, string name, int argCount = 0)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && (argCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argCount));
				if (found != null) break;
			}
			return methods[key] = found;
		}
		public static object Call(Object target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(target, args.Length == 0 ? null : args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
		}

		public static void Added(Component c)
		{
			if (pendingFill != null) pendingFill.Add(c);
			else Fill(c);
			if (c is Behaviour b && c.gameObject.activeInHierarchy && !deferActivation) Activate(b);
		}
		static void Activate(Behaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour) Call(b, "Awake"); }
			if (b.on && !b.live && b.gameObject.activeInHierarchy) Enable(b);
		}
		static void Enable(Behaviour b)
		{
			b.live = true;
			if (b is MonoBehaviour) Call(b, "OnEnable");
			if (!b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
		}
		static void Disable(Behaviour b)
		{
			if (!b.live) return;
			b.live = false;
			if (b is MonoBehaviour) Call(b, "OnDisable");
		}
		public static void SetEnabled(Behaviour b, bool value) { if (value) Enable(b); else Disable(b); }
		public static void Propagate(GameObject g, bool active)
		{
			if (deferActivation) return;
			if (active)
			{
				foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) if (g.activeInHierarchy) Activate(b);
			}
			else
			{
				foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) Disable(b);
				coroutines.RemoveAll(co => co.owner.gameObject == g);
			}
			foreach (Transform c in g.transform.children.ToArray()) if (c.gameObject.activeSelf) Propagate(c.gameObject, active);
		}

		// ---- destruction ----
		public static void QueueDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		/// <summary>
		/// Destroys at once, like DestroyImmediate. A Transform passed here takes its GameObject
		/// with it, while Unity refuses to destroy a Transform and logs an error.
		/// </summary>
		public static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Propagate(g, false);
				DestroyTree(g);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				else RemoveRoot(g);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c)
			{
				if (c is Behaviour b) { Disable(b); if (b.awoken && b is MonoBehaviour) Call(b, "OnDestroy"); }
				c.gameObject.components.Remove(c);
				Forget(c);
			}
			else o.destroyed = true;
		}
		static void DestroyTree(GameObject g)
		{
			foreach (Transform c in g.transform.children.ToArray()) DestroyTree(c.gameObject);
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
			foreach (Component c in g.components) Forget(c);
			g.destroyed = true;
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		// ---- coroutines and Invoke ----
		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		public static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}
		static void Step(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			while (true)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.wait;
			if (endOfFrame) return w is WaitForEndOfFrame;
			if (w is WaitForEndOfFrame || co.stepFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				if (!Ready(co, endOfFrame)) continue;
				Step(co);
				if (co.done) coroutines.Remove(co);
			}
		}
		public static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.method);
			}
		}

		// ---- the frame ----
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			foreach (Behaviour b in startQueue.ToList())
			{
				startQueue.Remove(b);
				b.startQueued = false;
				if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
				b.started = true;
				if (b is MonoBehaviour) Call(b, "Start");
			}
			RunPhase("Update");
			RunInvokes();
			foreach (AsyncOperation op in asyncOps.ToList()) if (op.Tick()) asyncOps.Remove(op);
			RunCoroutines(false);
			RunPhase("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			foreach (Action load in pendingLoads.ToList()) { pendingLoads.Remove(load); load(); }
		}
		static void RunPhase(string name)
		{
			foreach (GameObject g in AllGameObjects(true))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled && !b.destroyed && FindMethod(b.GetType(), name) != null) Call(b, name);
		}

		// ---- scenes ----
		public static SceneData Prepare(int index)
		{
			var s = new SceneData { name = Player.Scenes[index].Key, buildIndex = index };
			scenes.Add(s);
			return s;
		}
		public static void Build(SceneData s)
		{
			building = s;
			pendingFill = new List<Component>();
			bool was = deferActivation;
			deferActivation = true;
			try
			{
				Player.Scenes[s.buildIndex].Value();
				List<Component> fill = pendingFill;
				pendingFill = null;
				foreach (Component c in fill) if (!c.destroyed) Fill(c);
			}
			finally { pendingFill = null; deferActivation = was; }
			s.isLoaded = true;
			foreach (GameObject g in s.roots.ToArray()) if (g.activeSelf) Propagate(g, true);
			building = null;
		}
		public static void Unload(SceneData s)
		{
			foreach (GameObject g in s.roots.ToArray()) DestroyNow(g);
			s.isLoaded = false;
			scenes.Remove(s);
			// Unloading the active scene makes the first remaining scene active, or a new empty
			// one with build index -1, so even the last scene can be unloaded, which Unity
			// refuses.
			if (activeScene == s) activeScene = scenes.FirstOrDefault() ?? new SceneData { name = "", buildIndex = -1, isLoaded = true };
			if (!scenes.Contains(activeScene)) scenes.Add(activeScene);
		}

		// ---- serialized references ----
		static readonly Type[] assetTypes = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Font) };
		static bool IsAsset(Type t) { return assetTypes.Contains(t); }
		public static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}
		/// <summary>A type the engine serializes: plain values, assets, [Serializable] classes, and arrays and lists of them.</summary>
		public static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == engine);
		}

		public static IEnumerable<FieldInfo> ProjectFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}
		/// <summary>A prefab's references are filled before its first clone (it may be cloned while its scene is being built).</summary>
		public static void FillPrefab(GameObject prefab)
		{
			if (prefab.prefabFilled) return;
			prefab.prefabFilled = true;
			List<Component> pending = pendingFill;
			pendingFill = null;
			foreach (Component c in prefab.GetComponentsInChildren(typeof(Component), true)) Fill(c);
			pendingFill = pending;
		}
		/// <summary>
		/// Unlike Unity, which leaves an unassigned reference null, this fills every null
		/// GameObject, component or asset field of a project script, except HideInInspector fields.
		/// </summary>
		public static void Fill(Component c)
		{
			if (c.GetType().Assembly == engine) return;
			foreach (FieldInfo f in ProjectFields(c.GetType()))
			{
				if (f.IsDefined(typeof(HideInInspector), false)) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(c);
				if (ft.IsArray && Fillable(ft.GetElementType()))
				{
					// A null array of a fillable element type gets ArrayLength (10) slots, each
					// filled with a child of its own, where Unity's serializer would give an empty
					// array.
					Array arr = (Array)v ?? Array.CreateInstance(ft.GetElementType(), ArrayLength);
					for (int i = 0; i < arr.Length; i++)
						if (arr.GetValue(i) as Object == null) arr.SetValue(Make(c, ft.GetElementType(), f.Name + i, false), i);
					f.SetValue(c, arr);
				}
				else if (v as Object == null && Fillable(ft)) f.SetValue(c, Make(c, ft, f.Name, true));
				else if (v == null && ft == typeof(string)) f.SetValue(c, "");
			}
		}
		static bool Fillable(Type t)
		{
			return t == typeof(GameObject) || IsAsset(t) || (typeof(Component).IsAssignableFrom(t) && Concrete(t) != null);
		}
		static Type Concrete(Type t)
		{
			if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
			if (t == typeof(UI.Selectable)) return typeof(UI.Button);
			if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			return t;
		}
		/// <summary>
		/// An element of an array is always a child of its own; a single field may share an object
		/// that the scene table or the code placed, never one made by filling another field.
		/// </summary>
		static Object Make(Component owner, Type t, string name, bool share)
		{
			// Asset fields get Asset.Placeholder's object instead of staying missing.
			if (IsAsset(t)) return Asset.Placeholder(t, name);
			if (share && t.Assembly != engine)
			{
				GameObject root = owner.transform.root.gameObject;
				Func<GameObject, Component> placed = r => r.GetComponentsInChildren(t, true).FirstOrDefault(c => !c.gameObject.filled);
				// A single field reuses the first matching component that filling did not make,
				// looking under the owner's root first and then, unless the root is a prefab, in
				// every loaded scene including DontDestroyOnLoad; failing that, a new child named
				// after the field is made.
				Component found = placed(root) ?? (root.isPrefab ? null : LoadedScenes().SelectMany(s => s.roots).Select(placed).FirstOrDefault(c => c != null));
				if (found != null) return found;
			}
			var child = new GameObject(name) { filled = true };
			child.transform.SetParent(owner.transform, false);
			if (t == typeof(GameObject)) return child;
			if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
			return child.AddComponent(Concrete(t));
		}
	}
}
