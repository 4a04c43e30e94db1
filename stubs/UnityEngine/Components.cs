// Stand-in for the engine's canvas, canvas group, camera, animator and audio source: they record
// what they were told (alpha, triggers, states, the clip playing) and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
	}

	/// <summary>The tint the UI's renderer would draw a graphic with.</summary>
	public sealed class CanvasRenderer : Component
	{
		Color tint = Color.white;
		public void SetAlpha(float alpha) { tint.a = alpha; }
		public float GetAlpha() { return tint.a; }
		public void SetColor(Color color) { tint = color; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
	}

	public class Animator : Behaviour
	{
		/// <summary>Triggers set and not yet consumed, parameters, and the state last played.</summary>
		public readonly HashSet<string> triggers = new HashSet<string>();
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string state { get; private set; }
		public float speed { get; set; } = 1f;
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void Play(string stateName) { state = stateName; }
		public void Play(string stateName, int layer) { state = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		bool playing;
		float endsAt;
		/// <summary>A clip plays for its length, a looping one until it is stopped.</summary>
		public bool isPlaying { get { return playing && (loop || Time.time < endsAt); } }
		public void Play() { if (clip == null) return; playing = true; endsAt = Time.time + clip.length; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The namespace is imported by the game and nothing in it is used.</summary>
	internal sealed class Social { }
}
