// The host's part of the game: starts the game server's stand-in on loopback, points the game at it, builds the Login
// scene's objects and steps the frame loop until the scene that the game moves on to has loaded.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const float timeoutSeconds = 60f;

    static LoginPanel loginPanel;
    static Button buttonPlayAsGuest;
    static string nextScene;

    static int Main()
    {
        string dataFile = GameServer.DataFileFromEnvironment() ?? Path.Combine(Application.persistentDataPath, "GameServer.json");
        string url = GameServer.Start(GameServer.PortFromEnvironment(), dataFile);
        Console.WriteLine("Game server: " + url);
        WebserviceHelper.Instance.serviceCheckVersionURL = url;

        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.Open("Login");

        // The title's show animation ends with an event that calls the panel's OnFinishShowAnimation.
        Run(() => loginPanel.animator.enabled);
        Run(() => false, 1f);
        EngineLoop.SendMessage(loginPanel, "OnFinishShowAnimation");

        // A first start shows the log-in buttons: the player taps "Play as guest". A known guest is signed in by itself.
        Run(() => nextScene != null || Mathf.Approximately(loginPanel.panelButtons.localScale.y, 1f));
        if (nextScene == null)
        {
            Console.WriteLine("Tap: Play as guest");
            buttonPlayAsGuest.OnPointerClick(new PointerEventData(EventSystem.current));
        }
        bool loaded = Run(() => nextScene != null);

        EngineLoop.ApplicationQuit();
        EngineLoop.Step();
        GameServer.Stop();
        if (!loaded)
        {
            Console.WriteLine("The game did not leave the Login scene.");
            return 1;
        }
        PlayerData player = DataManager.Instance.playerData;
        Console.WriteLine("Scene: " + nextScene);
        Console.WriteLine("Player: " + (string.IsNullOrEmpty(player.name) ? "(no name yet)" : player.name));
        Console.WriteLine("Gold: " + player.gold + ", diamonds: " + player.diamond + ", stamina: " + player.staminaInfo.stamina);
        return 0;
    }

    // Steps the frame loop at its own pace until done, or for the given seconds (of the game's clock).
    static bool Run(Func<bool> done, float seconds = timeoutSeconds)
    {
        return EngineLoop.RunUntil(() =>
        {
            Thread.Sleep((int)(EngineLoop.step * 1000f));
            return done();
        }, (int)(seconds / EngineLoop.step));
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Login")
        {
            BuildLoginScene();
        }
        else
        {
            nextScene = scene.name;
        }
    }

    // The Login scene's root objects: their components and the references that their fields hold. They wake up together
    // once every field is set, as a scene's objects do.
    static void BuildLoginScene()
    {
        GameObject managers = Root("Managers");
        managers.AddComponent<ApplicationManager>();
        managers.AddComponent<AudioManager>();
        GameInformation info = managers.AddComponent<GameInformation>();
        FillGameInformation(info);

        GameObject canvas = Root("LoginCanvas");
        canvas.AddComponent<Canvas>();
        LoginManager loginManager = canvas.AddComponent<LoginManager>();
        LoginController loginController = canvas.AddComponent<LoginController>();

        loginPanel = Child<LoginPanel>(canvas, "LoginPanel");
        loginPanel.animator = loginPanel.gameObject.AddComponent<Animator>();
        loginPanel.animator.enabled = false;
        loginPanel.imageTitle = Child<Image>(loginPanel.gameObject, "Title");
        loginPanel.imageTitle.material = new Material();
        loginPanel.imageTitleGlow = Child<Image>(loginPanel.gameObject, "TitleGlow");
        loginPanel.imageOverlay = Child<Image>(loginPanel.gameObject, "Overlay");
        loginPanel.panelButtons = Child<RectTransform>(loginPanel.gameObject, "PanelButtons");
        buttonPlayAsGuest = Child<Button>(loginPanel.panelButtons.gameObject, "BtnPlayAsGuest");
        buttonPlayAsGuest.onClick.AddListener(loginManager.OnButtonPlayAsGuestClicked);
        Child<Button>(loginPanel.panelButtons.gameObject, "BtnLoginFacebook").onClick.AddListener(loginManager.OnButtonLoginClicked);
        Button buttonLanguage = Child<Button>(loginPanel.gameObject, "BtnLanguage");
        buttonLanguage.onClick.AddListener(loginManager.OnButtonLanguageClicked);
        loginPanel.btnLanguage = buttonLanguage.transform as RectTransform;

        loginManager.loginPanel = loginPanel;
        loginManager.btnLanguage = buttonLanguage;
        loginManager.txtLanguage = Child<Text>(buttonLanguage.gameObject, "Text");
        loginManager.myLoadingCanvas = Child<Image>(canvas, "LoadingCanvas").gameObject;
        loginManager.myLoadingCanvas.SetActive(false);
        loginController.loginManager = loginManager;
        loginController.loginPanel = loginPanel;

        managers.SetActive(true);
        canvas.SetActive(true);
    }

    // The game's data that the scene's GameInformation holds: the data assets shipped in Resources/Data.
    static void FillGameInformation(GameInformation info)
    {
        info.vipInfo = Resources.Load<VipInfo>("Data/VipInfo");
        info.luckyWheelInfo = Resources.Load<LuckyWheelInfo>("Data/LuckyWheelInfo");
        info.treasureHuntInfo = Resources.Load<TreasureHuntInfo>("Data/TreasureHuntInfo");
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
