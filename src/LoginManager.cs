/*
 * Runs the login screen. StartInit waits for scene loading to finish, then asks the server for
 * version information. The server can force an update, ask for a retry, or supply the API, chat
 * socket and server addresses. A player with a saved login is logged in again automatically,
 * either through Facebook or as a guest; anyone else sees the login buttons through loginPanel.
 * Every login path ends in CallLoginService or CallXCTLoginService. These call LoadDataFromServer,
 * which fills the GameInformation and DataManager singletons, and then load the Intro scene, the
 * tutorial gameplay scene or the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using I2.Loc;
using MonsterTrainer;
using LitJson;

/// <summary>
/// loginPanel, myLoadingCanvas and the language fields are set in the inspector. myLoadingCanvas is
/// shown during each network step and hidden once its callback decides the outcome.
/// </summary>
public class LoginManager : MonoBehaviour
{
    public LoginPanel loginPanel;

    public GameObject myLoadingCanvas;

    public UILanguageController languageControllerPrefab;
    public Button btnLanguage;
    public Text txtLanguage;

    /// <summary>
    /// Created on first access from the prefab and deactivated right away, so it stays hidden until
    /// Show is called; later accesses reuse the same instance.
    /// </summary>
    private UILanguageController _languageController;
    public UILanguageController languageController
    {
        get
        {
            if (_languageController == null)
            {
                _languageController = UILanguageController.Instantiate(languageControllerPrefab);
                _languageController.gameObject.SetActive(false);
            }
            return _languageController;
        }
    }

    /// <summary>
    /// Set by CancelFBLogin when the 60-second timeout fires. Facebook callbacks check it so that a
    /// result arriving after the timeout only restores the buttons.
    /// </summary>
    private bool isCanceledFBLogin;
    /// <summary>
    /// version and os are the values sent to the server by CheckVersion.
    /// </summary>
    private string version;
    private string os;
    /// <summary>
    /// PlayerPrefs key whose value 1 marks a past successful login. CheckVersion reads it to log in
    /// automatically, and StartInit reads it to skip the login music.
    /// </summary>
    private const string kLogedInKey = "LogedIn";

    private static Action onApplicationQuit;
    private static Action onApplicationFocus;
    private static Action<WSEggInfo> onEggHatched;
    private static Action<EquipmentItemData> onCraftSuccess;
    private static Action onSoulStoneShopNeedRefresh;
    private static Action onTreasureHuntItemNeedRefresh;

    /// <summary>
    /// Hides the XCT launcher while this screen is up; CallXCTLoginService shows it again after a
    /// successful XCT login.
    /// </summary>
    void Awake()
    {
        if (XCTManager.Instance != null)
        {
            XCTManager.Instance.HideXlauncher();
        }

        version = string.Empty;
        os = "android";
        version = Application.version;
    }

    void Start()
    {
        RefreshUI();
    }

    /// <summary>
    /// Public entry point for the login flow. Background music plays only for players without a
    /// saved login, since the others are logged in automatically.
    /// </summary>
    public void StartInit()
    {
        if (!PlayerPrefs.HasKey(kLogedInKey) || PlayerPrefs.GetInt(kLogedInKey) != 1)
        {
            AudioManager.PlayMusic(DataAudioList.Instance.listAudioInUi.backgroundMusic[0], 1.0f);
        }
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        StartCoroutine(DoActionLateStart());

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("Login");
        }

        // The back key now opens the quit confirmation. OnDestroy removes the current callback,
        // which assumes this one is still the most recent.
        PressBackKeyController.instance.RegisterNewCallback(ShowQuit);
    }

    void OnDestroy()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
    }

    void ShowQuit()
    {
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("UI/QuitGameWarning"), Constant.kOk, Constant.kCancel, () =>
        {
            Application.Quit();
        }, () =>
        {

        }, true);
    }

    /// <summary>
    /// Polls once per frame until SceneLoader finishes, keeps the overlay up one more second, then
    /// hides it and starts CheckVersion.
    /// </summary>
    IEnumerator DoActionLateStart()
    {
        while (SceneLoader.isLoading)
        {
            yield return null;
        }
        yield return Yielders.Get(1.0f);
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        CheckVersion();
    }

    #region SelfUI
    /// <summary>
    /// Shows the display name of the current language. Any code other than vi, ko, ja or zh-CN
    /// falls back to English.
    /// </summary>
    void RefreshUI()
    {
        if (LocalizationManager.CurrentLanguageCode == "vi")
        {
            txtLanguage.text = LocalizationManager.GetTermTranslation("Setting/Vietnamese");
        }
        else if (LocalizationManager.CurrentLanguageCode == "ko")
        {
           txtLanguage.text = LocalizationManager.GetTermTranslation("Setting/Korean");
        }
        else if (LocalizationManager.CurrentLanguageCode == "ja")
        {
            txtLanguage.text = LocalizationManager.GetTermTranslation("Setting/Japanese");
        }
        else if (LocalizationManager.CurrentLanguageCode == "zh-CN")
        {
            txtLanguage.text = LocalizationManager.GetTermTranslation("Setting/Chinese");
        }
        else
        {
            txtLanguage.text = LocalizationManager.GetTermTranslation("Setting/English");
        }
    }

    /// <summary>
    /// The first callback runs when the picker is closed, and the second receives the chosen
    /// language code. Both hide the controller and then deactivate it, so the lazy property keeps
    /// reusing one instance.
    /// </summary>
    public void OnButtonLanguageClicked()
    {
        languageController.Show(() =>
        {
            languageController.Hide(() =>
            {
                languageController.gameObject.SetActive(false);
            });
        }, (newLanguageCode)=>
        {
            // Setting the code switches the active language; RefreshUI then updates the button
            // label in that language.
            LocalizationManager.CurrentLanguageCode = newLanguageCode;

            languageController.Hide(() =>
            {
                languageController.gameObject.SetActive(false);
            });
            RefreshUI();
        });
    }

    public void OnButtonTitleClicked()
    {
    }
    #endregion

    public void OnButtonLoginClicked()
    {
        CallFBInit();
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Home", "ClickButtonLoginWithFB", null, 1);
        }
    }

    /// <summary>
    /// Uses the stored guest token. While that token is still "guest", CallLoginService keeps the
    /// guest token the server sends back.
    /// </summary>
    public void OnButtonPlayAsGuestClicked()
    {
        CallLoginService(true);

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Home", "ClickButtonLoginAsGuest", null, 1);
        }
    }

    public void OnButtonTestXCTClicked()
    {
        SceneLoader.LoadLevel("TestXCTManager", true);
    }

    public void OnButtonLoginXCTClick()
    {
        XCTManager.Instance.CheckAndLogin();
    }

    /// <summary>
    /// Shows the loading canvas and sends the app version and os to the server. The response either
    /// forces an update, reports no API address, or supplies server addresses that must be stored
    /// before any login request.
    /// </summary>
    private void CheckVersion()
    {
        myLoadingCanvas.SetActive(true);
        WebserviceHelper.Instance.CheckVersion(version, os, (bool success, WSError error, WSCheckVersionResponse response) =>
        {
            if (success)
            {
                // A forced update blocks the game: Update opens the store link and quits, and Quit
                // just quits.
                if (response.forceUpdate)
                {
                    myLoadingCanvas.SetActive(false);
                    PopupManager.Instance.CreatePopupDialog(Constant.kError, LocalizationManager.GetTermTranslation("Error/HasNewVersion"), Constant.kUpdate, Constant.kQuit, () =>
                    {
                        Application.OpenURL(response.link);
                        Application.Quit();
                    }, () =>
                    {
                        Application.Quit();
                    }, false);
                }
                else if (string.IsNullOrEmpty(response.api))
                {
                    // The loading canvas stays visible while this message is up; OK runs the whole
                    // version check again.
                    PopupManager.Instance.CreatePopupMessage(Constant.kError, LocalizationManager.GetTermTranslation("Error/CantFindServer"), Constant.kOk, () =>
                    {
                        CheckVersion();
                    });
                }
                else
                {
                    // CallLoginService builds its error report URL from serviceBaseURL, so these
                    // values must be stored before any login starts.
                    WebserviceHelper.Instance.serviceBaseURL = response.api;
                    WebserviceHelper.Instance.chatSocketUrl = response.chatSocket;
                    WebserviceHelper.Instance.server = response.server;
                    // Automatic login: LoginType 1 goes through Facebook, and any other value,
                    // including the default 0, logs in as a guest. For example, a player whose
                    // last login was as a guest has LoginType 0 and goes straight to
                    // CallLoginService(true).
                    if (PlayerPrefs.HasKey(kLogedInKey) && PlayerPrefs.GetInt(kLogedInKey) == 1)
                    {
                        if (PlayerPrefs.GetInt("LoginType", 0) == 1)
                        {
                            CallFBInit();
                        }
                        else
                        {
                            CallLoginService(true);
                        }
                    }
                    else
                    {
                        myLoadingCanvas.SetActive(false);
                        loginPanel.StartShowButtons();
                    }
                }
            }
            else if (error != null)
            {
                myLoadingCanvas.SetActive(false);
                PopupManager.Instance.CreatePopupDialog(Constant.kError, error.message, Constant.kTryAgain, Constant.kQuit, () =>
                {
                    CheckVersion();
                }, () =>
                {
                    Application.Quit();
                }, true);
            }
        });
    }

    #region FB
    /// <summary>
    /// Invoked by name 60 seconds after CallFBInit unless cancelled first. It drops any partial
    /// Facebook session, marks the attempt as cancelled and brings the login buttons back.
    /// </summary>
    void CancelFBLogin()
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Cancel Login");
        myLoadingCanvas.SetActive(false);
        if (FacebookAPI.IsLoggedIn)
        {
            FacebookAPI.LogOut();
        }
        isCanceledFBLogin = true;
        loginPanel.StartShowButtons();
    }

    /// <summary>
    /// The flag is cleared before the timeout is armed. Invoke uses the method name as a string, so
    /// renaming CancelFBLogin would silently stop the timeout. An SDK that is already initialized
    /// skips Init.
    /// </summary>
    void CallFBInit()
    {
        isCanceledFBLogin = false;
        Invoke("CancelFBLogin", 60.0f);
        myLoadingCanvas.SetActive(true);
        if (FacebookAPI.IsInitialized)
        {
            OnInitComplete();
        }
        else
        {
            FacebookAPI.Init(OnInitComplete, ApplicationManager.instance.OnHideUnity);
        }
    }

    /// <summary>
    /// A session left from earlier goes straight to the game server with the Facebook token;
    /// otherwise LoginCallback opens the Facebook login.
    /// </summary>
    void OnInitComplete()
    {
        FB.ActivateApp();
        myLoadingCanvas.SetActive(false);
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("FB.Init completed: Is user logged in? " + FacebookAPI.IsLoggedIn);
        if (FacebookAPI.IsLoggedIn)
        {
            // The log shows only whether a token exists and never its value.
            Debug.Log("Access Token:" + (string.IsNullOrEmpty(FacebookAPI.AccessTokenString) ? "none" : "***"));
            CallLoginService();
            // The timeout is cancelled only if it has not already fired.
            if (isCanceledFBLogin)
                return;
            CancelInvoke("CancelFBLogin");
        }
        else
        {
            LoginCallback();
        }
    }

    /// <summary>
    /// The cancelled check comes first, so a result that arrives after the timeout only restores
    /// the buttons. An error, or a dialog dismissed without logging in, clears the saved login so
    /// the next launch does not try Facebook again on its own.
    /// </summary>
    void LoginCallback()
    {
        myLoadingCanvas.SetActive(true);
        FacebookAPI.LogIn((FBAPILoginResult _result) =>
        {
            if (isCanceledFBLogin)
            {
                myLoadingCanvas.SetActive(false);
                loginPanel.StartShowButtons();
                return;
            }
            CancelInvoke("CancelFBLogin");
            if (_result.Error != null)
            {
                myLoadingCanvas.SetActive(false);
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                    Debug.Log("Error Response:\n" + _result.Error);
                PlayerPrefs.DeleteKey(kLogedInKey);
                loginPanel.StartShowButtons();
            }
            else if (!FacebookAPI.IsLoggedIn)
            {
                myLoadingCanvas.SetActive(false);
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                    Debug.Log("Login cancelled by Player");
                PlayerPrefs.DeleteKey(kLogedInKey);
                loginPanel.StartShowButtons();
            }
            else
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                    Debug.Log(_result.RawResult);
                CallLoginService();
            }
        });
    }
    #endregion

    /// <summary>
    /// isGuest selects the login kind and token; the device identifier is sent along with them. The
    /// callback hides the loading canvas first on both success and failure.
    /// </summary>
    void CallLoginService(bool isGuest = false)
    {
        myLoadingCanvas.SetActive(true);
        string kind;
        string loginToken;
        if (isGuest)
        {
            kind = "guest";
            loginToken = GuestManager.accessToken;
        }
        else
        {
            kind = "fb";
            loginToken = FacebookAPI.AccessTokenString;
        }
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        WebserviceHelper.Instance.Login(kind, loginToken, deviceId, (bool success, WSError error, WSLoginResponse response) =>
        {
            myLoadingCanvas.SetActive(false);
            if (success)
            {
                // If loading the response data throws, the buttons come back and the error is
                // reported with the login token masked. The early return skips saving the login
                // flags, so a failed load does not count as a login.
                try
                {
                    LoadDataFromServer(response);
                }
                catch (Exception e)
                {
                    loginPanel.StartShowButtons();
                    string url = WebserviceHelper.Instance.serviceBaseURL + "/user/login?" + "kind=" + kind + "&loginToken=***" + "&deviceId=" + deviceId + "&xctFbAccessToken=";
                    WebserviceHelper.Instance.LogError(null, url, null, e.ToString());
                    return;
                }

                // These flags are written only after the data loads successfully. LoginType 0
                // means guest and 1 means Facebook; CheckVersion reads both on the next launch.
                PlayerPrefs.SetInt(kLogedInKey, 1);
                if (isGuest)
                {
                    PlayerPrefs.SetInt("LoginType", 0);
                    // "guest" is the placeholder for a player without a server-issued token. The
                    // token returned here replaces it for later logins.
                    if (loginToken == "guest")
                    {
                        GuestManager.accessToken = response.guestToken;
                    }
                    ApplicationManager.instance.InitFBIfNeeded();
                }
                else
                {
                    PlayerPrefs.SetInt("LoginType", 1);
                    FacebookAPI.ResetAllRequest();
                }
                // Routing after login: a player without an account goes to Intro. A player at the
                // GamePlay tutorial stage first requests a game from the server. Everyone else
                // goes to MainMenu.
                if (!DataManager.Instance.playerData.hasCreatedAccount)
                {
					SceneLoader.LoadLevel("Intro", true);
                }
                else if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.GamePlay)
                {
                    LoadingCanvas.Instance.Show();
                    WebserviceHelper.Instance.StartGame((bool success1, WSError error1, WSStartGameResponse response1) => 
                    {
                        LoadingCanvas.Instance.Hide();
                        if (success1)
                        {
                            // The game id, stamina and gold from StartGame must be in DataManager
                            // before the tutorial scene loads.
                            DataManager.Instance.gameId = response1.gameId;
                            DataManager.Instance.playerData.staminaInfo = response1.staminaInfo;
                            DataManager.Instance.playerData.gold = response1.gold;
                            GameSetting.gamePlayMode = GameSetting.GamePlayMode.Tutorial;
                            SceneLoader.LoadLevel("GamePlay_Tutorial", true);
                        }
                        else if (error1 != null)
                        {
                            PopupManager.Instance.CreatePopupMessage(Constant.kError, error1.message, Constant.kClose, null);
                            loginPanel.StartShowButtons();
                        }
                    });
                }
                else
                {
                    SceneLoader.LoadLevel("MainMenu", true);
                }
            }
            else if (error != null)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kClose, null);
                ApplicationManager.ClearLoginInfo();
                GuestManager.accessToken = "guest";
                loginPanel.StartShowButtons();
                if (error.code == 1101 && FB.IsInitialized)
                {
                    FB.LogOut();
                }
            }
        });
    }

    /// <summary>
    /// Public and throws on malformed data; both login paths call it inside try. Each gameInfo
    /// section is optional, and a null section leaves the earlier GameInformation values as they
    /// are.
    /// </summary>
    public void LoadDataFromServer(WSLoginResponse response)
    {
        if (response.gameInfo != null)
        {
            if (response.gameInfo.vipInfos != null)
            {
                GameInformation.instance.vipInfo.levels = new List<VipLevelInfo>();
                for (int i = 0; i < response.gameInfo.vipInfos.Count; i++)
                {
                    VipLevelInfo vipLevelInfo = new VipLevelInfo();
                    vipLevelInfo.InitFromWSData(response.gameInfo.vipInfos[i]);
                    GameInformation.instance.vipInfo.levels.Add(vipLevelInfo);
                }
            }

            if (response.gameInfo.soulStoneShopInfos != null)
            {
                GameInformation.instance.soulstoneShopInfo = response.gameInfo.soulStoneShopInfos;
            }

            if (response.gameInfo.mountInfos != null)
            {
                WSMountInfos mountInfos = response.gameInfo.mountInfos;
                // The level-up, evolve and skill cost tables are stored in static MountData arrays
                // shared by all MountData instances.
                MountData._expNeedToUpLevel = mountInfos.levelUpExps.ToArray();
                MountData._goldNeedToUpLevel = mountInfos.levelUpGolds.ToArray();
                MountData._numSoulStonesNeedToEvolve = mountInfos.evolveInfos.soulStones.ToArray();
                MountData._goldNeedToEvolve = mountInfos.evolveInfos.golds.ToArray();
                MountData._growthValue = mountInfos.evolveInfos.growthValues.ToArray();
                MountData._soulStoneNeedToUpgradeActiveSkill = mountInfos.upgradeSkillInfos.soulStones.ToArray();
                MountData._goldNeedToUpgradeActiveSkill = mountInfos.upgradeSkillInfos.golds.ToArray();
                MountData._soulStoneNeedToUpgradePassiveSkill = mountInfos.upgradeSkillInfos.soulStones.ToArray();
                MountData._goldNeedToUpgradePassiveSkill = mountInfos.upgradeSkillInfos.golds.ToArray();
            }

            if (response.gameInfo.eggInfos != null)
            {
                // Only the hatch time of eggs already known to GameInformation is updated, and
                // unknown ids are skipped. An item that is not an EggInfo makes the cast throw,
                // which the caller's catch handles.
                response.gameInfo.eggInfos.ForEach((eggInfo) =>
                {
                    var eggInstance = (EggInfo)GameInformation.instance.GetItemInfo(eggInfo.eggId);
                    if (eggInstance != null)
                    {
                        eggInstance.hatchTime = eggInfo.hatchTime;
                    }
                });
            }

            if (response.gameInfo.salePriceInfo != null)
            {
                GameInformation.instance.salePriceInfo = response.gameInfo.salePriceInfo;
            }

            if (response.gameInfo.luckyWheelInfo != null)
            {
				GameInformation.instance.luckyWheelInfo.delayBetweenAds = response.gameInfo.luckyWheelInfo.delayBetweenAds;
				GameInformation.instance.luckyWheelInfo.numberOfFreeRollPerDay = response.gameInfo.luckyWheelInfo.numberOfFreeRollPerDay;
				GameInformation.instance.luckyWheelInfo.maxAdsPerDay = response.gameInfo.luckyWheelInfo.maxAdsPerDay;
                // Loops over the local reward slots, not the server list. With 8 local slots and 6
                // server rewards, slots 0–5 are updated and slots 6–7 keep their old values;
                // server rewards beyond the local count are ignored.
                for (int i = 0; i < GameInformation.instance.luckyWheelInfo.rewards.Count; i++)
                {
                    if (i < response.gameInfo.luckyWheelInfo.rewards.Count)
                    {
                        GameInformation.instance.luckyWheelInfo.rewards[i].infoId = response.gameInfo.luckyWheelInfo.rewards[i].infoId;
                        GameInformation.instance.luckyWheelInfo.rewards[i].quantity = response.gameInfo.luckyWheelInfo.rewards[i].quantity;
                    }
                }
            }
        }

        WebserviceHelper.Instance.accessToken = response.accessToken;
        DataManager.Instance.timezoneOffset = response.timezoneOffset;
        // Moves server time into the game's timezone as seen from the device. The shift is the
        // server offset minus the device's UTC offset; for example, offset 7 on a UTC+2 device
        // adds 5 hours. Only the date part is kept.
        DateTime serverTime = DateTime.Parse(response.serverTime);
        double currentTimeZone = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
        DateTime date = serverTime.AddHours(DataManager.Instance.timezoneOffset - currentTimeZone);
        DateTime loginDate = date.Date;
        // On the first login of a new day, the offline lucky wheel counters are reset. The server
        // counts copied later in this method still override that reset.
        if(DataManager.Instance.lastLogedInDate != loginDate)
        {
            DataManager.Instance.lastLogedInDate = loginDate;
            DataManager.Instance.luckyWheelData.ResetOfflineData();
        }
        DataManager.Instance.stepByStepTutorialStage = response.stepByStepTutorialStage;
        DataManager.Instance.mountData = new MountData(response.mountData);
        // The pet list arrives as a JSON string and is parsed with LitJson before PetData is built
        // from response.petData.
        if (!string.IsNullOrEmpty(response.petData.listPetDetailStr))
        {
            response.petData.listPetDetail = JsonMapper.ToObject<List<WSPetDetail>>(response.petData.listPetDetailStr);
        }
        DataManager.Instance.petData = new PetData(response.petData);
        DataManager.Instance.playerData = response.playerData;
        DataManager.Instance.playerData.staminaInfo = response.playerData.staminaInfo;
        // Stamina is recalculated after the player data is replaced, so it uses the stamina info
        // just received.
        DataManager.Instance.playerData.reCaculateStamina();
        DataManager.Instance.missionData = response.missionData;
        DataManager.Instance.missionData.Init();
        DataManager.Instance.shopData = response.shopData;
        DataManager.Instance.inventoryData = response.inventoryData;
        // Clears the new flag on every equipment item received at login.
        DataManager.Instance.inventoryData.equipments.ForEach((x) => { x.isNew = false; });
        DataManager.Instance.consumableItemData = response.consumableItemData;
		DataManager.Instance.treasureHuntData = response.treasureHuntData;
        if (response.luckyWheelData!= null)
        {
            DataManager.Instance.luckyWheelData.numberOfFreeRoll = response.luckyWheelData.numberOfFreeRoll;
            DataManager.Instance.luckyWheelData.numberOfAdsWatched = response.luckyWheelData.numberOfAdsWatched;
        }
        DataManager.Instance.InitEventData(response.listEventData);

        // In test mode, a debug view of DataManager is created and filled with the data just
        // loaded.
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            DataManagerUI.Create();
            DataManagerUI.instance.RefreshData();
        }
    }

    #region XCT

    /// <summary>
    /// Same flow as CallLoginService with kind "xct", plus a Facebook access token passed as an
    /// extra Login argument. After a successful load it shows the XCT launcher again and sets up
    /// Facebook when a token was given. It writes no PlayerPrefs login flags.
    /// </summary>
    void CallXCTLoginService(int userId, string accessToken, string facebookAccessToken)
    {
        myLoadingCanvas.SetActive(true);
        string kind = "xct";
        string loginToken = accessToken;
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        WebserviceHelper.Instance.Login(kind, loginToken, deviceId, (bool success, WSError error, WSLoginResponse response) =>
        {
            myLoadingCanvas.SetActive(false);
            if (success)
            {
                try
                {
                    LoadDataFromServer(response);
                }
                catch (Exception e)
                {
                    loginPanel.StartShowButtons();
                    // The Facebook token is masked and shows only whether it was present.
                    string url = WebserviceHelper.Instance.serviceBaseURL + "/user/login?" + "kind=" + kind + "&loginToken=***" + "&deviceId=" + deviceId + "&xctFbAccessToken=" + (string.IsNullOrEmpty(facebookAccessToken) ? string.Empty : "***");
                    WebserviceHelper.Instance.LogError(null, url, null, e.ToString());
                    return;
                }
                if (XCTManager.Instance != null)
                {
                    XCTManager.Instance.ShowXlauncher();
                }
                if (!string.IsNullOrEmpty(facebookAccessToken))
                {
                    InitFBXCT();
                }
                if (!DataManager.Instance.playerData.hasCreatedAccount)
                {
                    SceneLoader.LoadLevel("Intro", true);

                }
                else if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.GamePlay)
                {
                    LoadingCanvas.Instance.Show();
                    WebserviceHelper.Instance.StartGame((bool success1, WSError error1, WSStartGameResponse response1) =>
                    {
                        LoadingCanvas.Instance.Hide();
                        if (success1)
                        {
                            DataManager.Instance.gameId = response1.gameId;
                            DataManager.Instance.playerData.staminaInfo = response1.staminaInfo;
                            DataManager.Instance.playerData.gold = response1.gold;
                            GameSetting.gamePlayMode = GameSetting.GamePlayMode.Tutorial;
                            SceneLoader.LoadLevel("GamePlay_Tutorial", true);
                        }
                        else if (error1 != null)
                        {
                            PopupManager.Instance.CreatePopupMessage(Constant.kError, error1.message, Constant.kClose, null);
                            loginPanel.StartShowButtons();
                        }
                    });
                }
                else
                {
                    SceneLoader.LoadLevel("MainMenu", true);
                }
            }
            else if (error != null)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kClose, null);
                ApplicationManager.ClearLoginInfo();
                GuestManager.accessToken = "guest";
            }
        }, facebookAccessToken);
    }

    /// <summary>
    /// Calls FB.Init directly, without FacebookAPI's initialized check.
    /// </summary>
    public void InitFBXCT()
    {
        FB.Init(OnInitCompleteXCT, ApplicationManager.instance.OnHideUnity);
    }

    /// <summary>
    /// Builds a Facebook access token from XCTManager's token, user id and comma-separated
    /// permissions, with an expiry 60 days from now. It installs this as the current token and then
    /// resets FacebookAPI's requests.
    /// </summary>
    private void OnInitCompleteXCT()
    {
        FB.ActivateApp();

        string statusTest = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
        Debug.Log(statusTest);
        if (AccessToken.CurrentAccessToken != null)
        {
            Debug.Log(AccessToken.CurrentAccessToken.ToString());
        }

        AccessToken newAccessToken = new AccessToken(XCTManager.Instance.facebookAccessToken, XCTManager.Instance.userId, DateTime.Now.AddDays(60), XCTManager.Instance.permission.Split(','));
        AccessToken.CurrentAccessToken = newAccessToken;
        FacebookAPI.ResetAllRequest();
    }
    #endregion
}
