/*
 * Switches the Toggle's first child Text between the selected and unselected colors each time the
 * toggle's value changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTextColor : MonoBehaviour
{
	private Toggle toggle;
	private Text text;
	public Color32 selectedColor = BQGlobal.fntColorYellow1;
	public Color32 unselectedColor = BQGlobal.fntColorGray2;

	private void Awake ()
	{
		toggle = GetComponent<Toggle>();

		if(toggle != null)
		{
			text = toggle.GetComponentInChildren<Text>();

			// If no Text is found, no listener is added; the color is never set at startup, only
			// on value changes.
			if(text != null)
			{
				toggle
				.onValueChanged.AddListener((bool value) => {
					handleTextColor(value);
				});
			}
		}
	}

	private void handleTextColor(bool bOn)
	{
		if(text != null)
		{
			if (bOn)
			{
				text.color = selectedColor;
			}
			else
			{
				text.color = unselectedColor;
			}
		}
	}
}
