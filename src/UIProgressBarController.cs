/*
 * Shows progress by anchoring the fill image from the left edge to a fraction of the bar's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarController : MonoBehaviour
{
    public Image imageFill;

    public float fillAmount
    {
        get
        {
            return imageFill.rectTransform.anchorMax.x;
        }
        set
        {
            imageFill.rectTransform.anchorMin = new Vector2(0f, 0f);
            // Values are clamped, so 0.25 fills the left quarter and 1.7 fills the whole bar.
            // Zeroed offsets make the image match its anchors exactly.
            imageFill.rectTransform.anchorMax = new Vector2(Mathf.Clamp01(value), 1f);
            imageFill.rectTransform.offsetMin = new Vector2(0f, 0f);
            imageFill.rectTransform.offsetMax = new Vector2(0f, 0f);
        }
    }
}
