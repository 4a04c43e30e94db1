/*
 * One reel cell. It caches its RectTransform for BQSlotGroup to move, swaps its sprite by name
 * through the shared sprite set (plain or blurred), and reports the current sprite's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class BQSlotIcon : MonoBehaviour
{
    public Image icon_spr;
    public float lastmovedelta = 0.0f;
    public RectTransform mRT;

    public void Awake()
    {
        mRT = GetComponent<RectTransform>();
    }

    public void SetIconSpr(string name,bool blur = false)
    {
        Sprite sp = null;
        if (blur)
            sp = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotBluredIcon(name);
        else
            sp = BQSingleton<BQDataManager>.Instance.spriteSet.GetSlotIcon(name);

        // An unknown name keeps the old sprite, so GetIconSprName then still returns the previous
        // name.
        if (sp == null)
            return;

        icon_spr.sprite = sp;
    }

    public string GetIconSprName()
    {
        return icon_spr.sprite.name;
    }
}
