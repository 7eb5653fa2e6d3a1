/*
 * Animates the endless-mode gift-box bar, which counts the points remaining until the next reward,
 * and opens the gift when the count reaches zero. Install turns the reward data into
 * remaining-point values (limit minus points) and draws the bar at the old remaining value. It
 * either makes the box ready or greys it out with a countdown when the reward cannot be taken.
 * RoutineShow eases the number from the old remaining value to the new one. If it ends at zero, it
 * waits for the gift-box opener before raising onGetGift. ShowReset refills the bar to the limit
 * after the rewards are handed out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelGiftBox : MonoBehaviour
{
    /// <summary>
    /// onGetGift is raised only after the opener panel reports that the gift was received.
    /// </summary>
    [System.Serializable]
    public class Events
    {
        public UnityEvent onGetGift;
    }

    #region VARIABLES
    [System.Serializable]
    public class Data
    {
        [Header("Public Variables")]
        public float timeMax;

        [Space]
        public int valueMax;
        public int valueStart;
        public int valueEnd;

        /// <summary>
        /// Start and end are clamped to 0..valueMax, so a point count above the limit shows as 0
        /// remaining.
        /// </summary>
        public Data(int valueMax, int valueStart, int valueEnd, float timeMax = 1f)
        {
            this.valueMax = valueMax;
            this.valueStart = Mathf.Clamp(valueStart, 0, valueMax);
            this.valueEnd = Mathf.Clamp(valueEnd, 0, valueMax);
            this.timeMax = timeMax;
        }
    }
    #endregion

    [Header("Settings")]
    public Animator anim;
    public CanvasGroup canvasGroup;
    public RectTransform rectTransformIndicator;
    public Image imgIndicator;
    public Text textProgress;
    public Image imageProgress;
    public Image imageGiftBox;
    public AudioClip soundProgress;
    public PanelGiftBox_TimeLeft_Controller timeLeftController;
    public Transform shadow;

    public Events events;
    EndlessModeRewardData endlessModeRewardData;

    [Header("Variables")]
    public Data data;

    bool isInstalled;

    public void Install(EndlessModeRewardData _endlessModeRewardData)
    {
        if (!isInstalled)
        {
            endlessModeRewardData = _endlessModeRewardData;

            int _maxPoint = endlessModeRewardData.limitPoint;
            // The values are points still needed. With a limit of 100, 40 points before and 100
            // now give a start of 60 and an end of 0.
            data = new Data(_maxPoint, _maxPoint - endlessModeRewardData.lastPoint, _maxPoint - endlessModeRewardData.currentPoint);

            // When the countdown ends, the box switches to the same ready state used when a reward
            // can be taken.
            timeLeftController.Install(endlessModeRewardData.rewardAvailableTimeLeft, () =>
            {
                anim.Play("Idle");
                imageProgress.gameObject.SetActive(true);
                shadow.gameObject.SetActive(false);
                timeLeftController.Hide();
            });

            Vector2 _anchor = Vector2.zero;

            // The indicator and fill show progress made, so 60 of 100 remaining puts the indicator
            // at 0.4 of the width.
            float progress = Mathf.Clamp01(1f - (float)data.valueStart / (float)data.valueMax);
            _anchor = rectTransformIndicator.anchorMax;
            // The min and max anchor x are set to the same value and the offset is zeroed, so the
            // indicator sits exactly at that fraction.
            _anchor.x = progress; //ratio
            rectTransformIndicator.anchorMax = _anchor;
            _anchor = rectTransformIndicator.anchorMin;
            _anchor.x = progress;
            rectTransformIndicator.anchorMin = _anchor;
            Vector2 _position = rectTransformIndicator.anchoredPosition;
            _position.x = 0f;
            rectTransformIndicator.anchoredPosition = _position;
            imageProgress.fillAmount = progress;
            textProgress.text = data.valueStart.ToString();
            if (endlessModeRewardData.canGetCurrentReward)
            {
                anim.Play("Idle");
                imageProgress.gameObject.SetActive(true);
                shadow.gameObject.SetActive(false);
                timeLeftController.Hide();
            }
            else
            {
                anim.Play("Stop");
                imageProgress.gameObject.SetActive(false);
                shadow.gameObject.SetActive(true);
                timeLeftController.Show();
            }
            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        // While the reward is locked, no animation runs and the caller's wait lasts one frame.
        if (!endlessModeRewardData.canGetCurrentReward)
        {
            return null;
        }
        return StartCoroutine(RoutineShow());
    }

    public IEnumerator RoutineShow()
    {
        float _targetValue = data.valueStart;
        int _targetValueLast = (int)_targetValue;
        float _time = 0f;
        float _progress = 0f;
        Vector2 _anchor = Vector2.zero;

        while (_time < data.timeMax)
        {
            _time += Time.deltaTime;
            // SmoothStep eases in and out over timeMax seconds, and Time.deltaTime keeps the
            // duration independent of frame rate.
            _targetValue = Mathf.SmoothStep(data.valueStart, data.valueEnd, _time / data.timeMax);

            // A tick sound plays each time the whole number shown changes.
            if (_targetValueLast != (int)_targetValue)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.soundProgress, 0.5f);
                _targetValueLast = (int)_targetValue;
            }

            _progress = Mathf.Clamp01(1f - _targetValue / data.valueMax);
            _anchor = rectTransformIndicator.anchorMax;
            _anchor.x = _progress;
            rectTransformIndicator.anchorMax = _anchor;
            _anchor = rectTransformIndicator.anchorMin;
            _anchor.x = _progress;
            rectTransformIndicator.anchorMin = _anchor;
            Vector2 _position = rectTransformIndicator.anchoredPosition;
            _position.x = 0f;
            rectTransformIndicator.anchoredPosition = _position;
            imageProgress.fillAmount = _progress;
            textProgress.text = ((int)_targetValue).ToString();

            yield return null;
        }

        // Only a bar that ends at zero remaining opens the gift, and the caller's wait then covers
        // the opener as well.
        if (data.valueEnd <= 0)
        {
            yield return StartCoroutine(RoutineGetGift());
        }
    }

    public Coroutine ShowReset()
    {
        // Only a bar that reached zero is reset; otherwise this returns null.
        if (data.valueEnd > 0)
        {
            return null;
        }
        // Start and end are both zeroed, so the refill starts from an empty remaining count.
        data.valueStart = data.valueEnd = 0;
        return StartCoroutine(DoActionShowReset());
    }

    IEnumerator DoActionShowReset()
    {
        float _targetValue = data.valueStart;
        int _targetValueLast = (int)_targetValue;
        float _time = 0f;
        float _progress = 0f;
        Vector2 _anchor = Vector2.zero;

        while (_time < data.timeMax)
        {
            _time += Time.deltaTime;
            // Eases from zero back to valueMax remaining, which returns the indicator anchor to x
            // 0.
            _targetValue = Mathf.SmoothStep(data.valueEnd, data.valueMax, _time / data.timeMax);

            _progress = Mathf.Clamp01(1f - _targetValue / data.valueMax);
            _anchor = rectTransformIndicator.anchorMax;
            _anchor.x = _progress;
            rectTransformIndicator.anchorMax = _anchor;
            _anchor = rectTransformIndicator.anchorMin;
            _anchor.x = _progress;
            rectTransformIndicator.anchorMin = _anchor;
            Vector2 _position = rectTransformIndicator.anchoredPosition;
            _position.x = 0f;
            rectTransformIndicator.anchoredPosition = _position;
            imageProgress.fillAmount = _progress;
            textProgress.text = ((int)_targetValue).ToString();

            yield return null;
        }

        // When no further reward is available, the box is greyed out and the countdown is shown
        // again.
        if (!endlessModeRewardData.canGetMoreReward)
        {
            anim.Play("Stop");
            imageProgress.gameObject.SetActive(false);
            shadow.gameObject.SetActive(true);
            timeLeftController.Show();
            yield return null;
        }
    }

    public IEnumerator RoutineGetGift()
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Receive Gift");
        }
        bool _received = false;
        // The opener calls back once the gift is received. Until then, this polls every physics
        // step.
        GamePlayManager.instance.gameOverScreen_EndlessMode.panelGiftBoxOpener.Show(() =>
        {
            _received = true;
        });

        while (!_received)
        {
            yield return Yielders.FixedUpdate;
        }
        
        // Listeners run 0.1 s after the opener's callback.
        yield return Yielders.Get(0.1f);

        events.onGetGift.Invoke();
    }
}
