/*
 * Tutorial step that waits for a click on given buttons: BeginSeq opens them once the base delay
 * ends, OnTargetClick advances once, and EndSeq closes them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BQGameTutseq_Input : BQGameTutseq_Hightlight {
    public Button[] targetbtns;
    public GameObject[] inactiveTarget;
    bool bClicked;
    
    public override void BeginSeq() {
        base.BeginSeq();
		
        StartCoroutine(ActiveBtnsCrtn() );
		bClicked = false;
    }

    /// <summary>
    /// Waits for bDelaying to clear, then enables each button and gives it a GraphicRaycaster so it
    /// takes clicks.
    /// </summary>
    IEnumerator ActiveBtnsCrtn() {
        while(bDelaying) yield return null;
        foreach(Button b in targetbtns)
        {
            b.enabled = true;
			b.interactable = true;
			b.gameObject.AddComponent<GraphicRaycaster>();
        }
    }
    
    public override void EndSeq() {
        base.EndSeq();
        foreach(Button b in targetbtns)
        {
			// Each button got its own raycaster in ActiveBtnsCrtn.
			DestroyImmediate( b.GetComponent<GraphicRaycaster>() );
            b.enabled = false;
			b.interactable = false;
        }
    }
    
    /// <summary>
    /// bClicked, reset in BeginSeq, lets only the first click per step advance.
    /// </summary>
    public void OnTargetClick() {
        if(bClicked || !gameObject.activeInHierarchy) return;
        bClicked = true;
        OnNext();
        BQUtil.DebugLog("Tutseq input clicked");
    }
}
