/*
 * Fills one row of the tournament result list. SetInfo chooses the local-player or other-player
 * colours from the result popup and shows the trophy image for ranks 1 and 2 or the bankruptcy
 * round for other ranks. It then formats the prizes and league standing and finishes with
 * SetStyle, which applies colour and boldness to every text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITnmtResultListItem : MonoBehaviour
{
	public Image imgRank;
	public Text txtRank;
	public Text txtNickname;
	public Text txtRound;
	public Text txtMatchPrize;
	public Text txtBonusPrize;
	public Text txtTotalRank;
	public Text txtTotalAmount;
	public GameObject goMatchResult;

	/// <summary>
	/// Per-row style state that SetInfo sets and SetStyle reads, so SetInfo must fill these in
	/// before calling SetStyle.
	/// </summary>
	bool bBold = false;
	Color32 colorFnt;
	string strColorTag = string.Empty;
	public void SetInfo(sTnmtResult tnmtResult)
	{
		if (tnmtResult.bMe)
		{
			colorFnt = UITournamentResultPop.active.colorMyRank;
			// Builds a rich-text tag from the Color32 bytes as RRGGBBAA hex. For example, (255,
			// 128, 0, 255) gives "<color=#FF8000FF>".
			strColorTag = string.Format("<color=#{0}{1}{2}{3}>", UITournamentResultPop.active.colorMyRank.r.ToString("X2")
			                            , UITournamentResultPop.active.colorMyRank.g.ToString("X2")
			                            , UITournamentResultPop.active.colorMyRank.b.ToString("X2")
			                            , UITournamentResultPop.active.colorMyRank.a.ToString("X2"));
		}
		else
		{
			colorFnt = UITournamentResultPop.active.colorOtherRank;
			strColorTag = string.Format("<color=#{0}{1}{2}{3}>", UITournamentResultPop.active.colorOtherRank.r.ToString("X2")
			                            , UITournamentResultPop.active.colorOtherRank.g.ToString("X2")
			                            , UITournamentResultPop.active.colorOtherRank.b.ToString("X2")
			                            , UITournamentResultPop.active.colorOtherRank.a.ToString("X2"));
		}
		
		gameObject.SetActive(true);
		// Ranks 1 and 2 are bold and show the rank image and match result instead of the round.
		if(tnmtResult.nRank <= 2)
		{
			bBold = true;
			imgRank.gameObject.SetActive(true);
			if(txtRound != null)
			{
				txtRound.gameObject.SetActive(false);
			}
			if (goMatchResult != null)
			{
				goMatchResult.SetActive(true);
			}
		}
		else
		{
			bBold = false;
			imgRank.gameObject.SetActive(false);
			if(txtRound != null)
			{
				txtRound.gameObject.SetActive(true);
				txtRound.text = "ROUND " + tnmtResult.nBankruptedRound.ToString();
				// goMatchResult is only turned off when txtRound exists, so rows without txtRound
				// keep its previous state.
				if (goMatchResult != null)
				{
					goMatchResult.SetActive(false);
				}
			}
		}
		
		txtRank.text = tnmtResult.nRank.ToString();
		txtNickname.text = tnmtResult.strNickname;
		txtMatchPrize.text = BQUtil.ConvertGoldstring(tnmtResult.nMatchPrize, true);
		txtBonusPrize.color = Color.white;
		// A zero or negative bonus leaves the text empty, and SetStyle then wraps only the colour
		// tags around it.
		if (tnmtResult.nBonusPrize > 0)
		{
			txtBonusPrize.text = "<color=#943A00FF>+ </color>" + BQUtil.ConvertGoldstring(tnmtResult.nBonusPrize, true);  
		}
		else
		{
			txtBonusPrize.text = string.Empty;
		}

		txtTotalRank.text = BQUtil.ConvertRankString(tnmtResult.nLeagueRank);
		txtTotalAmount.text = BQUtil.ConvertGoldstring(tnmtResult.nLeagueScore, true);
		
		SetStyle();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void SetStyle()
	{
		txtRank.color = colorFnt;
		txtRank.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		txtNickname.color = colorFnt;
		txtNickname.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		
		if(txtRound != null)
		{
			txtRound.color = colorFnt;
			txtRound.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		}
		
		txtMatchPrize.color = colorFnt;
		txtMatchPrize.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		// The bonus is coloured by wrapping it in a tag, because its text already holds an inner
		// tag for the "+" sign. SetInfo rewrites the text before each call, so the tags do not
		// pile up across calls.
		txtBonusPrize.text = strColorTag + txtBonusPrize.text + "</color>";
		txtBonusPrize.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		txtTotalRank.color = colorFnt;
		txtTotalRank.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
		txtTotalAmount.color = colorFnt;
		txtTotalAmount.fontStyle = bBold ? FontStyle.Bold : FontStyle.Normal;
	}
}
