/*
 * Plays the backdrop's intro and outro: the cloud image zooms between 5x and normal scale while
 * the sky image widens or narrows by 600 units and both images fade, using tweens from
 * PettodexBackground_Panel. Show and Hide each hand four 0.4-second tweens to a
 * MultiCoroutineController and yield on it. Hide puts the sky back at the width it read, because
 * Show takes the sky's current width as its resting size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PettodexBackground_Controller : MonoBehaviour
{
    public PettodexBackground_Panel viewObject;


    /// <summary>
    /// Activates the object first because Unity cannot start a coroutine on an inactive one. The
    /// returned Coroutine lets callers yield until Show ends.
    /// </summary>
    public Coroutine StartShow()
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show());
    }
    public IEnumerator Show()
    {
        viewObject.imageCloud.transform.localScale = new Vector2(5.0f, 5.0f);
        float fromSkyWidth = viewObject.imageSky.rectTransform.rect.width;
        // Example: a sky 800 wide starts at 1400 and tweens back to 800.
        viewObject.imageSky.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fromSkyWidth + 600.0f);
        Color newColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        viewObject.imageSky.color = newColor;
        viewObject.imageCloud.color = newColor;
        viewObject.imageSky.enabled = true;

        MultiCoroutineController multiCoroutine = new MultiCoroutineController(new IEnumerator[] {
            viewObject.TweenPanelScale(viewObject.imageCloud, new Vector2(1.0f, 1.0f), 0.4f),
            viewObject.TweenPanelWidth(viewObject.imageSky.rectTransform, fromSkyWidth, 0.4f),
            viewObject.TweenImageAlpha(viewObject.imageSky, 1.0f, 0.4f),
            viewObject.TweenImageAlpha(viewObject.imageCloud, 1.0f, 0.4f),
        });
        yield return multiCoroutine;
    }
    public Coroutine StartHide()
    {
        gameObject.SetActive(true);
        return StartCoroutine(Hide());
    }
    public IEnumerator Hide()
    {
        float fromSkyWidth = viewObject.imageSky.rectTransform.rect.width;
        MultiCoroutineController multiCoroutine = new MultiCoroutineController(new IEnumerator[] {
            viewObject.TweenPanelScale(viewObject.imageCloud, new Vector2(5.0f, 5.0f), 0.4f),
            viewObject.TweenPanelWidth(viewObject.imageSky.rectTransform, fromSkyWidth + 600.0f, 0.4f),
            viewObject.TweenImageAlpha(viewObject.imageSky, 0.0f, 0.4f),
            viewObject.TweenImageAlpha(viewObject.imageCloud, 0.0f, 0.4f),
        });
        yield return multiCoroutine;
        viewObject.imageSky.enabled = false;
        viewObject.imageSky.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fromSkyWidth);
    }
}
