/*
 * Shows a full background image chosen by the mount's element, loading each of the three element
 * sprites from Resources on first use and keeping it in its field. Show and hide fade the
 * background's alpha over 0.4s, and switching flashes an overlay image while the new sprite is
 * fetched. Refresh runs as one shared coroutine: a second request while one is running gets the
 * same coroutine, and the handle is cleared when it finishes.
 */
using ST;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailBackgroundController : MonoBehaviour
{
    [Header("Debug")]
    public MountDetail mountDetail;
    public Image imageBackground;
    public Image imageFlash;
    public Sprite spriteWater;
    public Sprite spriteFire;
    public Sprite spriteLeaf;
    public Coroutine behaviorRefesh;

    [Header("Setup")]
    public string pathSpriteWater = "Sprites/UI/MountDetail/BackgroundWater";
    public string pathSpriteFire = "Sprites/UI/MountDetail/BackgroundFire";
    public string pathSpriteLeaf = "Sprites/UI/MountDetail/BackgroundWood";

    public Coroutine StartGetFireBackground()
    {
        return StartCoroutine(GetFireBackground());
    }

    /// <summary>
    /// The asynchronous load runs only while the field is empty, so later calls finish at once with
    /// the stored sprite. The Start wrappers let callers yield on the result; the water and leaf
    /// pairs work the same way.
    /// </summary>
    public IEnumerator GetFireBackground()
    {
        if (spriteFire == null)
        {
            ResourceRequest request = Resources.LoadAsync<Sprite>(pathSpriteFire);
            yield return request;
            spriteFire = (Sprite)request.asset;
        }
    }

    public Coroutine StartGetWaterBackground()
    {
        return StartCoroutine(GetWaterBackground());
    }

    public IEnumerator GetWaterBackground()
    {
        if (spriteWater == null)
        {
            ResourceRequest request = Resources.LoadAsync<Sprite>(pathSpriteWater);
            yield return request;
            spriteWater = (Sprite)request.asset;
        }
    }

    public Coroutine StartGetLeafBackground()
    {
        return StartCoroutine(GetLeafBackground());
    }

    public IEnumerator GetLeafBackground()
    {
        if (spriteLeaf == null)
        {
            ResourceRequest request = Resources.LoadAsync<Sprite>(pathSpriteLeaf);
            yield return request;
            spriteLeaf = (Sprite)request.asset;
        }
    }

    public Coroutine StartRefresh()
    {
        // Returning the running coroutine lets several callers wait on one refresh instead of
        // loading twice.
        if (behaviorRefesh != null)
        {
            return behaviorRefesh;
        }
        return behaviorRefesh = StartCoroutine(Refesh());
    }

    public IEnumerator Refesh()
    {
        // Each sprite is assigned only after its load finishes. Elements other than fire, water
        // and wood take whatever is already in the fire field.
        switch (mountDetail.element)
        {
            case ICharacterController.Element.fire:
                yield return StartGetFireBackground();
                imageBackground.sprite = spriteFire;
                break;
            case ICharacterController.Element.water:
                yield return StartGetWaterBackground();
                imageBackground.sprite = spriteWater;
                break;
            case ICharacterController.Element.wood:
                yield return StartGetLeafBackground();
                imageBackground.sprite = spriteLeaf;
                break;
            default:
                Debug.Log("Mount chưa có element");
                imageBackground.sprite = spriteFire;
                break;
        }
        // Clearing the handle last marks the refresh finished, so the next StartRefresh starts a
        // new one.
        imageBackground.enabled = true;
        behaviorRefesh = null;
    }

    public Coroutine StartShow(MountDetail mountDetailNew)
    {
        gameObject.SetActive(true);
        mountDetail = mountDetailNew;
        // The refresh is started without waiting, so the fade-in runs while the sprite may still
        // be loading.
        StartRefresh();
        var fadeBackground = SmartTween.TweenAlpha(imageBackground);
        fadeBackground.fromValue = 0;
        fadeBackground.duration = 0.4f;
        return fadeBackground.StartCoroutine(this);
    }

    public Coroutine StartHide()
    {
        var fadeBackground = SmartTween.TweenAlpha(imageBackground);
        fadeBackground.toValue = 0;
        fadeBackground.duration = 0.4f;
        return fadeBackground.StartCoroutine(this);
    }

    public Coroutine StartSwitch(MountDetail mountDetailNew)
    {
        return StartCoroutine(Switch(mountDetailNew));
    }

    public IEnumerator Switch(MountDetail mountDetailNew)
    {
        mountDetail = mountDetailNew;

        // The flash rises to 0.25 alpha over 0.2s. The sprite is swapped while the flash covers
        // it, and then the reversed tween fades the flash back out.
        var fadeIn = SmartTween.TweenAlpha(imageFlash).SmoothIn();
        fadeIn.toValue = 0.25f;
        fadeIn.duration = 0.2f;
        var fadeOut = fadeIn.Reverse.SmoothOut();
        yield return fadeIn.ResetRoutine();
        yield return StartRefresh();
        yield return fadeOut.ResetRoutine();
    }
}
