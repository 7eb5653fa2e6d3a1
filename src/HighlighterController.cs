/*
 * Draws a highlight strip that sweeps across an image. StartShow clips the image with a mask and
 * creates the strip, StartMove loops the sweep, and StartHide destroys both. HighlighterManager
 * adds this component to the image's GameObject and sets imageSource and prefabHighlight before
 * calling StartShow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlighterController : MonoBehaviour
{
    #region Variables

    [Header("[Settings]")]
    public RectTransform prefabHighlight;

    [Header("[Variables]")]
    public RectMask2D mask;

    public Image imageSource;
    public RectTransform panelHighlight;

    #endregion

    #region Events handle

    public void OnDisable()
    {
    }

    #endregion

    #region Custom methods

    public RectTransform GetNewImage()
    {
        RectTransform image = Instantiate(prefabHighlight);
        image.transform.SetParent(imageSource.transform, false);

        // The strip is 8 units shorter than the image and starts just outside the left edge; a
        // 200-wide rect and a 40-wide strip give x = -120.
        image.SetHeight(imageSource.rectTransform.GetHeight() - 8f);
        image.transform.localPosition = new Vector2(-(GetComponent<RectTransform>().sizeDelta.x + image.sizeDelta.x) / 2f, 0f);

        return image;
    }

    #endregion

    #region Public Coroutine

    public Coroutine StartShow()
    {
        if (mask == null)
        {
            // The mask is added only when missing, so the strip is clipped while it sits outside
            // the image.
            mask = gameObject.AddComponent<RectMask2D>();
        }

        if (panelHighlight == null)
        {
            panelHighlight = GetNewImage();
        }

        return null;
    }

    public Coroutine StartHide()
    {
        Destroy(panelHighlight.gameObject);
        DestroyImmediate(mask);
        return null;
    }

    public Coroutine StartMove()
    {
        return StartCoroutine(Move());
    }

    public IEnumerator Move()
    {
        float duration = 1.5f;

        Vector3[] arrayCorners = new Vector3[4];
        imageSource.rectTransform.GetLocalCorners(arrayCorners);

        float t = 0;
        // The start is half a strip width past the left corner and the end mirrors it; a left
        // corner at -100 and width 40 sweep from -120 to 120.
        float fromPositionX = arrayCorners[0].x - panelHighlight.sizeDelta.x / 2;
        float toPositionX = -fromPositionX;

        Vector2 positon = new Vector2(fromPositionX, 0f);

        while (true)
        {
            positon.x = Mathf.SmoothStep(fromPositionX, toPositionX, t);
            positon.y = 2;
            panelHighlight.localPosition = positon;

            yield return null;

            // t grows by deltaTime / 1.5, so one sweep takes about 1.5 seconds and then restarts
            // from the left; the loop ends only when the coroutine is stopped.
            if (t > 1f)
            {
                t = 0;
                continue;
            }

            t += Time.deltaTime / duration;
        }
    }

    #endregion
}
