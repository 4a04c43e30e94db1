/*
 * Final tutorial step: calls ReturnToMain on the active tutorial manager when one exists.
 */
using UnityEngine;

public class BQGameTutseq_Endseq : BQGameTutseq {

    public override void BeginSeq() {
        if(BQTutorialMgr.active != null ) BQTutorialMgr.active.ReturnToMain();
    }
}
