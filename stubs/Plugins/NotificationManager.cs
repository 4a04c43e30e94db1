// Stand-in for the Simple Android Notifications plug-in's NotificationManager: a scheduled local
// notification is kept and shown on the screen as the device's "Notification <n>" until CancelAll.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		static readonly List<string> shown = new List<string>();
		static int count;

		public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, string smallIcon)
		{
			string key = "Notification " + ++count;
			shown.Add(key);
			Device.Show(key, string.Format("(in {0}) {1}: {2}", delay, title, message));
		}
		public static void CancelAll()
		{
			foreach (string key in shown) Device.Hide(key);
			shown.Clear();
		}
	}
}
