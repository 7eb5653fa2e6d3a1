// The Login scene as the host builds it (no scene file exists): its root objects with the components the scene holds and
// the references that their fields hold, and the player's part of signing in as a guest.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LoginScene
{
    const float timeoutSeconds = 60f;
    // The title's show animation: it ends with an event that calls the panel's OnFinishShowAnimation.
    const float showAnimationSeconds = 1f;

    // Opens the Login scene against the game server at serverUrl and signs in as a guest: a first start taps "Play as
    // guest" once the buttons show, a known guest is signed in by the game itself. Returns the name of the scene the
    // game moves on to, or null. run steps the frame loop until its condition holds or for the given seconds.
    public static string SignIn(string serverUrl, Func<Func<bool>, float, bool> run)
    {
        WebserviceHelper.Instance.serviceCheckVersionURL = serverUrl;
        WebserviceHelper.Instance.serviceLogErrorURL = serverUrl + "/log/error";
        LoginPanel panel = null;
        Button buttonPlayAsGuest = null;
        string nextScene = null;
        UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) =>
        {
            if (scene.name == "Login") panel = Build(out buttonPlayAsGuest);
            else if (nextScene == null) nextScene = scene.name;
        };
        SceneManager.sceneLoaded += onLoaded;
        try
        {
            SceneManager.Open("Login");
            run(() => panel.animator.enabled, timeoutSeconds);
            run(() => false, showAnimationSeconds);
            EngineLoop.SendMessage(panel, "OnFinishShowAnimation");
            run(() => nextScene != null || Mathf.Approximately(panel.panelButtons.localScale.y, 1f), timeoutSeconds);
            if (nextScene == null && Mathf.Approximately(panel.panelButtons.localScale.y, 1f))
            {
                Debug.Log("Tap: Play as guest");
                buttonPlayAsGuest.OnPointerClick(new PointerEventData(EventSystem.current));
                run(() => nextScene != null, timeoutSeconds);
            }
            run(() => !SceneLoader.isLoading, timeoutSeconds);
            return nextScene;
        }
        finally
        {
            SceneManager.sceneLoaded -= onLoaded;
        }
    }

    // The scene's root objects wake up together once every field is set, as a scene's objects do.
    static LoginPanel Build(out Button buttonPlayAsGuest)
    {
        // The game's data (GameInformation with the data assets it holds) ships as a view in Resources.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameInformation")).name = "GameInformation";

        GameObject managers = Root("Managers");
        managers.AddComponent<ApplicationManager>();
        managers.AddComponent<AudioManager>();

        GameObject canvas = Root("LoginCanvas");
        canvas.AddComponent<Canvas>();
        LoginManager loginManager = canvas.AddComponent<LoginManager>();
        LoginController loginController = canvas.AddComponent<LoginController>();

        LoginPanel panel = Child<LoginPanel>(canvas, "LoginPanel");
        panel.animator = panel.gameObject.AddComponent<Animator>();
        panel.animator.enabled = false;
        panel.imageTitle = Child<Image>(panel.gameObject, "Title");
        panel.imageTitle.material = new Material();
        panel.imageTitleGlow = Child<Image>(panel.gameObject, "TitleGlow");
        panel.imageOverlay = Child<Image>(panel.gameObject, "Overlay");
        panel.panelButtons = Child<RectTransform>(panel.gameObject, "PanelButtons");
        buttonPlayAsGuest = Child<Button>(panel.panelButtons.gameObject, "BtnPlayAsGuest");
        buttonPlayAsGuest.onClick.AddListener(loginManager.OnButtonPlayAsGuestClicked);
        Child<Button>(panel.panelButtons.gameObject, "BtnLoginFacebook").onClick.AddListener(loginManager.OnButtonLoginClicked);
        Button buttonLanguage = Child<Button>(panel.gameObject, "BtnLanguage");
        buttonLanguage.onClick.AddListener(loginManager.OnButtonLanguageClicked);
        panel.btnLanguage = buttonLanguage.transform as RectTransform;

        loginManager.loginPanel = panel;
        loginManager.btnLanguage = buttonLanguage;
        loginManager.txtLanguage = Child<Text>(buttonLanguage.gameObject, "Text");
        loginManager.myLoadingCanvas = Child<Image>(canvas, "LoadingCanvas").gameObject;
        loginManager.myLoadingCanvas.SetActive(false);
        loginController.loginManager = loginManager;
        loginController.loginPanel = panel;

        managers.SetActive(true);
        canvas.SetActive(true);
        return panel;
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
