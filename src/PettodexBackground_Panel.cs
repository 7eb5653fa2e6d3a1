/*
 * Supplies frame-by-frame tween coroutines for local scale, horizontal size and image alpha. Each
 * one eases from the value it reads when it first runs to a target, over a duration in seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PettodexBackground_Panel : MonoBehaviour
{
    public Image imageSky;
    public Image imageCloud;

    /// <summary>
    /// The coroutine runs on this component, not on the panel being scaled.
    /// </summary>
    public Coroutine StartZoomPanel(Component targetPanel, Vector2 toLocalScale, float tweenDuration)
    {
        return StartCoroutine(TweenPanelScale(targetPanel, toLocalScale, tweenDuration));
    }
    public IEnumerator TweenPanelScale(Component targetPanel, Vector2 toLocalScale, float tweenDuration)
    {
        var fromLocalScale = targetPanel.transform.localScale;
        var localScale = fromLocalScale;
        float t = 0.0f;
        // t grows by smoothDeltaTime/duration each frame, so 0.4 s at about 60 fps takes roughly
        // 25 frames. Mathf.SmoothStep clamps t, so an overshoot on the last frame still lands
        // exactly on the target.
        while(t < 1.0f)
        {
            t += Time.smoothDeltaTime / tweenDuration;
            // Only x and y are eased; z keeps its starting value.
            localScale.x = Mathf.SmoothStep(fromLocalScale.x, toLocalScale.x, t);
            localScale.y = Mathf.SmoothStep(fromLocalScale.y, toLocalScale.y, t);
            targetPanel.transform.localScale = localScale;
            yield return null;
        }
    }
    public IEnumerator TweenPanelWidth(RectTransform targetPanel, float toWidth, float tweenDuration)
    {
        var fromWidth = targetPanel.rect.size.x;
        var width = fromWidth;
        float t = 0.0f;
        while(t < 1.0f)
        {
            t += Time.smoothDeltaTime / tweenDuration;
            width = Mathf.SmoothStep(fromWidth, toWidth, t);
            targetPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            yield return null;
        }
    }
    public IEnumerator TweenImageAlpha(Image targetImage, float toAlpha, float tweenDuration)
    {
        var fromAlpha = targetImage.color.a;
        var color = targetImage.color;
        float t = 0.0f;
        while(t < 1.0f)
        {
            t += Time.smoothDeltaTime / tweenDuration;
            color.a = Mathf.SmoothStep(fromAlpha, toAlpha, t);
            targetImage.color = color;
            yield return null;
        }
    }
}
