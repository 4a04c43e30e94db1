/*
 * One row of a room list. SetInfo checks whether the local user's chips fit a room type matching
 * this room, then colors and toggles the row and writes localized mode and speed labels. OnBtn,
 * the click handler, looks the room up again in the SmartFox client. It then enters as a player,
 * offers a popup whose confirm enters as a spectator (room full or chips out of range), or
 * refreshes the list if the room is gone. GoToGame stores the room and spectator flag in
 * BQDataManager before loading the Game scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Sfs2X.Entities;
using UnityEngine.UI;
using SmartLocalization;
using System;

public class UIRoomListItem : MonoBehaviour {

    /// <summary>
    /// These colors are public, so values set in the inspector override the defaults.
    /// </summary>
    public Color32 colorYellow = new Color32(255, 255, 0, 255);
    public Color32 colorOrange = new Color32(255, 163, 4, 255);
    public Color32 colorRed = new Color32(255, 0, 0, 255);

    private RoomInfo roomInfo;

    public Text txtRoomId;
    public Text txtBlindBuyIn;
    public Text txtMode;
    public Text txtSpeed;
    public Text txtPlayers;

    public Image imgSpeed;

    public Button btnEnabled;
    public Button btnDisabled;

    private bool bPlayable;
    private bool bFull;

    public void SetInfo(RoomInfo rmInfo) 
    {
        if (rmInfo == null)
            return;

        roomInfo = rmInfo;
        bPlayable = false;

        // The room is playable if some room-type row has min_chip at or below the user's chips,
        // max_chip of 0 (no upper limit) or at least the chips, and a roomtype_id equal to
        // room_type. For example, 5000 chips against a row with min 1000, max 0 and type 3 matches
        // room_type 3. An empty table leaves bPlayable false.
        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlRoomType.data.Count; ++i)
        {
            if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].min_chip <= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
            {
                if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip == 0 || BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].max_chip >= BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                {
                    if (BQSingleton<BQDataManager>.Instance.xlRoomType.data[i].roomtype_id == roomInfo.room_type)
                    {
                        bPlayable = true;
                        break;
                    }
                }
            }
        }

        // off bg
        if (bPlayable)
        {
            btnEnabled.gameObject.SetActive(true);
            btnDisabled.gameObject.SetActive(false);

            txtBlindBuyIn.color = colorYellow;
        }
        else
        {
            btnEnabled.gameObject.SetActive(false);
            btnDisabled.gameObject.SetActive(true);

            txtBlindBuyIn.color = colorRed;
        }

        // The player count is orange only when the room is playable and has a free seat; otherwise
        // it is red.
        if (bPlayable && roomInfo.userCount < roomInfo.max_player)
        {
            txtPlayers.color = colorOrange;
        }
        else
        {
            txtPlayers.color = colorRed;
        }

        // room info
        txtRoomId.text = roomInfo.room_id.ToString();
        txtBlindBuyIn.text = BQUtil.ConvertGoldstring(roomInfo.buy_in, true);

        // A mode or speed value not listed in these switches leaves the previous text and speed
        // sprite unchanged.
        switch (roomInfo.mode)
        {
            case "original":
                txtMode.text = LanguageManager.Instance.GetTextValue("RoomListItem.Mode.Original");
                break;

            case "joker":
                txtMode.text = LanguageManager.Instance.GetTextValue("RoomListItem.Mode.Joker");
                break;
        }

        switch (roomInfo.speed)
        {
            case "normal":
                txtSpeed.text = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Normal");
                imgSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.gamespeed_normal;
                break;

            case "fast":
                txtSpeed.text = LanguageManager.Instance.GetTextValue("RoomListItem.Speed.Fast");
                imgSpeed.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.gamespeed_fast;
                break;
        }

        txtPlayers.text = roomInfo.userCount.ToString() + "/" + roomInfo.max_player.ToString();
    }

    public int GetRoomId()
    {
        // Returns 0 until SetInfo has stored a room.
        int iRoomId = 0;

        if (roomInfo != null)
        {
            iRoomId = roomInfo.room_id;
        }

        return iRoomId;
    }

    public void OnBtn()
    {
        if (roomInfo == null)
            return;

        // While tournament matching is active, entering is blocked. The popup's callback sends a
        // leave-queue request instead of opening the room.
        if (BQSingleton<BQDataManager>.Instance.myUserInfo.isTnmtMatching) {
            UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Body")
                , this.ContinueCallback, true, LanguageManager.Instance.GetTextValue("TournamentMatchPop.Limit.Continue"));
            return;
        }

        // A null result means the SmartFox client no longer knows this room id, so the else branch
        // refreshes the list.
        Room smartRm = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById(roomInfo.room_id);

        if (smartRm != null)
        {
            if (bPlayable)  // enter game
            {
                // bFull is recorded here because GoToGame reads it; the confirm on the full-room
                // popup enters as a spectator.
                if (roomInfo.userCount < roomInfo.max_player)
                {
                    bFull = false;
                    GoToGame();
                }
                else
                {
                    bFull = true;
                    UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("RoomListItem.Popup.FullPlayer"), GoToGame);
                }
            }
            else    // just view
            {
                // If no row is found for room_type, or neither chip check fires, the click does
                // nothing.
                var roomType = BQSingleton<BQDataManager>.Instance.xlRoomType.GetData(roomInfo.room_type);
                if (roomType != null)
                {
                    if (roomType.min_chip > BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                    {
                        // The placement request goes out before the popup. Since bPlayable is
                        // false, confirming enters as a spectator.
                        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterFailLack");
                        UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("RoomListItem.Popup.TooLittleChips"), GoToGame);
                    }
                    else if (roomType.max_chip != 0 && roomType.max_chip < BQSingleton<BQDataManager>.Instance.myUserInfo.chip)
                    {
                        BQSingleton<BQTapjoyManager>.Instance.RequestPlacement("EnterFailMuch");
                        UIBaseScene.active.ActiveTwoBtnMessagePop(LanguageManager.Instance.GetTextValue("RoomListItem.Popup.TooMuchChips"), GoToGame);
                    }
                }
            }
        }
        else 
        {
            UIRoomListPop.active.RefreshList();
            UIBaseScene.active.ActiveOneBtnMessagePop("Room no longer exists.", null);
        }
    }

    // go to game
    void GoToGame()
    {
        BQSingleton<BQDataManager>.Instance.bMakeGameRoom = false;
        BQSingleton<BQDataManager>.Instance.curGameRoomInfo = roomInfo;
        // bFull is only set in the playable branch of OnBtn; when the room is not playable,
        // bPlayable alone makes the user a spectator.
        BQSingleton<BQDataManager>.Instance.bAsSpectator = (!bPlayable || bFull);
        BQSingleton<BQDataManager>.Instance.bTnmt = false;
        BQSingleton<BQSceneManager>.Instance.ChangeScene("Game");
    }

    void ContinueCallback()
    {
        // The request carries this class's name and the room id as a string.
        UIBaseScene.active.SendToServer_ReqLeaveTournamentQueue(this.GetType().Name, roomInfo.room_id.ToString());
    }
}
