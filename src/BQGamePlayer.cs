using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the seat views at the table (network and tutorial). It keeps the seat's texts, fold
/// and betting state and the shown chip count; the subclasses draw the rest.
/// </summary>
public class BQGamePlayer : MonoBehaviour
{
	public Text nick_txt;
	public Text chip_txt;
	public Text lv_txt;
	public GameObject winnerEffect;
	/// <summary>Shows the emoticon sent from this seat.</summary>
	public Image emoticonImg;

	[HideInInspector]
	public RectTransform rectTrans;
	[HideInInspector]
	public bool bFold = false;
	/// <summary>While set, UpdatePlayerGold leaves the shown chips as they are.</summary>
	[HideInInspector]
	public bool bLockUpdateGold = false;
	[HideInInspector]
	public long curPlayerGold = 0;
	/// <summary>The last betting action of this round: "BET", "RAISE", "CALL", "CHECK", "ALLIN", "FOLD" or empty.</summary>
	[HideInInspector]
	public string lastBettingType = string.Empty;
	[HideInInspector]
	public int remainRaise = 0;

	private Coroutine emoticonCrtn;

	public virtual void Awake()
	{
		rectTrans = GetComponent<RectTransform>();
		emoticonImg.gameObject.SetActive(false);
	}

	public virtual void Start()
	{
	}

	public virtual void SetInfo(UserInfo player)
	{
	}

	public virtual void SetInfo(TutoUserInfo player)
	{
	}

	public virtual void UpdateInfo(UserInfo player)
	{
	}

	public virtual void SetSeatInfo(sUserSeat seatinfo)
	{
	}

	public virtual bool SameUser(int id)
	{
		return false;
	}

	public virtual bool IsAlive()
	{
		return !bFold;
	}

	public virtual void Blind(long gold)
	{
	}

	public virtual void TakeBone(BQBoneDeck.Bone bone, bool bHidden = false)
	{
	}

	/// <summary>Called by a BQBones under this seat when its deal animation ends.</summary>
	public virtual void TakeBoneFinish(BQBones bone)
	{
	}

	public virtual void TakeHideBone()
	{
	}

	public virtual void HiddenMaskOpened()
	{
	}

	public virtual void OpenCard()
	{
	}

	public virtual void SC_OpenCards(List<int[]> opens, int[] score)
	{
	}

	public virtual void ResultEffect(int[] score)
	{
	}

	/// <summary>Shows the winner effect; type is a BQConstants.WinType value.</summary>
	public virtual void NotifyWin(int type)
	{
		winnerEffect.SetActive(true);
	}

	public virtual void TakePrize(long prize)
	{
	}

	public virtual void NotifyPlayerAlone()
	{
	}

	// ---- betting shown from the server ----
	public virtual void SC_PlayerBettingStart(long prev_raise)
	{
	}

	public virtual void SetMaxRaiseAmount(long max)
	{
	}

	public virtual void SC_PlayerRaise(long gold, bool bBet = false)
	{
	}

	public virtual void SC_PlayerAllIn()
	{
	}

	public virtual void SC_PlayerCall(long gold)
	{
	}

	public virtual void SC_PlayerCheck()
	{
	}

	/// <summary>The seat folds: it is out of this hand.</summary>
	public virtual void SC_PlayerDie()
	{
		bFold = true;
	}

	public virtual void PlayerBettingEnd()
	{
	}

	public virtual void PlayerRaiseTurnOver()
	{
	}

	public virtual void PlayerGatherChipOver()
	{
	}

	// ---- betting by the local player ----
	public virtual void CS_Raise(long roundPotTotal)
	{
	}

	public virtual void CS_Call()
	{
	}

	public virtual void CS_Check()
	{
	}

	public virtual void CS_Die()
	{
	}

	public virtual void CS_AllIn()
	{
	}

	public virtual void BettingStepBtnClicked(long raisegold)
	{
	}

	// ---- chips ----
	/// <summary>Shows gold on chip_txt unless bLockUpdateGold is set.</summary>
	public virtual void UpdatePlayerGold(long gold)
	{
		if(bLockUpdateGold)
			return;

		chip_txt.text = gold > 0 ? BQUtil.ConvertGoldstring(gold) : "$0";
		curPlayerGold = gold;
	}

	public virtual IEnumerator UpdatePlayerChipCrtn(long newchip)
	{
		yield break;
	}

	public virtual void LockUpdateGold(bool b)
	{
		bLockUpdateGold = b;
	}

	/// <summary>Plays the named emoticon over the seat for 2 seconds.</summary>
	public virtual void ShowEmoticon(string emoticon)
	{
		Sprite[] frames = BQSingleton<BQDataManager>.Instance.spriteSet.GetEmoticonSpriteArray(emoticon);
		if(frames == null || frames.Length == 0)
			return;

		if(emoticonCrtn != null)
			StopCoroutine(emoticonCrtn);
		emoticonCrtn = StartCoroutine(EmoticonCrtn(frames));
	}

	IEnumerator EmoticonCrtn(Sprite[] frames)
	{
		emoticonImg.gameObject.SetActive(true);
		float elapse = 0f;
		int frame = 0;
		while(elapse < 2f)
		{
			emoticonImg.sprite = frames[frame % frames.Length];
			frame++;
			elapse += 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		emoticonImg.gameObject.SetActive(false);
		emoticonCrtn = null;
	}
}
