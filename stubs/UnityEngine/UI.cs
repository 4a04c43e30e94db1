// Stand-in for the engine's UI: components that hold their state (text, sprite, fill, toggle,
// input, slider, dropdown, scroll position, canvas group) and show it on the screen dump, the
// event system's pointer interfaces, and UnityEvent. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
		/// <summary>Fades the renderer's tint at once: nothing is drawn to fade over time.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
		/// <summary>
		/// Like CrossFadeAlpha, this sets the renderer's colour at once, where Unity fades it over
		/// duration.
		/// </summary>
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, canvasRenderer.GetAlpha()));
		}
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic, IShown
	{
		public string text { get; set; } = "";
		public FontStyle fontStyle { get; set; }
		public int fontSize { get; set; } = 14;
		/// <summary>The width the text wants: a fixed share of the font size per character.</summary>
		public float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
		string IShown.Shown() { return string.IsNullOrEmpty(text) ? null : "\"" + text.Replace("\n", "\\n") + "\""; }
	}

	public class Image : MaskableGraphic, IShown
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		float fill = 1f;
		string IShown.Shown() { return sprite == null ? null : "[" + sprite.name + (type == Type.Filled ? string.Format(" {0:0.##}", fill) : "") + "]"; }
	}

	public class RawImage : MaskableGraphic, IShown
	{
		public Texture texture { get; set; }
		string IShown.Shown() { return texture == null ? null : "[" + texture.name + " " + texture.width + "x" + texture.height + "]"; }
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
		bool interactableValue = true;
		public bool interactable
		{
			get { return interactableValue; }
			set { if (interactableValue == value) return; interactableValue = value; DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false); }
		}
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f };
		public Graphic targetGraphic { get; set; }
		public bool IsInteractable() { return interactableValue && GroupsAllowInteraction(); }
		bool GroupsAllowInteraction()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) { if (!g.interactable) return false; if (g.ignoreParentGroups) return true; }
			return true;
		}
		/// <summary>
		/// Selecting does nothing in this stub, where Unity makes the control the event system's
		/// current selection.
		/// </summary>
		public virtual void Select() { }
		/// <summary>
		/// No state tints targetGraphic here, whereas Unity's ColorTint transition fades it to the
		/// matching colour from colors.
		/// </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
		bool IsActive() { return isActiveAndEnabled; }
	}

	public class Toggle : Selectable, IPointerClickHandler, IShown
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		ToggleGroup groupValue;
		bool on;
		public ToggleGroup group
		{
			get { return groupValue; }
			set { groupValue = value; if (value != null && on) value.TurnOthersOff(this); }
		}
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				if (!value && group != null && !group.allowSwitchOff && group.ActiveToggles().Count() == 1 && isActiveAndEnabled) return;
				on = value;
				if (value && group != null) group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && IsInteractable()) isOn = !isOn; }
		string IShown.Shown() { return on ? "(on)" : "(off)"; }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
		internal List<Toggle> Members() { return FindObjectsOfType<Toggle>().Where(t => t.group == this).ToList(); }
		internal void TurnOthersOff(Toggle keep) { foreach (Toggle t in Members()) if (t != keep && t.isOn) { bool s = allowSwitchOff; allowSwitchOff = true; t.isOn = false; allowSwitchOff = s; } }
		public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }
	}

	public class InputField : Selectable, IShown
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		string value = "";
		public string text { get { return value; } set { value = value ?? ""; if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit); if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); } }
		public int characterLimit { get; set; }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		/// <summary>
		/// Unity focuses the field and may open the on-screen keyboard, but this stub does nothing.
		/// </summary>
		public void ActivateInputField() { }
		string IShown.Shown() { return "<input: " + value + ">"; }
	}

	public class Slider : Selectable, IShown
	{
		public class SliderEvent : UnityEvent<float> { }
		float v;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get { return v; }
			set { float n = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(n); }
		}
		string IShown.Shown() { return "<slider " + v + ">"; }
	}

	public class Dropdown : Selectable, IShown
	{
		public class OptionData { public string text { get; set; } public Sprite image { get; set; } public OptionData() { } public OptionData(string text) { this.text = text; } }
		public class DropdownEvent : UnityEvent<int> { }
		int v;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public Text captionText { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public int value
		{
			get { return v; }
			set { int n = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1)); if (n == v) return; v = n; if (captionText != null && n < options.Count) captionText.text = options[n].text; onValueChanged.Invoke(n); }
		}
		public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); }
		internal override void OnCreated()
		{
			var caption = new GameObject("Label");
			caption.transform.SetParent(transform, false);
			captionText = caption.AddComponent<Text>();
		}
		string IShown.Shown() { return "<dropdown " + v + ">"; }
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content { get; set; }
		/// <summary>
		/// Setting these positions moves no content and raises no onValueChanged here, whereas
		/// Unity scrolls the content to match and fires the event.
		/// </summary>
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
		public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		internal override void OnCreated()
		{
			var c = new GameObject("Content");
			c.transform.SetParent(transform, false);
			content = (RectTransform)c.transform;
		}
	}

	public class GraphicRaycaster : UIBehaviour { }
}
