// Part of the scene table: a call that a scene keeps on a control of a prefab (a toggle's, a
// dropdown's or a button's event calling a handler of the prefab's own component). The engine's
// clone starts its events with no listeners, so the control carries this component, which adds
// the call to the clone's event when the clone wakes.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PersistentCall : MonoBehaviour
{
	[SerializeField] MonoBehaviour target;
	[SerializeField] string method;

	public static void Add(Selectable control, MonoBehaviour target, string method)
	{
		PersistentCall call = control.gameObject.AddComponent<PersistentCall>();
		call.target = target;
		call.method = method;
	}

	void Awake()
	{
		Toggle toggle = GetComponent<Toggle>();
		if (toggle != null) toggle.onValueChanged.AddListener((UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), target, method));
		Dropdown dropdown = GetComponent<Dropdown>();
		if (dropdown != null) dropdown.onValueChanged.AddListener((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), target, method));
		Button button = GetComponent<Button>();
		if (button != null) button.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
	}
}
