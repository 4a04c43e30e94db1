/*
 * Singleton that stays alive across scene loads. Init caps the frame rate at 30, then loads
 * options, sounds, data and language before starting BQIAPManager and BQTapjoyManager.
 */
using UnityEngine;

public class BQAppManager : BQSingleton<BQAppManager>
{
	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	public void Init()
	{
        Application.targetFrameRate = 30;

        BQOption.LoadOption();

		BQSingleton<BQSoundManager>.Instance.LoadSounds ();

		BQSingleton<BQDataManager>.Instance.LoadData ();

		BQSingleton<BQLangManager>.Instance.LoadData ();

		BQSingleton<BQIAPManager>.Instance.Init ();

    BQSingleton<BQTapjoyManager>.Instance.Init ();

        ShowFpsCounter();

        Debug.Log("Device ID : " + BQPlugin.GetDeviceID());
    }

    void ShowFpsCounter()
    {
    }
}
