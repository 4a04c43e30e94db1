using UnityEngine;

/// <summary>
/// UIOneBtnMessagePop with a second button that closes it without the callback.
/// </summary>
public class UITwoBtnMessagePop : UIOneBtnMessagePop
{
    public void OnCancelBtn()
    {
        ClearPop();
    }
}
