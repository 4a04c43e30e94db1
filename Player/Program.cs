// The start: stands in for the engine's player. It loads scene 0, runs frames in real time at
// Application.targetFrameRate and reads commands from standard input, one a line:
//   tap Class.Method [args]   calls the public handler on the active object of that class
//                             (Class[n] picks the n-th active one, counting from 0), or on the
//                             asset of that ScriptableObject class that Resources loads by its
//                             name; an array argument left out is the object's own list of it
//   tap path/to/Button        taps the button, toggle or other clickable object at that path
//   type Class.field text     types text into that InputField
//   back                      presses the back key
//   wait seconds              lets the game run
//   show                      prints the screen
//   quit                      ends (as does the end of input)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		var shell = new Shell(Console.Out, 1);
		var input = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) input.Add(l); input.CompleteAdding(); }) { IsBackground = true }.Start();
		shell.Start();
		while (!shell.Quit)
		{
			if (input.TryTake(out string line, 0)) shell.Execute(line);
			else if (input.IsCompleted) break;
			else shell.RunFrames(1);
		}
		return 0;
	}
}

/// <summary>Runs the game and carries out the Player's commands; the tests use it too.</summary>
public class Shell
{
	readonly TextWriter output;
	readonly double speed;
	readonly Stopwatch clock = Stopwatch.StartNew();
	double gameTime;
	bool quit;

	/// <summary>speed 1 runs in real time, 10 ten times faster, 0 with no waiting at all.</summary>
	public Shell(TextWriter output, double speed) { this.output = output; this.speed = speed; }
	public bool Quit { get { return quit || Player.QuitRequested; } }
	public static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }

	public void Start()
	{
		Player.Reset();
		Scenes.Register();
		if (Player.Scenes.Count > 0) SceneManager.LoadScene(0);
		RunFrames(1);
	}

	/// <summary>Runs n frames, each one waiting for its moment at the shell's speed.</summary>
	public void RunFrames(int n)
	{
		for (int i = 0; i < n && !Quit; i++)
		{
			float dt = FrameTime;
			gameTime += dt;
			if (speed > 0)
			{
				double ahead = gameTime / speed - clock.Elapsed.TotalSeconds;
				if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
			Player.Frame(dt);
		}
	}
	public void Wait(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }

	public void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = words.Length > 1 ? words[1] : "";
		try
		{
			switch (words[0])
			{
				case "tap": Tap(rest); RunFrames(1); break;
				case "type": Type(rest); RunFrames(1); break;
				case "back": Player.PressKey(KeyCode.Escape); RunFrames(2); break;
				case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "show": output.Write(Player.Screen()); output.WriteLine("--"); break;
				case "quit": quit = true; break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception ex) when (!(ex is TargetInvocationException))
		{
			output.WriteLine(words[0] + ": " + ex.Message);
		}
		output.Flush();
	}

	/// <summary>The active components of a class (or of a class derived from it), in screen order.</summary>
	public static Component Find(string spec)
	{
		int n = 0;
		int open = spec.IndexOf('[');
		if (open >= 0) { n = int.Parse(spec.Substring(open + 1, spec.IndexOf(']') - open - 1)); spec = spec.Substring(0, open); }
		var found = Player.ActiveObjects().SelectMany(g => g.GetComponents<Component>())
			.Where(c => { for (System.Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == spec) return true; return false; }).ToList();
		if (n >= found.Count) throw new Exception("no active " + spec + (n > 0 ? "[" + n + "]" : ""));
		return found[n];
	}
	public static GameObject FindPath(string path)
	{
		GameObject g = Player.ActiveObjects().FirstOrDefault(o => { string p = Player.PathOf(o); return p == path || p.EndsWith("/" + path); });
		if (g == null) throw new Exception("nothing active at " + path);
		return g;
	}

	void Tap(string rest)
	{
		string[] parts = rest.Split(' ', 2);
		string target = parts[0];
		int dot = target.LastIndexOf('.');
		if (target.Contains('/') || dot < 0) { TapPath(rest); return; }
		object c = FindTarget(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		string[] args = parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name == name)
			.OrderBy(x => Math.Abs(x.GetParameters().Length - args.Length)).FirstOrDefault();
		if (m == null) throw new Exception(c.GetType().Name + " has no public " + name);
		ParameterInfo[] ps = m.GetParameters();
		var values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			string word = i == ps.Length - 1 ? string.Join(" ", args.Skip(i)) : i < args.Length ? args[i] : "";
			values[i] = i >= args.Length && ps[i].HasDefaultValue ? ps[i].DefaultValue
				: i >= args.Length && ps[i].ParameterType.IsArray ? OwnList(c, ps[i].ParameterType) : Convert(word, ps[i].ParameterType);
		}
		try { m.Invoke(c, values); }
		catch (TargetInvocationException ex) { UnityEngine.Debug.LogException(ex.InnerException); }
	}
	/// <summary>The active component of that class, or the asset of that ScriptableObject class in Resources.</summary>
	static object FindTarget(string spec)
	{
		System.Type asset = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(spec)).FirstOrDefault(t => t != null && t.IsSubclassOf(typeof(ScriptableObject)));
		if (asset == null) return Find(spec);
		return Resources.Load(spec, asset) ?? throw new Exception("no asset " + spec + " in Resources");
	}
	/// <summary>An array argument left out: the target's own list (or array) of that element type.</summary>
	static Array OwnList(object target, System.Type array)
	{
		System.Type list = typeof(System.Collections.Generic.List<>).MakeGenericType(array.GetElementType());
		FieldInfo f = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.FieldType == list || x.FieldType == array);
		if (f == null) throw new Exception(target.GetType().Name + " has no list of " + array.GetElementType().Name);
		var items = (System.Collections.ICollection)f.GetValue(target);
		Array values = Array.CreateInstance(array.GetElementType(), items.Count);
		items.CopyTo(values, 0);
		return values;
	}
	static object Convert(string word, System.Type t)
	{
		if (t == typeof(string)) return word;
		if (t.IsEnum) return Enum.Parse(t, word);
		return System.Convert.ChangeType(word, t, System.Globalization.CultureInfo.InvariantCulture);
	}

	void TapPath(string path)
	{
		GameObject g = FindPath(path);
		var clickable = g.GetComponents<Component>().OfType<IPointerClickHandler>().ToList();
		if (clickable.Count == 0) throw new Exception("nothing to tap at " + path);
		Selectable s = g.GetComponent<Selectable>();
		if (s != null && !s.IsInteractable()) { output.WriteLine(path + " is not interactable"); return; }
		foreach (IPointerClickHandler h in clickable) h.OnPointerClick(new PointerEventData());
	}

	void Type(string rest)
	{
		string[] parts = rest.Split(' ', 2);
		string target = parts[0], text = parts.Length > 1 ? parts[1] : "";
		InputField field;
		int dot = target.LastIndexOf('.');
		if (target.Contains('/') || dot < 0) field = FindPath(target).GetComponent<InputField>();
		else
		{
			Component c = Find(target.Substring(0, dot));
			string name = target.Substring(dot + 1);
			FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
			field = (InputField)(f != null ? f.GetValue(c) : c.GetType().GetProperty(name)?.GetValue(c));
		}
		if (field == null) throw new Exception("no input field " + target);
		field.text = text;
		field.onEndEdit.Invoke(text);
	}
}
