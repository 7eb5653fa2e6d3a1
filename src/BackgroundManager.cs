/*
 * Picks and swaps the scrolling background art and drives its scroll speed. Install picks a random
 * style from one of four configured lists and applies it right away, once. SetUpChangeBackground
 * picks again and, behind a cloud transition, loads the new art asynchronously, then runs the
 * caller's callbacks and hides the clouds. The SetSpeed methods tween currentSpeed on the
 * background and banner controllers toward their normal, boss or after-boss speed, keeping one
 * live tween per target. Most public methods do nothing until Install has set isInstalled. A dim
 * mask fades in and out over 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    public enum TypeBackground
    {
        Begin,
        Advance,
        Hell,
        SurvivalDodging
    }

    public BackgroundController backgroundController = null;
    public BannerController bannerController = null;

    public SpriteRenderer dimMask = null;

    [Header("For Endless Mode")]
    public List<StyleBackGround> styleBackgroundBegin = null;
    public List<StyleBackGround> styleBackgroundAdvance = null;
    public List<StyleBackGround> styleBackgroundHell = null;

    public List<StyleBackGround> styleBackgroundForDodgingMode = null;

    public float ratioToSpeedOfWaveAtVerticalOfBg = 0.1f;
    /// <summary>
    /// Scales the speed given to SetSpeedAtHorizontalAgain into a horizontal shift; for example,
    /// speed 2 moves the background 0.1 units left per call.
    /// </summary>
    public float ratioToSpeedOfWaveAtHorizontalOfBg = 0.05f;

    /// <summary>
    /// These handles let a new speed change cancel a tween still running, so two tweens never write
    /// currentSpeed at once; each is cleared to null when its tween completes.
    /// </summary>
    private LTDescr tweenChangeSpeedBackground = null;
    private LTDescr tweenChangeSpeedBanner = null;

    /// <summary>
    /// Set by either Install overload and never cleared in this class, so later Install calls are
    /// ignored and the other methods stay enabled.
    /// </summary>
    private bool isInstalled = false;

    /// <summary>
    /// currentType and currentIndex record the style last applied, so a new pick of the same type
    /// can avoid repeating it. Starting at -1 means the first pick never matches.
    /// </summary>
    private TypeBackground currentType;
    private int currentIndex = -1;

    /// <summary>
    /// The chosen list must be non-null and non-empty; an empty list leaves no valid index to read.
    /// </summary>
    public void Install(TypeBackground _type = TypeBackground.Begin)
    {
        if (isInstalled) return;

        List<StyleBackGround> _styleBG = new List<StyleBackGround>();

        switch (_type)
        {
            case TypeBackground.Begin:
                _styleBG = styleBackgroundBegin;
                break;
            case TypeBackground.Advance:
                _styleBG = styleBackgroundAdvance;
                break;
            case TypeBackground.Hell:
                _styleBG = styleBackgroundHell;
                break;
            case TypeBackground.SurvivalDodging:
                _styleBG = styleBackgroundForDodgingMode;
                break;
            default:
                // Any value outside the four named types falls back to the Hell list.
                _styleBG = styleBackgroundHell;
                break;
        }

        int _indexStyleBg;

        // The reroll runs only for the same type with more than one entry; with a single entry it
        // could never find a different index. Example: three entries and currentIndex 1 reroll
        // until 0 or 2 comes up.
        if (_type == currentType && _styleBG.Count > 1)
        {
            _indexStyleBg = Random.Range(0, _styleBG.Count);

            while (_indexStyleBg == currentIndex)
            {
                _indexStyleBg = Random.Range(0, _styleBG.Count);
            }
        }
        else
        {
            _indexStyleBg = Random.Range(0, _styleBG.Count);
        }

        // Unlike SetUpChangeBackground, this overload applies the sprites at once, with no cloud
        // transition and no waiting.
        backgroundController.ChangeSpriteBg(_styleBG[_indexStyleBg].bgPath, _styleBG[_indexStyleBg].bannerLeft, _styleBG[_indexStyleBg].bannerRight);

        currentType = _type;
        currentIndex = _indexStyleBg;

        isInstalled = true;
    }

    /// <summary>
    /// Applies explicit sprites and leaves currentType and currentIndex untouched, so a later
    /// SetUpChangeBackground compares against whatever they held before.
    /// </summary>
    public void Install(Sprite _spriteBg, Sprite _spriteBannerLeft, Sprite _spriteBannerRight)
    {
        if (isInstalled) return;
        backgroundController.ChangeSpriteBg(_spriteBg, _spriteBannerLeft, _spriteBannerRight);
        isInstalled = true;
    }

    /// <summary>
    /// Callbacks are Func&lt;Coroutine&gt; so the change routine can yield on them. The index is
    /// chosen here, before the clouds show, using the same no-repeat rule as Install.
    /// </summary>
    public void SetUpChangeBackground(TypeBackground _type = TypeBackground.Begin, System.Func<Coroutine> _onShowFinished = null, System.Func<Coroutine> _onHideFinished = null)
    {
        if (!isInstalled) return;

        int _indexStyleBg;
        List<StyleBackGround> _styleBG = new List<StyleBackGround>();

        switch (_type)
        {
            case TypeBackground.Begin:
                _styleBG = styleBackgroundBegin;
                break;
            case TypeBackground.Advance:
                _styleBG = styleBackgroundAdvance;
                break;
            case TypeBackground.Hell:
                _styleBG = styleBackgroundHell;
                break;
            case TypeBackground.SurvivalDodging:
                _styleBG = styleBackgroundForDodgingMode;
                break;
            default:
                _styleBG = styleBackgroundHell;
                break;
        }

        if (_type == currentType && _styleBG.Count > 1)
        {
            _indexStyleBg = Random.Range(0, _styleBG.Count);

            while (_indexStyleBg == currentIndex)
            {
                _indexStyleBg = Random.Range(0, _styleBG.Count);
            }
        }
        else
        {
            _indexStyleBg = Random.Range(0, _styleBG.Count);
        }

        // The change routine starts only when the cloud controller invokes this delegate. Its
        // Coroutine is handed back to the cloud controller.
        GamePlayManager.instance.cloudController.Show(delegate ()
        {
            return RoutineChangeBackground(_type, _styleBG, _indexStyleBg, _onShowFinished, _onHideFinished);
        });
    }

    private Coroutine RoutineChangeBackground(TypeBackground _type, List<StyleBackGround> _styleBG, int _indexStyleBg, System.Func<Coroutine> _onShowFinished, System.Func<Coroutine> _onHideFinished)
    {
        return StartCoroutine(DoActionChangeBackground(_type, _styleBG, _indexStyleBg, _onShowFinished, _onHideFinished));
    }

    private IEnumerator DoActionChangeBackground(TypeBackground _type, List<StyleBackGround> _styleBG, int _indexStyleBg, System.Func<Coroutine> _onShowFinished, System.Func<Coroutine> _onHideFinished)
    {
        // The load is skipped when the same style is already shown. That happens for the same type
        // with a single entry: index 0 equals currentIndex 0.
        if (_type != currentType || _indexStyleBg != currentIndex)
        {
            // The recorded style is updated only after the asynchronous load has finished.
            yield return backgroundController.LoadAsyncSpriteBg(_styleBG[_indexStyleBg].bgPath, _styleBG[_indexStyleBg].bannerLeft, _styleBG[_indexStyleBg].bannerRight);
            currentType = _type;
            currentIndex = _indexStyleBg;
        }

        yield return null;

        if (_onShowFinished != null)
        {
            yield return _onShowFinished();
        }

        // After the show callback, music fades and the background snaps to normal speed, because a
        // time of 0 makes the tween instant. The clouds are then hidden, with the hide callback
        // passed on.
        AudioManager.FadeMusic(1f, 0f);
        GamePlayManager.instance.backgroundManager.SetSpeedNormal(0f);
        GamePlayManager.instance.cloudController.Hide(_onHideFinished);
    }

    /// <summary>
    /// The background tween takes _time and the banner tween twice as long. The banner is skipped
    /// while its object is inactive; BannerController deactivates itself on narrow screens.
    /// </summary>
    public void SetSpeedNormal(float _time)
    {
        if (!isInstalled) return;

        if (backgroundController != null)
        {
            if (tweenChangeSpeedBackground != null)
            {
                // Cancelling by uniqueId on this gameObject stops only the earlier background
                // tween, not the banner one.
                LeanTween.cancel(gameObject, tweenChangeSpeedBackground.uniqueId);
            }

            tweenChangeSpeedBackground = LeanTween.value(gameObject, backgroundController.currentSpeed, backgroundController.speedNormal, _time).setOnUpdate((float _value) =>
            {
                backgroundController.currentSpeed = _value;
            })
            .setOnComplete(() =>
           {
               tweenChangeSpeedBackground = null;
           });
        }

        if (bannerController.gameObject.activeSelf)
        {
            if (tweenChangeSpeedBanner != null)
            {
                LeanTween.cancel(gameObject, tweenChangeSpeedBanner.uniqueId);
            }

            tweenChangeSpeedBanner = LeanTween.value(gameObject, bannerController.currentSpeed, bannerController.speedNormal, _time * 2f).setOnUpdate((float _value) =>
           {
               bannerController.currentSpeed = _value;
           })
            .setOnComplete(() =>
            {
                tweenChangeSpeedBanner = null;
            });
        }
    }

    /// <summary>
    /// Same pattern as SetSpeedNormal, targeting speedFightBoss; the banner again takes twice
    /// _time.
    /// </summary>
    public void SetSpeedWhenFightBoss(float _time)
    {
        if (!isInstalled) return;

        if (backgroundController != null)
        {
            if (tweenChangeSpeedBackground != null)
            {
                LeanTween.cancel(gameObject, tweenChangeSpeedBackground.uniqueId);
            }

            tweenChangeSpeedBackground = LeanTween.value(gameObject, backgroundController.currentSpeed, backgroundController.speedFightBoss, _time).setOnUpdate((float _value) =>
            {
                backgroundController.currentSpeed = _value;
            })
            .setOnComplete(() =>
            {
                tweenChangeSpeedBackground = null;
            });
        }

        if (bannerController.gameObject.activeSelf)
        {
            if (tweenChangeSpeedBanner != null)
            {
                LeanTween.cancel(gameObject, tweenChangeSpeedBanner.uniqueId);
            }

            tweenChangeSpeedBanner = LeanTween.value(gameObject, bannerController.currentSpeed, bannerController.speedFightBoss, _time * 2f).setOnUpdate((float _value) =>
            {
                bannerController.currentSpeed = _value;
            })
           .setOnComplete(() =>
           {
               tweenChangeSpeedBanner = null;
           });
        }
    }

    /// <summary>
    /// The banner tween here takes four times _time. Example: _time 1 gives the background 1 second
    /// and the banner 4 seconds to reach their after-boss speeds.
    /// </summary>
    public void SetSpeedWhenAfterFightBoss(float _time)
    {
        if (!isInstalled) return;

        if (backgroundController != null)
        {
            if (tweenChangeSpeedBackground != null)
            {
                LeanTween.cancel(gameObject, tweenChangeSpeedBackground.uniqueId);
            }

            tweenChangeSpeedBackground = LeanTween.value(gameObject, backgroundController.currentSpeed, backgroundController.speedAfterFightBoss, _time).setOnUpdate((float _value) =>
            {
                backgroundController.currentSpeed = _value;
            })
            .setOnComplete(() =>
            {
                tweenChangeSpeedBackground = null;
            });
        }

        if (bannerController.gameObject.activeSelf)
        {
            if (tweenChangeSpeedBanner != null)
            {
                LeanTween.cancel(gameObject, tweenChangeSpeedBanner.uniqueId);
            }

            tweenChangeSpeedBanner = LeanTween.value(gameObject, bannerController.currentSpeed, bannerController.speedAfterFightBoss, _time * 4f).setOnUpdate((float _value) =>
            {
                bannerController.currentSpeed = _value;
            })
           .setOnComplete(() =>
           {
               tweenChangeSpeedBanner = null;
           });
        }
    }

    /// <summary>
    /// Moves the background left by the scaled speed, then clamps it so its edges never come inside
    /// the camera edges. Example: background width 10, camera width 6 and camera x 0 allow
    /// background x only between -2 and 2. A negative speed moves it right.
    /// </summary>
    public void SetSpeedAtHorizontalAgain(float _speed)
    {
        if (!isInstalled) return;

        if (backgroundController != null)
        {
            Vector3 _posBg = backgroundController.transform.position;
            _posBg.x -= _speed * ratioToSpeedOfWaveAtHorizontalOfBg;

            Vector3 _posCam = Camera.main.transform.position;

            // If the left edge has moved right of the camera's left edge, the background is pinned
            // so the two left edges line up.
            if (_posBg.x - backgroundController.sizeOfBg.x / 2f > _posCam.x - Constant.SizeOfCamera().x / 2f)
            {
                _posBg.x = _posCam.x - Constant.SizeOfCamera().x / 2f + backgroundController.sizeOfBg.x / 2f;
            }
            else if (_posBg.x + backgroundController.sizeOfBg.x / 2f < _posCam.x + Constant.SizeOfCamera().x / 2f)
            {
                // Otherwise, if the right edge is left of the camera's right edge, the right edges
                // are lined up instead.
                _posBg.x = _posCam.x + Constant.SizeOfCamera().x / 2f - backgroundController.sizeOfBg.x / 2f;
            }

            backgroundController.transform.position = _posBg;
        }
    }

    public void DimBG()
    {
        StartCoroutine(ActionDimBG());
    }

    /// <summary>
    /// Alpha rises from 0 toward 0.5 over 0.2 seconds, driven by frame time. This coroutine and
    /// ActionUnDimBG are not gated by isInstalled.
    /// </summary>
    private IEnumerator ActionDimBG()
    {
        float time = 0.2f;
        float currentTime = 0;

        dimMask.gameObject.SetActive(true);

        while (currentTime < time)
        {
            dimMask.color = new Color(0, 0, 0, Mathf.Lerp(0, 0.5f, (currentTime / time)));
            currentTime += Time.deltaTime;
            yield return null;
        }
    }

    public void UnDimBG()
    {
        StartCoroutine(ActionUnDimBG());
    }

    /// <summary>
    /// After fading alpha from 0.5 toward 0, the mask object is deactivated.
    /// </summary>
    private IEnumerator ActionUnDimBG()
    {
        float time = 0.2f;
        float currentTime = 0;

        while (currentTime < time)
        {
            dimMask.color = new Color(0, 0, 0, Mathf.Lerp(0.5f, 0, (currentTime / time)));
            currentTime += Time.deltaTime;
            yield return null;
        }

        dimMask.gameObject.SetActive(false);
    }
}
