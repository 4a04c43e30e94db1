/*
 * Bridges to an Android Java plugin class through Unity's AndroidJavaClass and AndroidJavaObject
 * API. Each call first fetches the current Unity activity through GetCurActivity, and does nothing
 * or returns a fallback when that is null. Calls that change the Android UI are posted with
 * runOnUiThread and return before the Java side runs. Value queries and the settings call are made
 * directly on the calling thread. While the static s_bIgnoreProgress flag is set, ShowProgress
 * does nothing.
 */
using UnityEngine;

/// <summary>
/// 안드로이드 자바 플로그인과 련계를 맺는 부분.
/// </summary>
public class BQPlugin {

    /// <summary>
    /// While true, ShowProgress returns at once for both show and hide requests, so a hide issued
    /// while it is set leaves an earlier bar in place.
    /// </summary>
    public static bool s_bIgnoreProgress = false;   // progress가 시작되지 않도록 하는 flag. 메인씬에서만 리용.

	/// <summary>
    /// 안드로이드 유니티 활동령역획득
	/// </summary>
	public static AndroidJavaObject GetCurActivity()
	{
		// The class wrapper is disposed when the using block exits, but the activity object read
		// from it is handed back to the caller.
		using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			if (actClass != null)
			{
				return actClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
		
		return null;
	}
	
    /// <summary>
    /// bShow == true: 자바보호액티비티화면 show
    /// bShow == false: 자바보호프로그레스창 hide
    /// </summary>
	public static void ShowProgress(bool bShow, string strMsg = "")
	{
        if (s_bIgnoreProgress) return;

		var activityInstance = GetCurActivity();

		if( activityInstance != null )
		{
			if( bShow )
			{
				// The lambda captures activityInstance and strMsg and runs later on the Android UI
				// thread, so ShowProgress returns before the bar exists.
				activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(()=>
				                                                               {
					var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
					pluginClass.CallStatic("createProgressBar", activityInstance, strMsg);
				}));
			}
			else
			{
				// The destroy call passes no activity to the Java side, unlike the create call.
				activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(()=>
				                                                               {
					var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
					pluginClass.CallStatic("destroyProgressBar");
				}));
			}
		}
	}

    public static void ShowQuidDlg()
    {
    }

    /// <summary>
    /// 주어진 문자렬을 클립보드에 이관한다.
    /// </summary>
    public static void CopyToClipboard(string str)
    {
        // The string is captured by the lambda and reaches the clipboard only when the UI thread
        // runs it, after this method has returned.
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                pluginClass.CallStatic("copyToClipboard", activityInstance, str);
            }));
        }
    }

    /// <summary>
    /// 진행중에캐쉬슬라이드완료처리
    /// </summary>
    public static void CashslideComplete()
    {
        // The completion notice is posted to the UI thread; nothing is sent when no activity is
        // found.
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                pluginClass.CallStatic("cashslideComplete", activityInstance);
            }));
        }
    }
    
    /// <summary>
    /// 판본을 돌린다.
    /// </summary>
    public static string GetBundleVersion()
    {
        // This fixed string is returned only when no activity is found; otherwise the plugin's
        // version name replaces it.
        string strVer = "0.1.6";
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
            strVer = pluginClass.CallStatic<string>("getVersionName", activityInstance);
        }
        return strVer;
    }

    /// <summary>
    /// Message입력칸을 현시
    /// </summary>
    public static void ShowEditText(string strInit)
    {
        // Button labels are looked up on the calling thread before posting, so the UI thread
        // lambda receives only plain strings.
        string strSendBtn = SmartLocalization.LanguageManager.Instance.GetTextValue("Chat.InputField.Send");
        string strCancelBtn = SmartLocalization.LanguageManager.Instance.GetTextValue("Chat.InputField.Cancel");
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                pluginClass.CallStatic("showEditText", activityInstance, strInit, strSendBtn, strCancelBtn);
            }));
        }
    }

    /// <summary>
    /// Message입력칸을 숨김
    /// </summary>
    public static void HideEditText()
    {
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
                pluginClass.CallStatic("destroyEditText", activityInstance);
            }));
        }
    }

    /// <summary>
    /// 고유한 장치ID를 돌린다.
    /// </summary>
    public static string GetDeviceID()
    {
        // With no activity the result stays empty.
        string strID = string.Empty;
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
            strID = pluginClass.CallStatic<string>("getDeviceID", activityInstance);
        }

        // Hyphens are removed and letters upper-cased, so a returned "ab-12-cd" becomes "AB12CD".
        strID = strID.Replace("-", string.Empty);
        strID = strID.ToUpper();
        return strID;
    }

    public static bool CheckPermission()
    {
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
            // The plugin's answer is returned synchronously. False is also returned when no
            // activity is found, so callers cannot tell the two cases apart.
            return pluginClass.CallStatic<bool>("checkPermission", activityInstance);
        }

        return false;
    }

    public static void ShowAndroidSetting()
    {
        var activityInstance = GetCurActivity();
        if (activityInstance != null)
        {
            var pluginClass = new AndroidJavaClass("com.quarivel.bqplugin.bqmain");
            // Unlike the UI calls above, this runs directly on the calling thread rather than
            // through runOnUiThread.
            pluginClass.CallStatic("showAndroidSetting", activityInstance);
        }
    }
}
