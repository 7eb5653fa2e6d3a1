/*
 * Fills the wing tab of the cash shop from the shared shop response, exchanges diamonds for wings
 * through the web service, and links a Facebook account so the player can send friend requests.
 * CashShopManager assigns response and then calls RefreshData. Purchase buttons call
 * OnButtonBuyClickedAtIndex with a package index, which is matched against packageId. Linking runs
 * LinkAccountFB, CallFBInit, OnInitComplete, LoginFB and CallMergeAccountService in that order.
 * These share a 60-second Invoke timer and the isCanceledFBLogin flag, so a login result that
 * arrives after the timer has fired is ignored.
 */
using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class BuyWingController : MonoBehaviour
{
    public CashShopManager cashShop;
    public Text[] txtWings;
    public Text[] txtDiamondCosts;
    public Button btnAskForWing;
    /// <summary>
    /// Shop data assigned by CashShopManager before it calls RefreshData; stays null until the
    /// first successful load, and ClearData sets it back to null.
    /// </summary>
    public WSGetCashShopDataResponse response;
    /// <summary>
    /// Set by CancelFBLogin when the 60-second timer fires and reset by CallFBInit; the login
    /// callbacks check it to drop results that arrive too late.
    /// </summary>
    private bool isCanceledFBLogin;

    /// <summary>
    /// The array index doubles as the package id: txtWings[2] shows the wing count of the pack
    /// whose packageId is 2. Labels with no matching pack keep their previous text, and so do all
    /// labels when response is null.
    /// </summary>
    public void RefreshData()
    {
        if (response != null)
        {
            for (int i = 0; i < txtWings.Length; i++)
            {
                int packageId = i;
                WSWingPack wing = response.wingPacks.Find(x => x.packageId == packageId);
                if (wing != null)
                {
                    txtWings[i].text = Constant.convertMoneyToLocalLocale(wing.wing);
                }
            }

            // Same index-to-packageId matching as above, this time filling in the diamond cost of
            // each pack.
            for (int i = 0; i < txtDiamondCosts.Length; i++)
            {
                int packageId = i;
                WSWingPack wing = response.wingPacks.Find(x => x.packageId == packageId);
                if (wing != null)
                {
                    txtDiamondCosts[i].text = Constant.convertMoneyToLocalLocale(wing.diamond);
                }
            }
        }
    }

    /// <summary>
    /// When already logged in, sends a Facebook request and hides the loading overlay once any
    /// result comes back; otherwise asks the player to link a Facebook account first.
    /// </summary>
    public void OnInviteFriendClick()
    {
        if (FacebookAPI.IsLoggedIn)
        {
            LoadingCanvas.Instance.Show();
            FacebookAPI.AskForHelp(LocalizationManager.GetTermTranslation("UI/PleaseSendMeAWing"), "FACEBOOK_OBJECT_ID", null, (IAppRequestResult obj) =>
            {
                LoadingCanvas.Instance.Hide();
            });
        }
        else
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("UI/LinkAccountFB")
                , Constant.kYes, Constant.kNo,
                delegate
                {
                    LinkAccountFB();
                });
        }
    }

    /// <summary>
    /// Expects response to be set and to hold a pack whose packageId equals index. The local
    /// diamond count only decides which dialog opens; the server reply sets the final balance.
    /// Example: with 50 diamonds and a pack costing 30, the confirm dialog opens; with 20 diamonds,
    /// the player is offered the Diamond tab instead.
    /// </summary>
    public void OnButtonBuyClickedAtIndex(int index)
    {
        int wingBonus = 0;
        int diamondNeeded = 0;
        WSWingPack pack = this.response.wingPacks.Find(x => x.packageId == index);
        wingBonus = pack.wing;
        diamondNeeded = pack.diamond;

        if (DataManager.Instance.playerData.diamond >= diamondNeeded)
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning,
                string.Format(LocalizationManager.GetTermTranslation("Error/ExchangeDiamondToWing"),diamondNeeded,wingBonus)
                , Constant.kOk, Constant.kCancel,
                delegate
                {
                    LoadingCanvas.Instance.Show();
                    // The callback's response parameter shadows the response field, so
                    // response.diamond below is the server's value after the exchange.
                    WebserviceHelper.Instance.ExchangeDiamondToWing(index, delegate (bool success, WSError error, WSExchangeDiamondToWingResponse response)
                    {
                        LoadingCanvas.Instance.Hide();
                        if (success)
                        {
                            //Facebook custom event spent diamond
                            if (FB.IsInitialized)
                            {
                                Dictionary<string, object> fbParameters = new Dictionary<string, object>();
                                fbParameters[AppEventParameterName.Description] = "Buy Wing";
                                fbParameters["Amount"] = diamondNeeded;
                                FB.LogAppEvent(AppEventName.SpentCredits,
                                               (float)diamondNeeded,
                                               fbParameters);
                            }
                            
                            //AppsFlyer custom event spent diamond
                            if(XCTManager.Instance != null)
                            {
                                Dictionary<string, string> appsFlyerParameters = new Dictionary<string, string>();
                                appsFlyerParameters[AFInAppEvents.CONTENT_TYPE] = "Buy Wing";
                                appsFlyerParameters[AFInAppEvents.PRICE] = diamondNeeded.ToString();
                                XCTManager.Instance.TrackRichEvent(AFInAppEvents.SPENT_CREDITS, appsFlyerParameters);
                            }

                            AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopWing);

                            // Local diamonds and stamina are overwritten with the server's values
                            // rather than reduced locally, so the client matches the server after
                            // the exchange.
                            DataManager.Instance.playerData.diamond = response.diamond;
                            DataManager.Instance.playerData.staminaInfo = response.staminaInfo;

                            // The main menu may not exist in the current scene, so the cash and
                            // energy displays are refreshed only when it does.
                            if (MainMenuScreenController.instance != null)
                            {
                                MainMenuScreenController.instance.UpdateCashValue();
                                MainMenuScreenController.instance.StartCountDownEnergy();
                            }
                        }
                        else
                        {
                            // A failure that comes with no error object shows nothing to the
                            // player.
                            if (error != null)
                            {
                                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message
                                    , Constant.kOk, null);
                            }
                        }
                    });
                });
        }
        else
        {
            // Choosing yes switches the owning cash shop to its Diamond tab.
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/NotEnoughDiamond")
                , Constant.kYes, Constant.kNo,
                delegate
                {
                    cashShop.SwitchToTab((int)CashShopManager.TabId.Diamond);
                });
        }
    }

    public void LinkAccountFB()
    {
        CallFBInit();
    }

    /// <summary>
    /// Runs from the Invoke timer started in CallFBInit when a login has not finished after 60
    /// seconds. It hides the overlay, logs out any partial session and raises the flag, so pending
    /// callbacks return early.
    /// </summary>
    private void CancelFBLogin()
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Cancel Login");
        }
        LoadingCanvas.Instance.Hide();
        if (FacebookAPI.IsLoggedIn)
        {
            FacebookAPI.LogOut();
        }
        isCanceledFBLogin = true;
    }

    /// <summary>
    /// Order matters: the flag is cleared and the timer started before any Facebook call, so every
    /// path through OnInitComplete and LoginFB can cancel or observe them. Invoke finds
    /// CancelFBLogin by its string name, so renaming that method silently stops the timeout.
    /// </summary>
    void CallFBInit()
    {
        isCanceledFBLogin = false;
        Invoke("CancelFBLogin", 60f); //Set 1 minute for waiting login
        LoadingCanvas.Instance.Show();

        if(FacebookAPI.IsInitialized)
        {
            OnInitComplete();
        }
        else
        {
            FacebookAPI.Init(OnInitComplete, OnHideUnity);
        }
    }

    /// <summary>
    /// Called directly when the SDK is already initialized, otherwise by FacebookAPI.Init. A
    /// logged-in player goes straight to the merge. The timer is cancelled only if it has not fired
    /// yet, but the merge has already been started either way.
    /// </summary>
    void OnInitComplete()
    {
        LoadingCanvas.Instance.Hide();
        
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("FB.Init completed: Is user logged in? " + FacebookAPI.IsLoggedIn);
        }
        if (FacebookAPI.IsLoggedIn)
        {
            CallMergeAccountService();
            if (isCanceledFBLogin)
            {
                return;
            }
            CancelInvoke("CancelFBLogin"); // Cancel wating time
        }
        else
        {
            LoginFB();
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Is game showing? " + isGameShown);
        }
    }

    /// <summary>
    /// The result callback first discards any result that arrives after the timeout, then stops the
    /// timer. An error, or a login that leaves no session, only hides the overlay; a successful
    /// login goes on to the merge.
    /// </summary>
    void LoginFB()
    {
        LoadingCanvas.Instance.Show();
        FacebookAPI.LogIn(delegate (FBAPILoginResult _result)
        {
            if (isCanceledFBLogin == true)
            {
                LoadingCanvas.Instance.Hide();
                return; // User has prssed back.
            }
            CancelInvoke("CancelFBLogin"); // Cancel wating time

            if (_result.Error != null)
            {
                LoadingCanvas.Instance.Hide();
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Error Response:\n" + _result.Error);
                }
            }
            else if (!FacebookAPI.IsLoggedIn)
            {
                LoadingCanvas.Instance.Hide();
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Login cancelled by Player");
                }
            }
            else
            {
                CallMergeAccountService();
            }
        });
    }

    /// <summary>
    /// Sends the Facebook access token to the server to merge it into the current account. On
    /// success it stores LoginType 1 in PlayerPrefs, sets the guest token string, returns to the
    /// login scene and clears the web service token. On a failure with an error it logs out of
    /// Facebook, so a retry runs the full login again.
    /// </summary>
    void CallMergeAccountService()
    {
        LoadingCanvas.Instance.Show();

        WebserviceHelper.Instance.MergeFBAccount(FacebookAPI.AccessTokenString,
            delegate (bool success, WSError error, WSBaseDataResponse resp)
            {
                LoadingCanvas.Instance.Hide();
                if (success)
                {
                    PlayerPrefs.SetInt("LoginType", 1);
                    GuestManager.accessToken = "guest";

                    ApplicationManager.instance.BackToSceneLogin();
                    WebserviceHelper.Instance.accessToken = null;
                }
                else
                {
                    if (error != null)
                    {
                        if (FacebookAPI.IsLoggedIn)
                        {
                            FacebookAPI.LogOut();
                        }

                        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message
                            , Constant.kOk, null);
                    }
                }
            });
    }
}
