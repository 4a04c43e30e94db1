/*
 * A UIBasePop subclass holding the BQSlotGroupMgr that runs the slot reels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMinigameSlotPop : UIBasePop
{
    public BQSlotGroupMgr slotgroupmgr;
}
