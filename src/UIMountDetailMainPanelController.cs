/*
 * Drives the mount detail panel: the mount image, name, star row, element particles and the two
 * switch buttons, plus the background controller it delegates to. Refresh fills all of these from
 * the current mountDetail and runs as one shared job, so show and switch set mountDetail first and
 * then start or await it. Show, hide and switch build groups of short SmartTween animations and
 * run each group in parallel. Switch hides the old mount, refreshes, and then plays the reversed
 * tweens to reveal the new one. Element particle prefabs load from Resources when first needed and
 * stay parented under holderParticle for reuse.
 */
using ST;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailMainPanelController : MonoBehaviour
{
    public ParticleSystem particleFire;
    public ParticleSystem particleWater;
    public ParticleSystem particleLeaf;
    [Header("[Debug]")]
    public MountDetail mountDetail;
    public Action callbackOnClictNext;
    public Action callbackOnClickPrevious;
    public Coroutine behaviorRefresh;

    public Text textName;
    public CanvasGroup canvasGroupName;
    public Image imageMount;
    public Image imageMountEffect;
    public Button buttonSwitchA;
    public Button buttonSwitchB;
    public ParticleSystem particleEvolution;
    public ParticleSystem particleFeed;
    public ParticleSystem particleLevelUp;
    public RectTransform holderParticle;
    public UIMountDetailBackgroundController backgrounds;
    public UIStarList starsController;

    [Header("[Setup]")]
    public string pathParticleFire = "Prefabs/UI/MountDetailParticleFire";
    public string pathParticleWater = "Prefabs/UI/MountDetailParticleWater";
    public string pathParticleLeaf = "Prefabs/UI/MountDetailParticleLeaf";


    /// <summary>
    /// Each button only forwards to its callback; with no callback assigned the click does nothing.
    /// </summary>
    public void OnClickButtonNextMount()
    {
        callbackOnClictNext?.Invoke();
    }

    public void OnClickButtonPreviousMount()
    {
        callbackOnClickPrevious?.Invoke();
    }

    public Coroutine StartGetParticleFire()
    {
        return StartCoroutine(GetParticleFire());
    }

    /// <summary>
    /// The load runs only while no instance exists. The prefab is instantiated once, activated and
    /// parented to holderParticle with worldPositionStays false so it keeps its local layout, and
    /// later refreshes just replay it. The leaf and water loaders follow the same steps.
    /// </summary>
    public IEnumerator GetParticleFire()
    {
        if (particleFire == null)
        {
            ResourceRequest request = Resources.LoadAsync<ParticleSystem>(pathParticleFire);
            yield return request;
            particleFire = Instantiate((ParticleSystem)request.asset);
            particleFire.gameObject.SetActive(true);
            particleFire.transform.SetParent(holderParticle, false);
        }
    }

    public Coroutine StartGetParticleLeaf()
    {
        return StartCoroutine(GetParticleLeaf());
    }

    public IEnumerator GetParticleLeaf()
    {
        if (particleLeaf == null)
        {
            ResourceRequest request = Resources.LoadAsync<ParticleSystem>(pathParticleLeaf);
            yield return request;
            particleLeaf = Instantiate((ParticleSystem)request.asset);
            particleLeaf.gameObject.SetActive(true);
            particleLeaf.transform.SetParent(holderParticle, false);
        }
    }

    public Coroutine StartGetParticleWater()
    {
        return StartCoroutine(GetParticleWater());
    }

    public IEnumerator GetParticleWater()
    {
        if (particleWater == null)
        {
            ResourceRequest request = Resources.LoadAsync<ParticleSystem>(pathParticleWater);
            yield return request;
            particleWater = Instantiate((ParticleSystem)request.asset);
            particleWater.gameObject.SetActive(true);
            particleWater.transform.SetParent(holderParticle, false);
        }
    }

    public Coroutine StartRefresh()
    {
        // The panel is activated before the coroutine starts, because an inactive object cannot
        // run one. A refresh already in progress is returned instead of starting a second.
        gameObject.SetActive(true);
        if (behaviorRefresh != null)
        {
            return behaviorRefresh;
        }
        return behaviorRefresh = StartCoroutine(Refresh());
    }

    public IEnumerator Refresh()
    {
        // With no mount set, the handle is still cleared so a later call can refresh again.
        if (mountDetail == null)
        {
            behaviorRefresh = null;
            yield break;
        }
        starsController.amount = mountDetail.levelEvolution;
        starsController.StartRefresh();
        // The single-frame yields between steps spread the work over several frames.
        yield return null;
        yield return RefreshMountSprite();
        yield return null;
        yield return RefreshMountName();
        yield return null;
        // All three systems, children included, are stopped and cleared before the one matching
        // the element is played, so an element change never leaves the old effect visible. Any
        // system that is still null is skipped.
        if (particleFire != null)
        {
            particleFire.Stop(true);
            particleFire.Clear(true);
        }
        if (particleWater != null)
        {
            particleWater.Stop(true);
            particleWater.Clear(true);
        }
        if (particleLeaf != null)
        {
            particleLeaf.Stop(true);
            particleLeaf.Clear(true);
        }
        yield return null;
        // Elements other than fire, water and wood play no particle.
        switch (mountDetail.element)
        {
            case ICharacterController.Element.fire:
                yield return StartGetParticleFire();
                yield return null;
                particleFire.Play(true);
                break;
            case ICharacterController.Element.water:
                yield return StartGetParticleWater();
                yield return null;
                particleWater.Play(true);
                break;
            case ICharacterController.Element.wood:
                yield return StartGetParticleLeaf();
                yield return null;
                particleLeaf.Play(true);
                break;
        }
        behaviorRefresh = null;
    }

    public IEnumerator RefreshMountName()
    {
        textName.text = mountDetail.myInfo.mountName;
        yield break;
    }

    public IEnumerator RefreshMountSprite()
    {
        // levelEvolution is used as a 1-based index, so level 1 uses models[0]. Mounts not yet
        // summoned are tinted dark gray, 0.125 per channel, instead of white.
        Sprite sprite = mountDetail.myInfo.models[mountDetail.levelEvolution - 1].modelSprite;
        imageMount.sprite = sprite;
        imageMount.SetNativeSize();
        imageMount.color = mountDetail.hasSummoned ? Color.white : new Color(0.125f, 0.125f, 0.125f);
        // Converts the sprite's pivot from pixels into the 0..1 pivot a RectTransform expects,
        // since bounds are in units. A pivot of 64 px on a sprite 1.28 units wide at 100 pixels
        // per unit gives 64 / 1.28 / 100 = 0.5, so the image lines up with the sprite's own pivot.
        var pivot = sprite.pivot;
        var size = sprite.bounds.size;
        pivot = new Vector2(pivot.x / size.x / sprite.pixelsPerUnit, pivot.y / size.y / sprite.pixelsPerUnit);
        imageMount.rectTransform.pivot = pivot;
        yield break;
    }


    public Coroutine StartShow(MountDetail mountDetailNew)
    {
        return StartCoroutine(Show(mountDetailNew));
    }

    public IEnumerator Show(MountDetail mountDetailNew)
    {
        mountDetail = mountDetailNew;
        // The refresh is started without waiting, so the entry animations play while sprite, name
        // and particles are filled in.
        StartRefresh();

        // Every entry tween lasts 0.4s and starts from an offset: buttons 200 out to either side,
        // avatar 200 up and at double scale, and name 200 up. Avatar, name and background fade in
        // from 0.
        var moveButtonA = SmartTween.TweenDistanceX(buttonSwitchA.transform);
        moveButtonA.fromValue = -200;
        moveButtonA.duration = 0.4f;
        var moveButtonB = SmartTween.TweenDistanceX(buttonSwitchB.transform);
        moveButtonB.fromValue = 200;
        moveButtonB.duration = 0.4f;
        var fadeBackground = SmartTween.Run(backgrounds.StartShow(mountDetail));
        var moveAvatar = SmartTween.TweenDistanceY(imageMount);
        moveAvatar.fromValue = 200;
        moveAvatar.duration = 0.4f;
        var scaleAvatar = SmartTween.TweenScaleXY(imageMount);
        scaleAvatar.fromValue = new Vector2(2, 2);
        scaleAvatar.duration = 0.4f;
        var fadeAvatar = SmartTween.TweenAlpha(imageMount);
        fadeAvatar.fromValue = 0;
        fadeAvatar.duration = 0.4f;
        var moveName = SmartTween.TweenDistanceY(canvasGroupName);
        moveName.fromValue = 200;
        moveName.duration = 0.4f;
        var fadeName = SmartTween.TweenAlpha(canvasGroupName);
        fadeName.fromValue = 0;
        fadeName.duration = 0.4f;
        yield return SmartTween.RunParallel(moveButtonA, moveButtonB, fadeBackground, moveAvatar, scaleAvatar, fadeAvatar, moveName, fadeName).ResetRoutine();
        // After the entry, the avatar bobs 50 up over 2s and back down over 2s in an endless loop.
        // This coroutine therefore never finishes on its own and runs until it is stopped or the
        // object is disabled.
        var floatUp = SmartTween.TweenDistanceY(imageMount.transform);
        floatUp.toValue = 50;
        floatUp.duration = 2f;
        var floatDown = floatUp.Reverse;
        while (true)
        {
            yield return floatUp.ResetRoutine();
            yield return floatDown.ResetRoutine();
        }
    }

    public Coroutine StartHide()
    {
        return StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        // Particles are cut at once rather than faded, before the exit tweens run.
        if (particleFire != null)
        {
            particleFire.Stop(true);
            particleFire.Clear(true);
        }
        if (particleWater != null)
        {
            particleWater.Stop(true);
            particleWater.Clear(true);
        }
        if (particleLeaf != null)
        {
            particleLeaf.Stop(true);
            particleLeaf.Clear(true);
        }
        // The exit tweens mirror the entry offsets in Show, moving toward them instead of from
        // them, and include the background fade-out, all over 0.4s.
        var moveButtonA = SmartTween.TweenDistanceX(buttonSwitchA.transform);
        moveButtonA.toValue = -200;
        moveButtonA.duration = 0.4f;
        var moveButtonB = SmartTween.TweenDistanceX(buttonSwitchB.transform);
        moveButtonB.toValue = 200;
        moveButtonB.duration = 0.4f;
        var moveAvatar = SmartTween.TweenDistanceY(imageMount.transform);
        moveAvatar.toValue = 200;
        moveAvatar.duration = 0.4f;
        var scaleAvatar = SmartTween.TweenScaleXY(imageMount.transform);
        scaleAvatar.toValue = new Vector2(2, 2);
        scaleAvatar.duration = 0.4f;
        var fadeAvatar = SmartTween.TweenAlpha(imageMount);
        fadeAvatar.toValue = 0;
        fadeAvatar.duration = 0.4f;
        var moveName = SmartTween.TweenDistanceY(canvasGroupName.transform);
        moveName.toValue = 200;
        moveName.duration = 0.4f;
        var fadeName = SmartTween.TweenAlpha(canvasGroupName);
        fadeName.toValue = 0;
        fadeName.duration = 0.4f;
        var hideBackground = SmartTween.Run(backgrounds.StartHide());
        yield return SmartTween.RunParallel(moveButtonA, moveButtonB, moveAvatar, scaleAvatar, fadeAvatar, hideBackground, moveName, fadeName).StartCoroutine(this);
    }

    public Coroutine StartSwitch(MountDetail mountDetailNew, int direction)
    {
        return StartCoroutine(Switch(mountDetailNew, direction));
    }

    public IEnumerator Switch(MountDetail mountDetailNew, int direction)
    {
        // The overlay layer is shown for the whole transition and hidden only after the new mount
        // has appeared.
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        mountDetail = mountDetailNew;
        // The background switch runs alongside and is not awaited.
        backgrounds.StartSwitch(mountDetail);
        var moveOut = SmartTween.TweenDistanceX(imageMount.transform).SmoothOut();
        moveOut.duration = 0.2f;
        var moveIn = SmartTween.TweenDistanceX(imageMount.transform).SmoothIn();
        moveIn.duration = 0.2f;
        var zoomOut = SmartTween.TweenScaleXY(imageMount.transform).SmoothOut();
        zoomOut.toValue = new Vector2(0, 0);
        zoomOut.duration = 0.2f;
        var zoomIn = zoomOut.Reverse.SmoothIn();
        var fadeOut = SmartTween.TweenAlpha(imageMount).SmoothOut();
        fadeOut.toValue = 0;
        fadeOut.duration = 0.2f;
        var fadeIn = fadeOut.Reverse.SmoothIn();
        var moveName = SmartTween.TweenDistanceY(canvasGroupName.transform);
        moveName.toValue = 200;
        moveName.duration = 0.2f;
        var fadeName = SmartTween.TweenAlpha(canvasGroupName);
        fadeName.toValue = 0;
        fadeName.duration = 0.2f;
        // Direction chooses the slide: with direction 1 the old avatar leaves toward -300 and the
        // new one enters from 300. Zero or a negative value mirrors this.
        if (direction > 0)
        {
            moveOut.toValue = -300;
            moveIn.fromValue = 300;
        }
        else
        {
            moveOut.toValue = 300;
            moveIn.fromValue = -300;
        }
        // The out phase takes 0.2s. The refresh happens while the avatar is scaled to zero and
        // transparent, and then the reversed tweens bring the avatar and name back.
        yield return SmartTween.RunParallel(moveOut, zoomOut, fadeOut, moveName, fadeName).ResetRoutine();
        yield return StartRefresh();
        yield return SmartTween.RunParallel(moveIn, zoomIn, fadeIn, moveName.Reverse, fadeName.Reverse).ResetRoutine();
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
    }

    public Coroutine StartShowSwitcher()
    {
        return StartCoroutine(ShowSwitcher());
    }

    public IEnumerator ShowSwitcher()
    {
        var moveButtonA = SmartTween.TweenDistanceX(buttonSwitchA.transform);
        moveButtonA.fromValue = -200;
        moveButtonA.duration = 0.4f;
        var moveButtonB = SmartTween.TweenDistanceX(buttonSwitchB.transform);
        moveButtonB.fromValue = 200;
        moveButtonB.duration = 0.4f;
        yield return SmartTween.RunParallel(moveButtonA, moveButtonB).ResetRoutine();
    }

    public Coroutine StartHideSwitcher()
    {
        return StartCoroutine(HideSwitcher());
    }

    public IEnumerator HideSwitcher()
    {
        var moveButtonA = SmartTween.TweenDistanceX(buttonSwitchA.transform);
        moveButtonA.toValue = -200;
        moveButtonA.duration = 0.4f;
        var moveButtonB = SmartTween.TweenDistanceX(buttonSwitchB.transform);
        moveButtonB.toValue = 200;
        moveButtonB.duration = 0.4f;
        yield return SmartTween.RunParallel(moveButtonA, moveButtonB).ResetRoutine();
    }

    /// <summary>
    /// Starts the level-up particles and returns only the flash coroutine, so a caller yielding on
    /// it waits for the flash, not for the particles.
    /// </summary>
    public Coroutine StartPlayUpgradeEffect()
    {
        particleLevelUp.Play(true);
        return StartPlayFlashEffect();
    }

    public Coroutine StartPlayFlashEffect()
    {
        return StartCoroutine(PlayFlashEffect());
    }

    public IEnumerator PlayFlashEffect()
    {
        // Drives the material float _FlashAmount up to 1 over 0.4s, then back down, then holds for
        // 0.4s more: about 1.2s in all.
        var flashAvatar = SmartTween.TweenValue((value) =>
        {
            imageMount.material.SetFloat("_FlashAmount", value);
        });
        flashAvatar.duration = 0.4f;
        flashAvatar.toValue = 1f;
        yield return flashAvatar.ResetRoutine();
        yield return flashAvatar.Reverse.ResetRoutine();
        yield return Yielders.Get(0.4f);
    }

    public Coroutine StartPlayGlowEffect()
    {
        // A copy of the current avatar is reset to opaque white at the avatar's scale, then grows
        // to 2 and fades to 0 over 0.4s, giving an expanding glow.
        imageMountEffect.sprite = imageMount.sprite;
        imageMountEffect.color = new Color(1, 1, 1, 1);
        imageMountEffect.transform.localScale = imageMount.transform.localScale;
        imageMountEffect.SetNativeSize();
        var scaleTween = SmartTween.TweenScaleXY(imageMountEffect.transform).SmoothOut();
        scaleTween.toValue = new Vector2(2, 2);
        scaleTween.duration = 0.4f;
        var fadeTween = SmartTween.TweenAlpha(imageMountEffect).SmoothOut();
        fadeTween.toValue = 0;
        fadeTween.duration = 0.4f;
        return SmartTween.RunParallel(scaleTween, fadeTween).StartCoroutine(this);
    }

    public Coroutine StartFeedEffect()
    {
        return StartCoroutine(FeedEffect());
    }

    protected IEnumerator FeedEffect()
    {
        particleFeed.Play(true);
        // The returned coroutine ends after 0.2s while the feed particles keep playing.
        yield return Yielders.Get(0.2f);
    }

    public Coroutine StartEvolve()
    {
        return StartCoroutine(Evolve());
    }

    public IEnumerator Evolve()
    {
        particleEvolution.Play(true);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.mountEvolution, 1f); 
        // Callers yielding on StartEvolve wait 2s for the evolution particles and sound.
        yield return new WaitForSeconds(2f);
    }
}
