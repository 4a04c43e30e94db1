/*
 * Keeps a player summary widget (nickname, level, experience bar, VIP art) in step with
 * BQDataManager's myUserInfo by polling it every 0.1 s while enabled. The portrait is loaded once
 * at Start and again on OnPhotoChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyInfo : MonoBehaviour
{
	/// <summary>
	/// 닉네임 TEXT
	/// </summary>
	public Text txtNickname;
	
	/// <summary>
	/// 레벨 TEXT
	/// </summary>
	public Text txtLevel;
	
	/// <summary>
	/// 초상화 IMAGE
	/// </summary>
	public Image imgPortrait;

	/// <summary>
	/// VIP 프로필 VIEW.
	/// </summary>
	public Image imgVipLine;
	public Image imgVip;

	/// <summary>
	/// 경험치 IMAGE
	/// </summary>
	public Image imgExp;

	public static UIMyInfo active = null;

	void Awake()
	{
		active = this;
	}

	void OnEnable()
	{
		// Cancelling in OnDisable keeps each re-enable from stacking a second repeating call.
		InvokeRepeating("RefreshInfo", 0f, 0.1f);
	}

	void OnDisable()
	{
		CancelInvoke("RefreshInfo");
	}

	// Use this for initialization
	void Start ()
	{
		// 프로필 이미지 처리
		if (BQSingleton<BQDataManager>.Instance.myUserInfo != null)
		{
			BQSingleton<BQDataManager>.Instance.SetPortraitImage(
				BQSingleton<BQDataManager>.Instance.myUserInfo.user_account,
				BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser(),
				BQSingleton<BQDataManager>.Instance.myUserInfo.custom_photo_url,
				ref this.imgPortrait);
		}
		else if (BQSingleton<BQDataManager>.Instance.spriteSet != null)
		{
			// With no user info the default portrait is shown; if spriteSet is also null the image
			// is left as it is.
			imgPortrait.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.defaultPortrait;
		}
		
	}

	void RefreshInfo()
	{
		if (BQSingleton<BQDataManager>.Instance.myUserInfo != null)
		{
			this.txtNickname.text = BQSingleton<BQDataManager>.Instance.myUserInfo.nickname;
			this.txtLevel.text = BQSingleton<BQDataManager>.Instance.myUserInfo.level.ToString();
			// The float casts make this a fractional ratio: exp 250 of exp_max 1000 gives a 0.25
			// fill.
			this.imgExp.fillAmount = (float)BQSingleton<BQDataManager>.Instance.myUserInfo.exp / (float)BQSingleton<BQDataManager>.Instance.myUserInfo.exp_max;
			// Both branches always use index 0 of the profile line and VIP image sets.
			this.imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
			this.imgVip.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.vipimage[0];
		}
		else
		{
			this.txtNickname.text = string.Empty;
			this.txtLevel.text = "0";
			this.imgExp.fillAmount = 0f;
			this.imgVipLine.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.profileline[0];
			this.imgVip.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.vipimage[0];
		}
	}

	public void OnPhotoChanged()
	{
		// Repeats the Start lookup so a changed photo is shown; ref lets SetPortraitImage assign
		// the imgPortrait field itself.
		BQSingleton<BQDataManager>.Instance.SetPortraitImage(
			BQSingleton<BQDataManager>.Instance.myUserInfo.user_account,
			BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser(),
			BQSingleton<BQDataManager>.Instance.myUserInfo.custom_photo_url,
			ref this.imgPortrait);
	}
}
