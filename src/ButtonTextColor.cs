/*
 * Recolors a button's child Text. The pointer handlers only flip two flags, and Update applies the
 * pressed or normal color every frame from those flags. Whenever the button is not interactable,
 * the disabled color takes precedence.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ButtonTextColor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Button button;
	private Text text;
	public Color32 normalColor = BQGlobal.fntColorGray2;
	public Color32 pressedColor = BQGlobal.fntColorYellow1;
	public Color32 disabledColor = BQGlobal.fntColorGray2;

	bool bDown;
	bool bUp = true;

	private void Awake()
	{
		button = GetComponent<Button>();

		if (button != null)
		{
			// Only the first Text found under the button is recolored; if none exists, the
			// handlers and Update do nothing.
			text = button.GetComponentInChildren<Text>();
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (text != null) {
			bDown = true;
			bUp = false;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if (text != null) {
			bDown = false;
			bUp = true;

		}
	}

	private void Update()
	{
		if (button != null && text != null)
		{
			if (button.IsInteractable())
			{
				if (bDown && !bUp) {
					text.color = pressedColor;
				}
				else if (!bDown && bUp) {
					text.color = normalColor;
				}
			}
			else
			{
				text.color = disabledColor;
			}
		}
	}
}
