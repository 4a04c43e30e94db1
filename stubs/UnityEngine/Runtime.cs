// Stand-in for the engine's runtime services: Time (driven by Player.Frame), Input (the back key
// that the Player presses), Debug, Application, Screen, yield instructions and async operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time advances only when Player.Frame passes a step, and a key counts as down only on the
	/// frame after Player.PressKey queued it.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Follows the summed frame steps, not the wall clock as in Unity, so real-time waits end
		/// by frame steps alone.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			unscaledTime += dt; time += deltaTime; frameCount++;
		}
		internal static void Reset() { timeScale = 1f; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		internal static readonly List<KeyCode> pending = new List<KeyCode>();
		static readonly List<KeyCode> down = new List<KeyCode>();
		internal static void BeginFrame() { down.Clear(); down.AddRange(pending); pending.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity gives true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Player.Log(message?.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Player.Log("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Player.Errors.Add(message?.ToString()); Player.Log("Error: " + message); }
		public static void LogException(Exception exception) { LogError(exception.ToString()); }
	}

	public enum SystemLanguage { English = 10, Indonesian = 20, Korean = 23, Unknown = 43 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				return lang.StartsWith("ko") ? SystemLanguage.Korean : lang.StartsWith("id") ? SystemLanguage.Indonesian : SystemLanguage.English;
			}
		}
		/// <summary>Where the game keeps its files: GAME_DATA_DIR, else a folder in the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".domino-game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
		public static void Quit() { Player.QuitRequested = true; }
		/// <summary>Opening a URL is shown on the screen: the device has no browser here.</summary>
		public static void OpenURL(string url) { Device.Show("Browser", "opened " + url); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// Fixed at 1280 by 720, while Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal bool done;
		internal string methodName;
		internal int stepFrame;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	/// <summary>Finishes on the frame after it was made (the work itself is done at once).</summary>
	public class AsyncOperation : YieldInstruction
	{
		Action work;
		public bool isDone { get; private set; }
		/// <summary>
		/// While allowSceneActivation holds it back, progress stays 0 here, whereas Unity stops at
		/// 0.9.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		internal AsyncOperation() { }
		internal AsyncOperation(Action work) { Start(work); }
		internal void Start(Action work) { this.work = work; Engine.asyncOps.Add(this); }
		internal bool Tick()
		{
			if (!allowSceneActivation) return false;
			work?.Invoke();
			work = null;
			isDone = true;
			return true;
		}
	}
}
