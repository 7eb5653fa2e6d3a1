using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public const string pathPopupMessage = "Popups/PopupMessage";
    public const string pathPopupDialog = "Popups/PopupDialog";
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
                    GameObject go = new GameObject("PopupManager", typeof(RectTransform));
                    go.AddComponent<Canvas>();
                    instance = go.AddComponent<PopupManager>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    public void CreatePopupMessage(string title, string message, string buttonText, Action onOk = null)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupMessage, BuildMessageView);
        popup.Show(title, message, buttonText, null, onOk, null, true);
        PlaySound(PopupSound.Message);
    }

    public void CreatePopupDialog(string title, string message, string yesText, string noText, Action onYes, Action onNo = null, bool closeByBackKey = true)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupDialog, BuildMessageView);
        popup.Show(title, message, yesText, noText, onYes, onNo, closeByBackKey);
        PlaySound(PopupSound.Message);
    }

    public void CreatePopupInfo(string message)
    {
        PopupMessageController popup = Create<PopupMessageController>(pathPopupMessage, BuildMessageView);
        popup.Show(string.Empty, message, Constant.kClose, null, null, null, true);
        PlaySound(PopupSound.Message);
    }

    public void CreateToast(string message)
    {
        PopupToastController toast = Create<PopupToastController>(pathPopupToast, BuildToastView);
        toast.Show(message);
        PlaySound(PopupSound.Toast);
    }

    public Coroutine CreatePopupReward(EquipmentItemData equipment)
    {
        RewardDetailPanelController panel = Create<RewardDetailPanelController>(pathPopupReward, BuildRewardView);
        return StartCoroutine(ShowReward(panel, panel.ShowWithEquipmentData(equipment)));
    }

    public Coroutine CreatePopupReward(StackableItemData item)
    {
        RewardDetailPanelController panel = Create<RewardDetailPanelController>(pathPopupReward, BuildRewardView);
        return StartCoroutine(ShowReward(panel, panel.ShowWithStackableItemData(item)));
    }

    public Coroutine CreatePopupReward(PetDetail pet)
    {
        RewardDetailPanelController panel = Create<RewardDetailPanelController>(pathPopupReward, BuildRewardView);
        return StartCoroutine(ShowReward(panel, panel.ShowWithPetData(pet)));
    }

    IEnumerator ShowReward(RewardDetailPanelController panel, IEnumerator show)
    {
        StartCoroutine(FinishShowAnimation(panel));
        yield return StartCoroutine(show);
    }

    IEnumerator FinishShowAnimation(RewardDetailPanelController panel)
    {
        float endTime = Time.unscaledTime + rewardShowAnimationTime;
        while (panel != null && Time.unscaledTime < endTime)
        {
            yield return null;
        }
        if (panel != null)
        {
            panel.OnShowAnimationFinished();
        }
    }

    T Create<T>(string path, Func<GameObject> buildView) where T : IPopupController
    {
        T prefab = Resources.Load<T>(path);
        T popup;
        if (prefab != null)
        {
            popup = Instantiate(prefab, transform, false);
        }
        else
        {
            GameObject view = buildView();
            view.transform.SetParent(transform, false);
            popup = view.GetComponent<T>();
        }
        popup.transform.SetAsLastSibling();
        return popup;
    }

    enum PopupSound { Message, Toast }

    static void PlaySound(PopupSound sound)
    {
        if (AudioManager.instance == null || DataAudioList.Instance == null || DataAudioList.Instance.listAudioInUi == null)
        {
            return;
        }
        AudioClip clip = sound == PopupSound.Toast ? DataAudioList.Instance.listAudioInUi.popupToast : DataAudioList.Instance.listAudioInUi.popupMessage;
        if (clip != null)
        {
            AudioManager.PlaySound(clip);
        }
    }

    #region Views
    static GameObject NewUI(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static Text NewText(string name, Transform parent)
    {
        return NewUI(name, parent).AddComponent<Text>();
    }

    static Button NewButton(string name, Transform parent, out Text label)
    {
        GameObject go = NewUI(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        label = NewText("Text", go.transform);
        return button;
    }

    static GameObject BuildMessageView()
    {
        GameObject root = NewUI("PopupMessage", null);
        root.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        PopupMessageController popup = root.AddComponent<PopupMessageController>();
        Transform panel = NewUI("Panel", root.transform).transform;
        panel.gameObject.AddComponent<Image>();
        popup.txtTitle = NewText("TxtTitle", panel);
        popup.txtMessage = NewText("TxtMessage", panel);
        popup.btnOk = NewButton("BtnOk", panel, out popup.txtOk);
        popup.btnCancel = NewButton("BtnCancel", panel, out popup.txtCancel);
        return root;
    }

    static GameObject BuildToastView()
    {
        GameObject root = NewUI("PopupToast", null);
        root.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
        PopupToastController toast = root.AddComponent<PopupToastController>();
        toast.txtMessage = NewText("TxtMessage", root.transform);
        return root;
    }

    static GameObject BuildRewardView()
    {
        GameObject root = NewUI("RewardDetailPanel", null);
        RewardDetailPanelController panel = root.AddComponent<RewardDetailPanelController>();
        panel.anim = root.AddComponent<Animator>();
        panel.imgBG = NewUI("ImgBG", root.transform).AddComponent<Image>();
        panel.imgBorder = NewUI("ImgBorder", root.transform).AddComponent<Image>();
        panel.imgItemIcon = NewUI("ImgItemIcon", root.transform).AddComponent<Image>();
        panel.imgItemLargeIcon = NewUI("ImgItemLargeIcon", root.transform).AddComponent<Image>();
        panel.letterContainer = NewUI("LetterContainer", root.transform);
        panel.imgLetter = NewUI("ImgLetter", panel.letterContainer.transform).AddComponent<Image>();
        panel.txtReward = NewText("TxtReward", root.transform);
        panel.txtDescription = NewText("TxtDescription", root.transform);
        panel.txtRewardQuantity = NewText("TxtRewardQuantity", root.transform);
        panel.stars = new GameObject[5];
        Transform starContainer = NewUI("Stars", root.transform).transform;
        for (int i = 0; i < panel.stars.Length; i++)
        {
            panel.stars[i] = NewUI("Star" + i, starContainer);
            panel.stars[i].AddComponent<Image>();
        }
        Text label;
        Button btnOk = NewButton("BtnOk", root.transform, out label);
        btnOk.onClick.AddListener(panel.OnButtonOKClicked);
        label.text = Constant.kOk;
        panel.petDesc = "UI/RewardPetDesc";
        panel.equipmentDesc = "UI/RewardEquipmentDesc";
        panel.soulStoneDesc = "UI/RewardSoulstoneDesc";
        return root;
    }
    #endregion
}
