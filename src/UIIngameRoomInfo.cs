/*
 * Room information panel for a game scene. It starts hidden and polls every 0.1 s until the data
 * manager holds current room info. It then shows itself only if the room mode matches this panel:
 * "original" when bTournament is false, "tournament" when it is true. Once shown, it fills in the
 * room number, the buy-in, and either the speed or the league name, and it refreshes the blind
 * amount every 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIngameRoomInfo : MonoBehaviour
{
	public bool bTournament;

	public Text txtRoomName;
	public Text txtRoomNo;
	public Text txtRoomBuyin;
	public Text txtRoomSpeed;
	public Image imgRoomSpeed;
	public Text txtRoomBlind;

	void Start()
	{
		gameObject.SetActive(false); 

		InvokeRepeating("CheckRoomInfo", 0f, 0.1f);
	}

	void CheckRoomInfo()
	{
		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null)
        {
			// Polling stops as soon as room info appears, even if the mode doesn't match, so a
			// mismatched panel stays hidden.
			CancelInvoke("CheckRoomInfo");

			if((BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "original" && !bTournament) || 
				(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "tournament" && bTournament)) 
			{
				SetInfo();
			}
		}
    }

	void SetInfo()
	{
		gameObject.SetActive(true);

		// The values are padded with spaces, for example room 12 becomes "#12   ".
		txtRoomNo.text = "#" + BQSingleton<BQDataManager>.Instance.curGameRoomInfo.room_id.ToString() + "   ";
		txtRoomBuyin.text = " " + BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.buy_in, true) + "   ";

		if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "original") 
		{
			if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.speed == "fast")
				imgRoomSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.roominfo_speed_fast;
			else
				imgRoomSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.roominfo_speed_normal;
			
			// Any speed other than "fast" gets the normal icon; the label is the speed string in
			// upper case.
			txtRoomSpeed.text = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.speed.ToUpper();
		}
		
		else if (BQSingleton<BQDataManager>.Instance.curGameRoomInfo.mode == "tournament") 
		{
			// The league name comes from the localization key "LeagueName_" followed by the league
			// id, for example "LeagueName_3".
			txtRoomName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("LeagueName_" + BQSingleton<BQDataManager>.Instance.curGameRoomInfo.league_id.ToString()) + "  ";
        }

		InvokeRepeating("SetSimpleRoomInfo", 0f, 0.5f);
    }

	public void SetSimpleRoomInfo() // 블라인드 표시, 각 토너먼트 IngameRoomInfo에서 BlindManager에 접근이 불가하고 UIIngameTournament에서 Invoke 후 강제 호출 불가하므로 자동으로 호출을 해준다
    {
		if(BQSingleton<BQDataManager>.Instance.curGameRoomInfo != null && txtRoomBlind != null)
        {
			txtRoomBlind.text = BQUtil.ConvertGoldstring(BQSingleton<BQDataManager>.Instance.curGameRoomInfo.blind_amount, true);
        }
    }
}
