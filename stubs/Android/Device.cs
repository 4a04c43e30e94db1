// Stand-in for the Android device the game runs on: the engine's activity
// (com.unity3d.player.UnityPlayer.currentActivity) and the game's Java plug-in class that BQPlugin
// calls. What the device would show (progress, the text editor, the settings, the browser)
// appears on the Player's screen. Settings: GAME_PERMISSION=denied refuses the permission
// check; GAME_DEVICE_ID gives the device id (else one is made once and kept).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Device
	{
		/// <summary>What the device shows now, by what shows it.</summary>
		public static readonly Dictionary<string, string> Shown = new Dictionary<string, string>();
		public static void Show(string what, string text) { Shown[what] = text; }
		public static void Hide(string what) { Shown.Remove(what); }
	}

	[JavaClass("com.unity3d.player.UnityPlayer")]
	internal sealed class UnityPlayer
	{
		public static Activity currentActivity { get; } = new Activity();
	}

	internal sealed class Activity
	{
		public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }
	}

	[JavaClass]   // the game's plug-in class, whatever BQPlugin names it
	internal static class PluginMain
	{
		public static bool checkPermission(AndroidJavaObject activity) { return Environment.GetEnvironmentVariable("GAME_PERMISSION") != "denied"; }
		public static string getDeviceID(AndroidJavaObject activity)
		{
			string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
			if (!string.IsNullOrEmpty(id)) return id;
			string file = Path.Combine(Application.persistentDataPath, "device_id");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
			return File.ReadAllText(file).Trim();
		}
		public static void createProgressBar(AndroidJavaObject activity, string message) { Device.Show("Progress", "(progress) " + message); }
		public static void destroyProgressBar() { Device.Hide("Progress"); }
		public static void showEditText(AndroidJavaObject activity, string init, string send, string cancel) { Device.Show("EditText", "<edit: " + init + "> [" + send + "] [" + cancel + "]"); }
		public static void destroyEditText(AndroidJavaObject activity) { Device.Hide("EditText"); }
		public static void showAndroidSetting(AndroidJavaObject activity) { Device.Show("Settings", "the app's settings are open"); }
	}
}
