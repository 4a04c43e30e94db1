/*
 * Rules panel; its SetInfo, called when the rules tab opens, has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtRulePan : MonoBehaviour {
	public void SetInfo() {

	}
}
