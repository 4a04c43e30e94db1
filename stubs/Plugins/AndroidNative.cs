// Stand-in for the Android Native plug-in (UnionAssets): its event dispatcher, singleton, the
// native yes/no dialog and the gallery picker. The dialog shows on the screen as a GameObject tree
// kept across scenes, "AndroidDialog" with Title and Message texts and the buttons YES and NO
// (each with a Label text), so `tap AndroidDialog/YES` answers it. The gallery picture is read
// from the file that the setting GAME_GALLERY_IMAGE names; unset, missing or unreadable, the pick
// fails (the result has no Image).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object dispatcher { get; private set; }
		public object data { get; private set; }
		public CEvent(object dispatcher, object data) { this.dispatcher = dispatcher; this.data = data; }
	}

	public class EventDispatcher : MonoBehaviour
	{
		readonly Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();
		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			if (!listeners.TryGetValue(eventName, out List<DataEventHandlerFunction> list)) listeners[eventName] = list = new List<DataEventHandlerFunction>();
			list.Add(handler);
		}
		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			if (listeners.TryGetValue(eventName, out List<DataEventHandlerFunction> list)) list.Remove(handler);
		}
		public void dispatch(string eventName, object data)
		{
			if (!listeners.TryGetValue(eventName, out List<DataEventHandlerFunction> list)) return;
			foreach (DataEventHandlerFunction handler in list.ToArray()) handler(new CEvent(this, data));
		}
	}
}

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T current;
	public static T instance
	{
		get
		{
			if (current == null) current = FindObjectOfType<T>();
			if (current == null)
			{
				current = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(current.gameObject);
			}
			return current;
		}
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog : EventDispatcher
{
	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		var root = new GameObject("AndroidDialog");
		DontDestroyOnLoad(root);
		AndroidDialog dialog = root.AddComponent<AndroidDialog>();
		Label(root.transform, "Title", title);
		Label(root.transform, "Message", message);
		dialog.AddButton(AndroidDialogResult.YES, yes);
		dialog.AddButton(AndroidDialogResult.NO, no);
		return dialog;
	}
	static void Label(Transform parent, string name, string text)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.AddComponent<Text>().text = text;
	}
	void AddButton(AndroidDialogResult result, string label)
	{
		var go = new GameObject(result.ToString());
		go.transform.SetParent(transform, false);
		go.AddComponent<Button>().onClick.AddListener(() => { dispatch("complete", result); Destroy(gameObject); });
		Label(go.transform, "Label", label);
	}
}

public class AndroidImagePickResult
{
	public Texture2D Image { get; private set; }
	internal AndroidImagePickResult(Texture2D image) { Image = image; }
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
	public event Action<AndroidImagePickResult> OnImagePicked;

	/// <summary>The gallery answers later, from the frame loop, as the device would.</summary>
	public void GetImageFromGallery() { Invoke("Picked", 0f); }
	void Picked()
	{
		string file = Environment.GetEnvironmentVariable("GAME_GALLERY_IMAGE");
		Texture2D image = null;
		if (!string.IsNullOrEmpty(file) && File.Exists(file))
		{
			image = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
			if (!image.LoadImage(File.ReadAllBytes(file))) image = null;
		}
		OnImagePicked?.Invoke(new AndroidImagePickResult(image));
	}
}
