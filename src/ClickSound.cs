/*
 * Plays a named sound effect through the sound manager when the Selectable on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class ClickSound : MonoBehaviour , IPointerClickHandler
{
	private Selectable button;

	public string strClickSoundName = "ui_button_click";

    private void Start()
	{
		button = GetComponent<Selectable>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// An empty or null name turns the sound off for this object.
		if (!string.IsNullOrEmpty(strClickSoundName) && button!=null)
			BQSingleton<BQSoundManager>.Instance.PlaySfx(strClickSoundName, false);
	}
}
