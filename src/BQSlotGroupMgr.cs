/*
 * Coordinates the reel columns. On Start, every group is readied with the shared acSlotSpin curve.
 * OnStartSpin resets and spins groups 0, 1 and 2 with staggered durations, and schedules
 * SpinStopInvk after spindur.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BQSlotGroupMgr : MonoBehaviour
{
    public BQSlotGroup[] slotgoups;

    public float spindur = 0.0f;
    public float maxspinspeed = 10;
    public float spinaccel = 0.2f;
    public float spindelay = 0.3f;
    public int totalspincount = 50;

	public void Start ()
    {
        Ready();
	}

    public void Ready()
    {
        foreach(BQSlotGroup sg in slotgoups)
        {
            sg.Ready(BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlotSpin , totalspincount, spinaccel, maxspinspeed);
        }
    }

    public void OnStartSpin()
    {
        StopAllCoroutines();
        StartCoroutine(StartSpinCrtn());
        // Invoke finds the method by its string name, so renaming SpinStopInvk would silently stop
        // this call.
        Invoke("SpinStopInvk", spindur);
    }

    IEnumerator StartSpinCrtn()
    {
        slotgoups[0].Reset(BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlotSpin, totalspincount, spinaccel, maxspinspeed);
        slotgoups[0].StartSpin(spindur, 100); 

        slotgoups[1].Reset(BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlotSpin, totalspincount, spinaccel, maxspinspeed);
        // The columns stop in order, at spindur, spindur+0.5 and spindur+2. Group 2 also travels
        // two extra spin counts, for example 2*100*3 = 600 more units. Indexes 0 to 2 need at
        // least three groups.
        slotgoups[1].StartSpin(spindur + 0.5f, 100); 

        slotgoups[2].Reset(BQSingleton<BQDataManager>.Instance.aniCurveSet.acSlotSpin, totalspincount + 2, spinaccel, maxspinspeed);
        slotgoups[2].StartSpin(spindur + 2f, 100); 

        yield return null;
    }

    public void SpinStopInvk()
    {

    }

    
}
