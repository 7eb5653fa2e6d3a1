/*
 * Shows a fill bar for a value against a maximum set by Install. ResetData returns the bar to full
 * and uninstalled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyProgressBarController : MonoBehaviour
{
    public CanvasGroup myCanvasGroup;
    public Image imgProgress;
    bool isInstalled;
    float maxValue;

    /// <summary>
    /// Show does nothing before Install, while Hide always works.
    /// </summary>
    public void Show()
    {
        if (isInstalled)
            myCanvasGroup.alpha = 1;
    }

    public void Hide()
    {
        myCanvasGroup.alpha = 0;
    }

    public void ResetData()
    {
        isInstalled = false;
        maxValue = 0;
        imgProgress.fillAmount = 1;
    }

    public void Install(float _maxValue)
    {
        maxValue = _maxValue;
        imgProgress.fillAmount = 1;
        isInstalled = true;
    }

    public void SetCurrentValue(float _value)
    {
        if (!isInstalled || maxValue <= 0)
            return;
        // For example, 30 of a maximum of 120 fills 0.25. Values outside the range clamp to 0 or
        // 1.
        imgProgress.fillAmount = Mathf.Clamp01(_value / maxValue);
    }
}
