/*
 * Flies a pooled icon from a given RectTransform's position to the prize panel, then fades it out
 * and hides it. FlyPrizeIcon reuses a spawned icon that is inactive in the hierarchy, or
 * instantiates iconsrc and adds the copy to the pool. It resets the icon under this object's
 * RectTransform, plays a sound and tweens it to prizepanRT. When the tween completes, the icon
 * fades over fadeoutdur and is deactivated after the same delay, which frees it for reuse. Awake
 * must run first so that rt is cached.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BQPrizeIconFlier : MonoBehaviour
{
    public UnityEngine.GameObject iconsrc;

    public RectTransform prizepanRT;

    public UnityEngine.Vector2 iconsize = new Vector2(100, 100);
    public Vector3 maxscale = new Vector3(1.3f, 1.3f, 1.3f);

    public float fadeoutdur = 0.4f;

    /// <summary>
    /// Pool of icons. An icon counts as free only once it has been deactivated at the end of its
    /// fade, so overlapping flights each get their own object.
    /// </summary>
    private List<GameObject> spawnedIcons = new List<GameObject>();

    private RectTransform rt;

    void Awake()
    {
        rt = gameObject.GetComponent<RectTransform>();
    }

    public void FlyPrizeIcon( RectTransform from , float movingdur)
    {
        GameObject icon = null;
        foreach (GameObject o in spawnedIcons)
        {
            if (!o.activeInHierarchy)
            {
                icon = o;
                break;
            }
        }

        if (icon == null)
        {
            icon = Instantiate(iconsrc);
            if (icon == null)
            {
                BQUtil.DebugLog("==Fail Create Tip GameObject  SendDeco() ");
                return;
            }
            spawnedIcons.Add(icon);
        }

        icon.SetActive(true);

        Image img = icon.GetComponent<Image>();
        img.enabled = true;
        img.color = Color.white;

        RectTransform iconRT = icon.GetComponent<RectTransform>();
        // The icon is reparented before its local values are reset, and its world position is
        // copied from the source last. This makes it start exactly over `from`, whatever the new
        // parent's transform.
        iconRT.SetParent(rt);
        iconRT.localPosition = Vector3.zero;
        iconRT.localRotation = Quaternion.identity;
        iconRT.localScale = Vector3.one;
        // The size is taken from the template, not from the copy, so a reused icon always gets the
        // template's size back.
        iconRT.sizeDelta = iconsrc.GetComponent<RectTransform>().sizeDelta;
        iconRT.position = from.position;

        BQSingleton<BQSoundManager>.Instance.PlaySfx("dealer_tip" , false);

        LeanTween.move(icon, prizepanRT, movingdur).setEase(LeanTweenType.easeInOutSine).setOnComplete((() =>
        {
            img.CrossFadeAlpha(0.0f, fadeoutdur, false);
            // The delay equals the fade duration, so the icon turns inactive just as it becomes
            // invisible, and FlyPrizeIcon can then pick it up again.
            LeanTween.delayedCall(fadeoutdur, () => icon.SetActive(false));

        }));
    }
}
