/*
 * Coroutines that pop a panel in or out by scaling its contents and fading its dimming background
 * over a quarter second of unscaled time, so they still run while the game is paused. Show and
 * Hide each disable the optional back button, run Animate on the caller's MonoBehaviour and wait
 * for it, re-enable the button and then invoke the callback. Each Image's resting alpha is read
 * once and cached in a static dictionary shared by every panel, so a Show after a Hide fades back
 * up to the original alpha rather than to the zero the Hide left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class CommonTweenFunction
{
    const float duration = 0.25f;
    const float hiddenScale = 0.5f;

    /// <summary>
    /// Keyed by Image instance ID and never cleared, so an alpha changed after first use is not
    /// picked up.
    /// </summary>
    private static readonly Dictionary<int, float> backgroundAlphas = new Dictionary<int, float>();

    public static IEnumerator Show(MonoBehaviour owner, RectTransform panelContents, Image imageBackgroundShadow, Button buttonBack = null, Action onFinished = null, bool animateBackground = true)
    {
        float backgroundAlpha = GetBackgroundAlpha(imageBackgroundShadow);
        // Keeps the back button from being pressed mid-animation.
        SetInteractable(buttonBack, false);
        // Scale grows from hiddenScale to full with ease-out; with animateBackground false the
        // alpha starts and ends at the cached value, so the background does not fade.
        yield return owner.StartCoroutine(Animate(panelContents, imageBackgroundShadow, hiddenScale, 1f,
            animateBackground ? 0f : backgroundAlpha, backgroundAlpha, true));
        SetInteractable(buttonBack, true);
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public static IEnumerator Hide(MonoBehaviour owner, RectTransform panelContents, Image imageBackgroundShadow, Button buttonBack = null, Action onFinished = null, bool animateBackground = true)
    {
        float backgroundAlpha = GetBackgroundAlpha(imageBackgroundShadow);
        SetInteractable(buttonBack, false);
        // Hide shrinks to zero scale rather than to hiddenScale.
        yield return owner.StartCoroutine(Animate(panelContents, imageBackgroundShadow, 1f, 0f,
            backgroundAlpha, animateBackground ? 0f : backgroundAlpha, false));
        SetInteractable(buttonBack, true);
        if (onFinished != null)
        {
            onFinished();
        }
    }

    static IEnumerator Animate(RectTransform panelContents, Image background, float fromScale, float toScale, float fromAlpha, float toAlpha, bool easeOut)
    {
        float t = 0f;
        while (true)
        {
            // The expression 1 - (1 - t)^3 eases out and t² eases in; at t = 0.5 these give 0.875
            // and 0.25, so a Show is at scale 0.9375 halfway and a Hide is at 0.75.
            float k = easeOut ? 1f - (1f - t) * (1f - t) * (1f - t) : t * t;
            if (panelContents != null)
            {
                panelContents.localScale = Vector3.one * Mathf.LerpUnclamped(fromScale, toScale, k);
            }
            if (background != null)
            {
                Color color = background.color;
                // Alpha follows raw t in a straight line; only the scale uses the eased k.
                color.a = Mathf.Lerp(fromAlpha, toAlpha, t);
                background.color = color;
            }
            // The frame at t = 1 is applied before leaving, and the clamp below makes t land
            // exactly on 1, so the end state is exact.
            if (t >= 1f)
            {
                break;
            }
            yield return null;
            t = Mathf.Min(1f, t + Time.unscaledDeltaTime / duration);
        }
    }

    static float GetBackgroundAlpha(Image background)
    {
        if (background == null)
        {
            return 0f;
        }
        float alpha;
        int id = background.GetInstanceID();
        // On first sight of an Image, its current alpha becomes the remembered value for every
        // later Show and Hide.
        if (!backgroundAlphas.TryGetValue(id, out alpha))
        {
            alpha = background.color.a;
            backgroundAlphas[id] = alpha;
        }
        return alpha;
    }

    static void SetInteractable(Button button, bool interactable)
    {
        if (button != null)
        {
            button.interactable = interactable;
        }
    }
}
