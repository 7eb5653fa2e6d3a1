/*
 * Animates the login screen. Start hides the title, its glow and the buttons.
 * OnFinishShowAnimation runs the title intro: a 5x scale-in runs alongside a 0.2s fade-in, then
 * the glow starts and a 0.4s white flash fades out. Only after that does callbackOnFinishAnimation
 * fire. ShowButtons scales the buttons and language button up to full size.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour
{

	public Animator animator;
    public Image imageTitle;
    public Image imageTitleGlow;
	public Image imageOverlay;
    public RectTransform panelButtons;
    public RectTransform btnLanguage;

    public System.Action callbackOnFinishAnimation;

    public void Start()
    {
        imageTitleGlow.enabled = false;
        // _FlashAmount 1 keeps the title fully flashed until AnimateTitle fades it down to 0.
        imageTitle.material.SetFloat("_FlashAmount", 1f);
        imageTitle.color = new Color(1f, 1f, 1f, 0f);
        panelButtons.transform.localScale = new Vector3(0f, 0f, 1f);
        btnLanguage.transform.localScale = new Vector3(0f, 0f, 1f);
    }

    public void OnFinishShowAnimation()
    {
        StartAnimateTitle();
    }

    public Coroutine StartAnimateTitle()
    {
        return StartCoroutine(AnimateTitle());
    }

    public IEnumerator AnimateTitle()
    {
        ST.SmartTweenScaleXY tweenScale = SmartTween.TweenScaleXY(imageTitle.rectTransform);
        tweenScale.fromValue = new Vector2(5f, 5f);
        tweenScale.duration = 0.2f;

        ST.SmartTweenValue tweenFlash = SmartTween.TweenValue((value) =>
        {
            imageTitle.material.SetFloat("_FlashAmount", value);
        });
        tweenFlash.duration = 0.4f;
        tweenFlash.fromValue = 1f;
        tweenFlash.toValue = 0f;

        ST.SmartTweenImageAlpha tweenAlpha = SmartTween.TweenAlpha(imageTitle);
        tweenAlpha.duration = 0.2f;
        tweenAlpha.toValue = 1f;

        // The scale tween runs by itself while this coroutine waits on the alpha tween, so the two
        // run together.
        tweenScale.StartCoroutine(this);
        yield return tweenAlpha.ResetRoutine();

        StartGlow();

        yield return tweenFlash.ResetRoutine();

        if (callbackOnFinishAnimation != null)
        {
            callbackOnFinishAnimation.Invoke();
        }

        yield return null;
    }

    public Coroutine StartShowButtons()
    {
        return StartCoroutine(ShowButtons());
    }

    public IEnumerator ShowButtons()
    {
        // Returns at once if the buttons are already at full scale; LoginManager calls this on
        // every failure or cancel path.
        if (Mathf.Approximately(1f, panelButtons.transform.localScale.y))
        {
            yield break;
        }
        ST.SmartTweenScaleXY tweenSize = SmartTween.TweenScaleXY(panelButtons);
        tweenSize.toValue = Vector2.one;
        ST.SmartTweenScaleXY tweenSize1 = SmartTween.TweenScaleXY(btnLanguage);
        tweenSize1.toValue = Vector2.one;

        yield return SmartTween.RunParallel(tweenSize, tweenSize1).StartCoroutine(null);
    }

    public Coroutine StartGlow()
    {
        return StartCoroutine(Glow());
    }

    public IEnumerator Glow()
    {
        imageTitleGlow.enabled = true;
        ST.SmartTweenScaleXY tweenScale = SmartTween.TweenScaleXY(imageTitleGlow);
        tweenScale.toValue = new Vector2(1.2f, 1.2f);
        ST.SmartTweenImageAlpha tweenAlpha = SmartTween.TweenAlpha(imageTitleGlow).SmoothOut();
        tweenAlpha.toValue = 0f;
        StartCoroutine(tweenScale.ResetRoutine());
        StartCoroutine(tweenAlpha.ResetRoutine());
        yield return null;
    }

	public Coroutine StartHideOverlayPanel(float hideDuration)
	{
		return StartCoroutine(HideOverlayPanel(hideDuration));
	}

	/// <summary>
	/// t grows by deltaTime/hideDuration each frame; with hideDuration 0.5 at 60 fps that is about
	/// 30 frames. Lerp clamps t, so alpha ends at exactly 0.
	/// </summary>
	public IEnumerator HideOverlayPanel(float hideDuration)
	{
		float t = 0;
		Color color = imageOverlay.color;
		while(t < 1)
		{
			t += Time.deltaTime/ hideDuration;
			color.a = Mathf.Lerp (1, 0, t);
			imageOverlay.color = color;
			yield return 0;
		}
	}
}
