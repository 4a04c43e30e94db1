using UnityEngine;

public class BQGameTutseq_ClearPop : BQGameTutseq {
    /// <summary>
    /// Popup that this step clears.
    /// </summary>
    public UIBasePop targetpop;
    
    /// <summary>
    /// The step advances at once without waiting; EndSeq clears the popup again if it is still
    /// active.
    /// </summary>
    public override void BeginSeq() {
        if( targetpop != null) targetpop.ClearPop();
        bDelaying = false;
        OnNext();
    }
    
    public override void EndSeq() {
        base.EndSeq();
        if( targetpop != null && targetpop.gameObject.activeInHierarchy ) targetpop.ClearPop();
    }
}
