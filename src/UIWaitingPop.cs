using UnityEngine;

/// <summary>
/// The scene's waiting indicator; UIBaseScene shows and hides it.
/// </summary>
public class UIWaitingPop : MonoBehaviour
{
}
