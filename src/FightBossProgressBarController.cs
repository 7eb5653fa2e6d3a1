/*
 * Drives a progress bar image. Enabling or disabling the object empties the fill and hides the
 * aura, and Show and Hide fade its canvas group. AddProgress and SetProgress move the fill,
 * tweened over 1 s unless set immediately. After SetDisableForever, every Show, Hide and progress
 * call returns early.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightBossProgressBarController : MonoBehaviour
{
	public CanvasGroup myCanVasGroup;
	public GameObject aura;
	public Image imgProgress;

	float lastPercent;
	float currentPercent;

	/// <summary>
	/// Resetting in both OnEnable and OnDisable means each activation starts from an empty bar.
	/// </summary>
	void OnEnable()
	{
		aura.SetActive(false);
		currentPercent = lastPercent = imgProgress.fillAmount = 0;
	}

	void OnDisable()
	{
		aura.SetActive(false);
		currentPercent = lastPercent = imgProgress.fillAmount = 0;
	}

    bool disableForever;
    public void SetDisableForever() {
        disableForever = true;
        Hide(true);
        gameObject.SetActive(false);
    }
   
    
    public void Show(bool _setNow = true)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
        if (disableForever) {
            return;
        }

        if (_setNow)
		{
			myCanVasGroup.alpha = 1f;
		}
		else
		{
			LeanTween.value(gameObject, myCanVasGroup.alpha, 1f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) =>
			{
				myCanVasGroup.alpha = _value;
			});
		}
	}
	public void Hide(bool _setNow = true)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

        if (disableForever) {
            return;
        }
        
        if (_setNow)
		{
			myCanVasGroup.alpha = 0f;
		}
		else
		{
			LeanTween.value(gameObject, myCanVasGroup.alpha, 0f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) =>
			{
				myCanVasGroup.alpha = _value;
			});
		}
	}

	public void AddProgress(float _percent)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

        if (disableForever) {
            return;
        }

        // Adds to currentPercent, the tween's target, rather than the displayed fill, so quick
        // successive calls accumulate even while a tween runs. For example, two calls of 0.3
        // target 0.6.
        float nextPercent = currentPercent;
		nextPercent += _percent;
		SetProgress(nextPercent);
	}
    public void SetProgress(float _percent, bool _setNow = false)
    {
        if (!gameObject.activeSelf) {
            return;
        }

        if (disableForever) {
            return;
        }

        if (_setNow)
        {
            imgProgress.fillAmount = _percent;
            lastPercent = currentPercent = imgProgress.fillAmount;
        }
        else
        {
            // lastPercent is taken from the displayed fill and the target is clamped to 0..1, then
            // the fill tweens between them over 1 s.
            lastPercent = imgProgress.fillAmount;
            currentPercent = Mathf.Clamp(_percent, 0f, 1f);
            LeanTween.value(gameObject, lastPercent, currentPercent, 1f).setOnUpdate((float _value) =>
            {
                imgProgress.fillAmount = _value;
            });
        }
    }
}
