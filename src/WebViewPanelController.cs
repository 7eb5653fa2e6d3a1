/*
 * A singleton panel that animates in through CommonTweenFunction and registers its close with the
 * back-key handler. On close it animates out, deactivates itself and runs the StartShow callback
 * once. The instance getter first looks for an active panel in the scene, and otherwise builds an
 * inactive bare canvas with this component; Awake also claims the instance for a panel that wakes
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WebViewPanelController : MonoBehaviour
{
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    [NonSerialized]
    private Action onClosed;

    private static WebViewPanelController _instance;
    public static WebViewPanelController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WebViewPanelController>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("WebViewPanel", typeof(RectTransform));
                    go.AddComponent<Canvas>();
                    // Deactivated before the component is added, so Awake waits until StartShow
                    // activates the object; by then _instance already points here.
                    go.SetActive(false);
                    _instance = go.AddComponent<WebViewPanelController>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void StartShow(Action newOnClosed)
    {
        onClosed = newOnClosed;
        gameObject.SetActive(true);
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
    }

    public void OnButtonCloseClicked()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () =>
        {
            gameObject.SetActive(false);
            // Cleared before the call, so each StartShow's callback runs once, and a callback that
            // starts a new show keeps its new callback.
            Action callback = onClosed;
            onClosed = null;
            if (callback != null)
            {
                callback();
            }
        }));
    }
}
