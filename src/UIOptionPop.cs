using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Options pop-up. Each setting is a pair of radio toggles, and a handler acts only when its toggle
/// turns on.
/// </summary>
public class UIOptionPop : UIBasePop
{
	/// <summary>
	/// BGM 켬 Radio Toggle
	/// </summary>
	public Toggle tglBgmOn;

	/// <summary>
	/// BGM 끔 Radio Toggle
	/// </summary>
	public Toggle tglBgmOff;

	/// <summary>
	/// 효과음 켬 Radio Toggle
	/// </summary>
	public Toggle tglSfxOn;

	/// <summary>
	/// 효과음 끔 Radio Toggle
	/// </summary>
	public Toggle tglSfxOff;

	/// <summary>
	/// 액션멘트 켬 Radio Toggle
	/// </summary>
	public Toggle tglVoiceOn;

	/// <summary>
	/// 액션멘트 끔 Radio Toggle
	/// </summary>
	public Toggle tglVoiceOff;

	/// <summary>
	/// 남성 보이스 Radio Toggle
	/// </summary>
	public Toggle tglMale;

	/// <summary>
	/// 여성 보이스 Radio Toggle
	/// </summary>
	public Toggle tglFemale;

	/// <summary>
	/// 친구 요청 받기 켬 Radio Toggle
	/// </summary>
	public Toggle tglFriendReqOn;

	/// <summary>
	/// 친구 요청 받기 끔 Radio Toggle
	/// </summary>
	public Toggle tglFriendReqOff;

	/// <summary>
	/// 채팅 초대받기 켬 Radio Toggle
	/// </summary>
	public Toggle tglInviteRoomOn;
	
	/// <summary>
	/// 채팅 초대받기 끔 Radio Toggle
	/// </summary>
	public Toggle tglInviteRoomOff;

	/// <summary>
	/// 언어 선택 DropDown
	/// </summary>
	public Dropdown ddLanguage;

	/// <summary>
	/// 튜토리얼 버튼.
	/// </summary>
	public Button btnTutorial;
	
	/// <summary>
	/// Setting a toggle to on fires its handler, so loading the pop-up writes the same values back
	/// to BQOption. For friend requests, it also sends a server request whenever the toggle's state
	/// changes.
	/// </summary>
	public void SetInfo()
	{
		if (BQOption.bBgm)
		{
			this.tglBgmOn.isOn = true;
		}
		else
		{
			this.tglBgmOff.isOn = true;
		}
		
		if (BQOption.bSfx)
		{
			this.tglSfxOn.isOn = true;
		}
		else
		{
			this.tglSfxOff.isOn = true;
		}

		if (BQOption.bVoice)
		{
			this.tglVoiceOn.isOn = true;
		}
		else
		{
			this.tglVoiceOff.isOn = true;
		}
		
		// Any value other than "female" shows as male.
		if (BQOption.strVoiceGender == "female")
		{
			this.tglFemale.isOn = true;
		}
		else
		{
			this.tglMale.isOn = true;
		}

		
		if (BQOption.bInviteRoom)
		{
			this.tglInviteRoomOn.isOn = true;
		}
		else
		{
			this.tglInviteRoomOff.isOn = true;
		}

		// The server field is a refuse flag, so true selects the Off toggle.
		if (BQSingleton<BQDataManager>.Instance.myUserInfo.refuse_friend_req)
		{
			this.tglFriendReqOff.isOn = true;
		}
		else
		{
			this.tglFriendReqOn.isOn = true;
		}

		// Captions are refreshed before the value is set. The dropdown's value change then
		// refreshes the caption through OnLanguageChanged.
		RefreshDropDownText();

		// 현재 세팅된 언어로 체크 표시
		switch(BQOption.strLanguage)
		{
		// 영어
		case "en-US":
			this.ddLanguage.value = 0;
			break;
		// 인도네시아어
		case "id":
			this.ddLanguage.value = 1;
			break;
		// 한국어
		case "ko":
			this.ddLanguage.value = 2;
			break;
		}

		// The tutorial button is shown only in the main scene.
		if(BQSingleton<BQSceneManager>.Instance.IsMainScene())
		{
			btnTutorial.gameObject.SetActive(true);
		}
		else
		{
			btnTutorial.gameObject.SetActive(false);
		}

	}

	void RefreshDropDownText()
	{
		// Assumes the dropdown has at least three options.
		ddLanguage.options[0].text = LanguageManager.Instance.GetTextValue("OptionPop.English");
		ddLanguage.options[1].text = LanguageManager.Instance.GetTextValue("OptionPop.Indonesian");
		ddLanguage.options[2].text = LanguageManager.Instance.GetTextValue("OptionPop.Korean");
		ddLanguage.captionText.text = ddLanguage.options[ddLanguage.value].text;
	}

	public void OnBgmOnValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bBgm = true;
		}
	}
	
	public void OnBgmOffValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bBgm = false;
		}
	}

	public void OnSfxOnValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bSfx = true;
		}
	}

	public void OnSfxOffValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bSfx = false;
		}
	}

	public void OnVoiceOnValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bVoice = true;
		}
	}
	
	public void OnVoiceOffValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bVoice = false;
		}
	}

	public void OnMaleValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.strVoiceGender = "male";
		}
	}

	public void OnFemaleValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.strVoiceGender = "female";
		}
	}

	public void OnInviteRoomOnValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bInviteRoom = true;
		}
	}
	
	public void OnInviteRoomOffValueChanged(bool bOn)
	{
		if (bOn)
		{
			BQOption.bInviteRoom = false;
		}
	}

	public void OnFriendRequestOnValueChanged(bool bOn)
	{
		if (bOn)
		{
			// Sends a refuse flag, so turning On sends false.
			UIBaseScene.active.SendToServer_ReqFriendRequestOption(false);
		}
	}

	public void OnFriendRequestOffValueChanged(bool bOn)
	{
		if (bOn)
		{
			UIBaseScene.active.SendToServer_ReqFriendRequestOption(true);
		}
	}

	public void OnLanguageChanged(int nIndex)
	{
		switch(nIndex)
		{
		// 영어.
		case 0:
			BQOption.strLanguage = "en-US";
			break;
		// 인도네시아어.
		case 1:
			BQOption.strLanguage = "id";
			break;
		// 한국어.
		case 2:
			BQOption.strLanguage = "ko";
			break;
		// An unknown index falls back to English.
		default:
			BQOption.strLanguage = "en-US";
			break;
		}

		RefreshDropDownText();
	}


	public void OnTutorialBtn()
	{
		UIMainLobbyView.active.DoTutorial();
		ClearPop();
	}
	
	
	public void OnCloseBtn()
	{
		this.ClearPop();
	}


	/// <summary>
	/// Plays the scale-down after the base clear.
	/// </summary>
	public override void ClearPop()
	{
		base.ClearPop();

		this.ScaleDown();
	}
}
