using UnityEngine;
using UnityEngine.UI;

///UI 버튼의 상태를 관리하는 클래스 
public class BQButtonMgr : MonoBehaviour 
{	
	public Button btn;
	public Text label;

	public Color disableColor = Color.gray;

	public void Awake()
	{	
		// Replaces any Inspector-assigned references; either field stays null if the component is
		// absent.
		btn = GetComponent<Button>();
		label = GetComponentInChildren<Text>();
	}

	///버튼의 상태 설정 
	///	@param enable : 활성화 여부
	public virtual void SetEnable(bool enable)
	{
		if(btn != null)
			btn.interactable = enable;

		// Enabling always sets white, not the label's original color.
		if(label != null)
			label.color = (enable == true) ? Color.white : disableColor;
	}

}
