/*
 * Keeps one lazily built canvas that survives scene loads and holds a transparent overlay image,
 * shown while any caller still wants it. Callers pair SetLayerVisible(true) with
 * SetLayerVisible(false); the overlay stays active while the count of open requests is above zero,
 * and SetAll replaces the count outright.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlayCanvasManager : MonoBehaviour
{
    public GameObject overlayLayer;

    /// <summary>
    /// Number of outstanding show requests; never below zero.
    /// </summary>
    private int visibleCount;

    private static ScreenOverlayCanvasManager instance;
    public static ScreenOverlayCanvasManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ScreenOverlayCanvas", typeof(RectTransform));
                go.AddComponent<Canvas>();
                instance = go.AddComponent<ScreenOverlayCanvasManager>();
                instance.overlayLayer = new GameObject("OverlayLayer", typeof(RectTransform));
                instance.overlayLayer.transform.SetParent(go.transform, false);
                instance.overlayLayer.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                instance.overlayLayer.SetActive(false);
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public void SetLayerVisible(bool visible)
    {
        // Two true calls give 2, and one false then leaves 1 with the layer still on; extra false
        // calls clamp at 0 instead of going negative.
        visibleCount = Mathf.Max(0, visibleCount + (visible ? 1 : -1));
        overlayLayer.SetActive(visibleCount > 0);
    }

    public void SetAll(bool visible)
    {
        // True sets the count to 1, so a single later false hides the layer; false drops every
        // outstanding request.
        visibleCount = visible ? 1 : 0;
        overlayLayer.SetActive(visible);
    }
}
