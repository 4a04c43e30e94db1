/*
 * Dims an icon while its Toggle is off by listening for value changes and setting the icon
 * renderer's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleIconAlpha : MonoBehaviour
{
	private Toggle toggle;
	public Image icon;

	/// <summary>
	/// Given on a 0–255 scale: 130 becomes 130/255 ≈ 0.51 alpha.
	/// </summary>
	public int unselectAlpha = 130;

	private void Awake ()
	{
		toggle = GetComponent<Toggle>();

		if(toggle != null && icon != null)
		{
			// The listener is registered only if the icon is assigned at Awake; the alpha first
			// changes on the toggle's first value change.
			toggle.onValueChanged.AddListener((bool value) => {
				handleIconAlpha(value);
			});
		}
	}

	private void handleIconAlpha(bool bOn)
	{
		if(icon != null)
		{
			if (bOn)
			{
				icon.canvasRenderer.SetAlpha(1f);
			}
			else
			{
				icon.canvasRenderer.SetAlpha(unselectAlpha/255f);
			}
		}
	}
}
