/*
 * Shows a good or bad network indicator based on heartbeat timing. CheckLastHeartbeat arms a
 * 5-second timer and CancelCheck disarms it. If the timer fires first, HeartbeatNotArrived
 * switches to the bad indicator. ToggleStatus keeps exactly one of goGood and goBad active.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UINetStatus : MonoBehaviour
{
    public static UINetStatus active;

    public GameObject goGood;
    public GameObject goBad;

    DateTime    dtTemp;

    /////////////////////////////////////////////////////////////////////
    void Awake()
    {
        active              = this;
    }

    /////////////////////////////////////////////////////////////////////
    public void CheckLastHeartbeat()
    {
        // Each call adds another pending invoke. CancelInvoke by name removes all pending ones.
        Invoke("HeartbeatNotArrived", 5);
    }

    public void CancelCheck()
    {
        CancelInvoke("HeartbeatNotArrived");
    }

    void HeartbeatNotArrived()
    {
        BQUtil.DebugLog("=== Heartbeat has not arrived...");
        ToggleStatus(false);
    }

    public void ToggleStatus(bool bGood)
    {
        goGood.SetActive(bGood);
        goBad.SetActive(!bGood);
    }
    /////////////////////////////////////////////////////////////////////
}
