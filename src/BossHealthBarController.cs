/*
 * Drives a boss health bar. Install records the maximum HP once and marks the bar ready. MinusHp
 * and SetCurrentHp turn HP into a 0 to 1 fraction and pass it to SetProgress, which sets or tweens
 * the image fill. CheckAlert then switches on the aura once the fill drops below 0.2. Show, Hide
 * and the HP and progress updates return early while the object is inactive or not installed, so
 * Install must come first; ResetData clears that installed state and SetDisableForever blocks
 * later installs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBarController : MonoBehaviour
{

    public CanvasGroup myCanvasGroup;
    public GameObject aura;
    public Image imgProgress;
    /// <summary>
    /// Set by Install and cleared by ResetData; while false, Show, Hide, MinusHp, SetCurrentHp,
    /// SetProgress and CheckAlert all return without doing anything.
    /// </summary>
    bool isInstalled;
    /// <summary>
    /// Once set by SetDisableForever nothing in this class clears it, not even ResetData, so
    /// Install stays a no-op from then on.
    /// </summary>
    bool disableForever;
    float lastPercent;
    float currentPercent;
    float maxHp, currentHp;

    void Awake()
    {
        ResetData();
    }

    public void SetDisableForever()
    {
        disableForever = true;
        // Hide runs before deactivation because it returns early once the object is inactive.
        Hide();
        this.gameObject.SetActive(false);
    }

    public void Show(bool _setNow = true)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;
        
        if (_setNow)
            myCanvasGroup.alpha = 1;
        else
        {
            // Fades from whatever alpha is current rather than from 0, over the shared panel show
            // and hide duration.
            LeanTween.value(this.gameObject, myCanvasGroup.alpha, 1, GamePlayManager.timeToShowOrHidePanel)
                .setOnUpdate((float _value) =>
                {
                myCanvasGroup.alpha = _value;
               
            });
        }
    }

    public void Hide(bool _setNow = true)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;
        
        if (_setNow)
            myCanvasGroup.alpha = 0;
        else
        {
            LeanTween.value(this.gameObject, myCanvasGroup.alpha, 0, GamePlayManager.timeToShowOrHidePanel)
                .setOnUpdate((float _value) =>
                {
                myCanvasGroup.alpha = _value;
                
            });
        }
    }

    public void ResetData()
    {
        isInstalled = false;
        aura.SetActive(false);
        lastPercent = currentPercent = imgProgress.fillAmount = 1;
        maxHp = currentHp = 0;
    }

    public void Install(float _hp)
    {
        if (disableForever)
            return;

        // A second Install before ResetData is ignored, so the first maximum HP stays in force.
        if (!isInstalled)
        {
            
            aura.SetActive(false);
            lastPercent = currentPercent = imgProgress.fillAmount = 1;
            maxHp = _hp;
            currentHp = maxHp;
            CheckAlert();
            isInstalled = true;
        }
    }

    public void MinusHp(float _hp)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;
        // Once HP has reached 0, further damage is ignored.
        if (currentHp <= 0)
            return;

        currentHp -= _hp;
        currentHp = Mathf.Clamp(currentHp, 0, maxHp);
        // Example: maxHp 200, currentHp 50 and 20 damage leave 30, so the target fill is 30 / 200
        // = 0.15; that is below 0.2, so the aura lights as the tween passes it.
        float percentToReduce = Mathf.Clamp(currentHp / maxHp, 0, 1);
        SetProgress(percentToReduce);
    }

    /// <summary>
    /// Unlike MinusHp, this also runs at 0 HP and can raise HP, clamped to maxHp, and it tweens
    /// unless told to set at once.
    /// </summary>
    public void SetCurrentHp(float _hp, bool _setNow = false)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;
        
        currentHp = _hp;
        currentHp = Mathf.Clamp(currentHp, 0, maxHp);
        float percentToReduce = Mathf.Clamp(currentHp / maxHp, 0, 1);
        SetProgress(percentToReduce, _setNow);
    }

    public void SetProgress(float _percent, bool _setNow = false)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;
        
        if (_setNow)
        {
            imgProgress.fillAmount = _percent;
            lastPercent = currentPercent = imgProgress.fillAmount;
            CheckAlert();
        }
        else
        {
            // The 0.1 second tween starts from the fill currently shown, so a new change continues
            // from the partly animated value.
            lastPercent = imgProgress.fillAmount;
            currentPercent = Mathf.Clamp(_percent, 0, 1);
            LeanTween.value(this.gameObject, lastPercent, currentPercent, 0.1f).setOnUpdate((float _value) =>
                {
                    imgProgress.fillAmount = _value;
                    CheckAlert();
            });
        }
    }


    void CheckAlert()
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!isInstalled)
            return;

        // The aura is only ever switched on here; Install and ResetData are what turn it off
        // again.
        if (!aura.activeSelf && imgProgress.fillAmount < 0.2f)
        {
            aura.SetActive(true);
        }
    }
}
