/*
 * Holds the player's sound, voice, language and room preferences in static fields. Each property
 * setter updates its field and writes it to PlayerPrefs under a fixed key, and some setters also
 * act on the sound manager or localization right away. LoadOption reads every stored value back
 * with a default and sends it through those setters, so loading repeats the same side effects as a
 * change. Game voice folders depend on both gender and language, so each of those two setters
 * reloads them using whatever the other field holds at that moment.
 */
using UnityEngine;

public class BQOption
{
    // Sound settings
    static private bool _bBgm = true;
    static public bool bBgm
    {
        get { return _bBgm; }
        set
        {
            _bBgm = value;
            // PlayerPrefs has no bool type, so flags are stored as 1 or 0.
            PlayerPrefs.SetInt("bgm_sound", _bBgm ? 1 : 0);

            // Playback is only started or stopped when the active scene uses background music;
            // otherwise only the flag and its stored value change.
            if (UIBaseScene.active.bUseBgm)
            {
                if (value)
                    BQSingleton<BQSoundManager>.Instance.PlayCurBgm();
                else
                    BQSingleton<BQSoundManager>.Instance.StopCurBGM(false);
            }
        }
    }
    static private bool _bSfx = true;
    static public bool bSfx
    {
        get { return _bSfx; }
        set
        {
            _bSfx = value;
            PlayerPrefs.SetInt("sfx_sound", _bSfx ? 1 : 0);
        }
    }
    static private bool _bVoice = true;
    static public bool bVoice
    {
        get { return _bVoice; }
        set
        {
            _bVoice = value;
            PlayerPrefs.SetInt("voice", _bVoice ? 1 : 0);
        }
    }

    static private string _strVoiceGender;
    static public string strVoiceGender
    {
        get { return _strVoiceGender; }
        set
        {
            // Any language other than "id" maps to the en-US folder, so gender "female" with
            // language "ko" loads Voice/Game/en-US/female.
            _strVoiceGender = value;
            PlayerPrefs.SetString("voice_gender", _strVoiceGender);

            // Load cardranks voice clips by gender
            BQSingleton<BQSoundManager>.Instance.LoadCardrankVoice("Voice/Cardrank/" + _strVoiceGender);

            // Load game voice clips by gender and language
            BQSingleton<BQSoundManager>.Instance.LoadGameVoice("Voice/Game/" + (_strLanguage == "id" ? "id" : "en-US") + "/" + _strVoiceGender);
        }
    }

    static private string _strLanguage;
    static public string strLanguage
    {
        get { return _strLanguage; }
        set
        {
            // Welcome and dealer voices depend only on language, while game voices are reloaded
            // here with the current gender, mirroring the gender setter.
            _strLanguage = value;
            PlayerPrefs.SetString("language", _strLanguage);
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(_strLanguage);

            // Load game voice clips by gender and language
            BQSingleton<BQSoundManager>.Instance.LoadGameVoice("Voice/Game/" + (_strLanguage == "id" ? "id" : "en-US") + "/" + _strVoiceGender);

            // Load welcome voice clips by language
            BQSingleton<BQSoundManager>.Instance.LoadWelcomeVoice("Voice/Welcome/" + (_strLanguage == "id" ? "id" : "en-US"));

            // Load dealer voice clips by language
            BQSingleton<BQSoundManager>.Instance.LoadDealerVoice("Voice/Dealer/" + (_strLanguage == "id" ? "id" : "en-US"));
        }
    }

    static private int _nRoomType;
    static public int nRoomType
    {
        get { return _nRoomType; }
        set
        {
            _nRoomType = value;
            PlayerPrefs.SetInt("room_type", _nRoomType);
        }
    }

    static private string _strRoomSpeed;
    static public string strRoomSpeed
    {
        get { return _strRoomSpeed; }
        set
        {
            _strRoomSpeed = value;
            PlayerPrefs.SetString("room_speed_1", _strRoomSpeed);
        }
    }

    static private int _nRoomMaxPlayer;
    static public int nRoomMaxPlayer
    {
        get { return _nRoomMaxPlayer; }
        set
        {
            _nRoomMaxPlayer = value;
            PlayerPrefs.SetInt("room_max_player_1", _nRoomMaxPlayer);
        }
    }

    static private bool _bInviteRoom;
    static public bool bInviteRoom
    {
        get { return _bInviteRoom; }
        set
        {
            _bInviteRoom = value;
            PlayerPrefs.SetInt("invite_room", _bInviteRoom ? 1 : 0);
        }
    }

    static public void LoadOption()
    {
        // A missing key yields the default 1, which reads as true, and any stored value other than
        // 0 also reads as true.
        bBgm = PlayerPrefs.GetInt("bgm_sound", 1) == 0 ? false : true;
        bSfx = PlayerPrefs.GetInt("sfx_sound", 1) == 0 ? false : true;
        bVoice = PlayerPrefs.GetInt("voice", 1) == 0 ? false : true;
        // Gender is set before language, so the gender setter builds its game voice path while
        // _strLanguage still holds its previous value (null on the first load, giving en-US). The
        // language setter two lines below then reloads game voices with the loaded language.
        strVoiceGender = PlayerPrefs.GetString("voice_gender", "female");

        string default_lang = GetDefaultLanguageCode();
        strLanguage = PlayerPrefs.GetString("language", default_lang);

        // Room defaults apply only when the key has never been written.
        nRoomType = PlayerPrefs.GetInt("room_type", 101010);
        strRoomSpeed = PlayerPrefs.GetString("room_speed_1", "fast");
        nRoomMaxPlayer = PlayerPrefs.GetInt("room_max_player_1", 5);
        bInviteRoom = PlayerPrefs.GetInt("invite_room", 1) == 0 ? false : true;
    }

    /// <summary>
    /// Indonesian gives "id" and Korean gives "ko"; English and every other system language fall
    /// back to "en-US".
    /// </summary>
    static string GetDefaultLanguageCode()
    {
        string lang_code = "en-US";

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Indonesian: ///< Indonesian.
                lang_code = "id";
                break;

            case SystemLanguage.English: ///< English.
                lang_code = "en-US";
                break;

            case SystemLanguage.Korean: ///< Korean.
                lang_code = "ko";
                break;
        }

        return lang_code;
    }
}
