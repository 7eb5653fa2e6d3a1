/*
 * Creates popups, toasts and reward panels from Resources prefabs as children of one persistent
 * manager, and plays a UI sound for messages and toasts. The Instance getter finds or builds that
 * manager, and Awake destroys any later duplicate. A reward panel runs two coroutines side by
 * side: the panel's own show routine, and a timer that calls OnShowAnimationFinished after
 * rewardShowAnimationTime. The Coroutine returned to the caller ends when the show routine ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public const string pathPopupMessage = "Popups/PopupMessage";
    public const string pathPopupToast = "Popups/PopupToast";
    public const string pathPopupReward = "Popups/RewardDetailPanel";

    public float rewardShowAnimationTime = 0.5f;

    private static PopupManager instance;
    public static PopupManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PopupManager>();
                if (instance == null)
                {
                    // Built with a RectTransform and a Canvas so the UI prefabs instantiated under
                    // it have a canvas to render in.
                    GameObject go = new GameObject("PopupManager", typeof(RectTransform));
                    go.AddComponent<Canvas>();
                    instance = go.AddComponent<PopupManager>();
                }
                // Also applied to a manager found in the scene, so either way the manager survives
                // scene loads.
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Awake()
    {
        // Keeps the first instance; a second manager placed in a later scene destroys its whole
        // game object.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    public void CreatePopupMessage(string title, string message, string buttonText, Action onOk = null)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupMessage);
        popup.Show(title, message, buttonText, null, onOk, null, true);
        PlaySound(PopupSound.Message);
    }

    public void CreatePopupDialog(string title, string message, string yesText, string noText, Action onYes, Action onNo = null, bool closeByBackKey = true)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupMessage);
        popup.Show(title, message, yesText, noText, onYes, onNo, closeByBackKey);
        PlaySound(PopupSound.Message);
    }

    public void CreatePopupInfo(string message)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupMessage);
        // An info popup has an empty title and a single close button, because a null cancel text
        // hides the cancel button.
        popup.Show(string.Empty, message, Constant.kClose, null, null, null, true);
        PlaySound(PopupSound.Message);
    }

    public void CreateToast(string message)
    {
        PopupToastController toast = Create<PopupToastController>(pathPopupToast);
        toast.Show(message);
        PlaySound(PopupSound.Toast);
    }

    public Coroutine CreatePopupReward(EquipmentItemData equipment)
    {
        RewardDetailPanelController panel = CreateRewardPanel();
        // The enumerator is handed to ShowReward, which starts it after starting the timer.
        return StartCoroutine(ShowReward(panel, panel.ShowWithEquipmentData(equipment)));
    }

    public Coroutine CreatePopupReward(StackableItemData item)
    {
        RewardDetailPanelController panel = CreateRewardPanel();
        return StartCoroutine(ShowReward(panel, panel.ShowWithStackableItemData(item)));
    }

    public Coroutine CreatePopupReward(PetDetail pet)
    {
        RewardDetailPanelController panel = CreateRewardPanel();
        return StartCoroutine(ShowReward(panel, panel.ShowWithPetData(pet)));
    }

    IEnumerator ShowReward(RewardDetailPanelController panel, IEnumerator show)
    {
        // Not awaited: the timer runs alongside the show routine and can end before or after it.
        StartCoroutine(FinishShowAnimation(panel));
        yield return StartCoroutine(show);
    }

    IEnumerator FinishShowAnimation(RewardDetailPanelController panel)
    {
        float endTime = Time.unscaledTime + rewardShowAnimationTime;
        // Stops early if the panel is destroyed. With the default 0.5 s, a panel shown at unscaled
        // time 10 gets its callback on the first frame at or after 10.5.
        while (panel != null && Time.unscaledTime < endTime)
        {
            yield return null;
        }
        if (panel != null)
        {
            panel.OnShowAnimationFinished();
        }
    }

    T Create<T>(string path) where T : IPopupController
    {
        // Instantiates the loaded prefab under the manager while keeping its local layout, then
        // moves it to the end of the sibling list so it draws on top.
        T popup = Instantiate(Resources.Load<T>(path), transform, false);
        popup.transform.SetAsLastSibling();
        return popup;
    }

    RewardDetailPanelController CreateRewardPanel()
    {
        RewardDetailPanelController panel = Create<RewardDetailPanelController>(pathPopupReward);
        // The first Button found, including inactive ones, is treated as the OK button.
        Button btnOk = panel.GetComponentInChildren<Button>(true);
        btnOk.onClick.AddListener(panel.OnButtonOKClicked);
        return panel;
    }

    enum PopupSound { Message, Toast }

    static void PlaySound(PopupSound sound)
    {
        // Plays nothing when the audio manager or the UI clip list is not available.
        if (AudioManager.instance == null || DataAudioList.Instance == null || DataAudioList.Instance.listAudioInUi == null)
        {
            return;
        }
        // Any sound other than Toast uses the message clip.
        AudioClip clip = sound == PopupSound.Toast ? DataAudioList.Instance.listAudioInUi.popupToast : DataAudioList.Instance.listAudioInUi.popupMessage;
        if (clip != null)
        {
            AudioManager.PlaySound(clip);
        }
    }

}
