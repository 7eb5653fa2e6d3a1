/*
 * Runs the cash shop panel: a singleton that persists across scenes, shows and hides with a tween,
 * switches between gold, diamond and wing tabs, and acts as the Unity IAP store listener for
 * in-app purchases. On first show it initializes purchasing; OnInitialized then fills in diamond
 * prices and calls LoadData. LoadData fetches shop data at most once every five minutes and hands
 * the same response to four panels through RefreshData. A store purchase starts in BuyProductID,
 * then ProcessPurchase parses the receipt and sends it to the web service, returning Pending until
 * the server answers. The store controller references are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;
using LitJson;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.UI;

public class CashShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These values match the int tab indexes passed to SwitchToTab: Gold is 0, Diamond 1 and Wing
    /// 2.
    /// </summary>
    public enum TabId
    {
        Gold,
        Diamond,
        Wing,
    }

    public SpecialPackController specialPackController;
    public CanvasGroup myCanvasGroup;
    public System.Action onBeginAnimClosed;
    public System.Action onBack;
    public BuyCoinController buyCoinPanel;
    public BuyDiamondController buyDiamondPanel;
    public BuyWingController buyWingPanel;
    public Toggle buyCoinToggle;
    public GameObject buyCoinToggleBG;
    public Toggle buyDiamondToggle;
    public GameObject buyDiamondToggleBG;
    public Toggle buyWingToggle;
    public GameObject buyWingToggleBG;

    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    /// <summary>
    /// Last shop data received from the web service, shared with all four panels;
    /// AdditionalRewardAvailable also reads it to look up special pack rewards.
    /// </summary>
    private WSGetCashShopDataResponse response;

    private static CashShopManager _instance;
    /// <summary>
    /// Returns the instance stored by Awake, or searches the loaded scenes when none is stored yet;
    /// returns null when no CashShopManager exists.
    /// </summary>
    public static CashShopManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CashShopManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Time of the last successful shop data load; the 1970 default lies far enough in the past
    /// that the next LoadData always fetches.
    /// </summary>
    public DateTime lastLoadTime = new DateTime(1970, 1, 1);

    /// <summary>
    /// Drops the cached data, pushes the null response to the panels and resets the load time so
    /// the next Show fetches again; does nothing when no instance has registered.
    /// </summary>
    public static void ClearData()
    {
        if (_instance == null)
            return;
        _instance.response = null;
        _instance.RefreshData();
        _instance.lastLoadTime = new DateTime(1970, 1, 1);
    }

    /// <summary>
    /// The first instance survives scene loads and starts hidden; any later copy destroys itself,
    /// so only one shop exists.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
            this.gameObject.SetActive(false);
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// isOpen is read before activation, so reopening a shop that is already visible neither
    /// replays the tween nor registers a second back-key callback, which OnButtonBackClicked
    /// removes only once. On the first show the store is not initialized yet, so data loads later
    /// from OnInitialized rather than here.
    /// </summary>
    public void Show(TabId tab, bool animated = true)
    {
        var isOpen = this.gameObject.activeSelf;
        myCanvasGroup.alpha = 1;
        this.gameObject.SetActive(true);
        if (animated && !isOpen)
        {
            PressBackKeyController.instance.RegisterNewCallback(OnButtonBackClicked);
            StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
        }
        SwitchToTab((int)tab);
        if (IsInitialized())
        {
            LoadData();
        }
        else
        {
            InitializePurchasing();
        }

        specialPackController.onClickluckyWheelPage = OnButtonLuckyWheelClicked;
    }

    /// <summary>
    /// Reuses cached data for five minutes. Example: loaded at 10:00 and shown again at 10:04 gives
    /// 4 minutes, so it only redraws; at 10:06 it calls the web service. A failed request leaves
    /// response and lastLoadTime unchanged, so the next show tries again.
    /// </summary>
    void LoadData()
    {
        if ((DateTime.Now - lastLoadTime).TotalMinutes < 5)
        {
            RefreshData();
            return;
        }
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.GetCashShopData(delegate (bool isSuccess, WSError error, WSGetCashShopDataResponse res)
        {
            LoadingCanvas.Instance.Hide();
            if (isSuccess)
            {
                lastLoadTime = DateTime.Now;
                response = res;
                RefreshData();
            }
        });
    }

    /// <summary>
    /// Each panel reads its own response field, so the response is assigned before any panel's
    /// RefreshData runs; the special pack panel is always made active before it refreshes.
    /// </summary>
    void RefreshData()
    {
        buyDiamondPanel.response = response;
        specialPackController.response = response;
        buyWingPanel.response = response;
        buyCoinPanel.response = response;
        buyDiamondPanel.RefreshData();
        specialPackController.gameObject.SetActive(true);
        specialPackController.RefreshData();
        buyWingPanel.RefreshData();
        buyCoinPanel.RefreshData();
    }

    /// <summary>
    /// Only turns a toggle on; the panels change through that toggle's value-changed handler, which
    /// calls RefreshTabItem. Any index other than 0 or 1, such as 2 or 7, selects Wing. Setting a
    /// toggle that is already on raises no change event, so the visible panel stays as it was.
    /// </summary>
    public void SwitchToTab(int tabIndex)
    {
        var tab = (TabId)tabIndex;
        switch (tab)
        {
            case TabId.Gold:
                buyCoinToggle.isOn = true;
                break;
            case TabId.Diamond:
                buyDiamondToggle.isOn = true;
                break;
            default:
                buyWingToggle.isOn = true;
                break;
        }
    }

    public void OnBuyCoinToggleValueChanged(bool status)
    {
        if (status == true)
        {
            RefreshTabItem();
        }
    }

    public void OnBuyDiamondToggleValueChanged(bool status)
    {
        if (status == true)
        {
            RefreshTabItem();
        }
    }

    public void OnBuyWingToggleValueChanged(bool status)
    {
        if (status == true)
        {
            RefreshTabItem();
        }
    }

    /// <summary>
    /// Sets a one-shot onBack that opens the lucky wheel after the close animation and then clears
    /// itself, so a later plain close does not open the wheel again.
    /// </summary>
    public void OnButtonLuckyWheelClicked()
    {
        onBack = delegate {
            MainMenuScreenController.instance.ShowLuckyWheel();
            onBack = null;
        };

        OnButtonBackClicked();
    }

    /// <summary>
    /// Checks the toggles in the order gold, then diamond, and otherwise falls back to wing.
    /// Exactly one panel and its background are made active. The analytics screen is logged only
    /// when the GoogleAnalyticsV4 instance exists.
    /// </summary>
    void RefreshTabItem()
    {
        if (buyCoinToggle.isOn == true)
        {
            buyCoinPanel.gameObject.SetActive(true);
            buyDiamondPanel.gameObject.SetActive(false);
            buyWingPanel.gameObject.SetActive(false);

            buyCoinToggleBG.SetActive(true);
            buyDiamondToggleBG.SetActive(false);
            buyWingToggleBG.SetActive(false);

            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogScreen("CashShopGold");
        }
        else if (buyDiamondToggle.isOn == true)
        {
            buyCoinPanel.gameObject.SetActive(false);
            buyDiamondPanel.gameObject.SetActive(true);
            buyWingPanel.gameObject.SetActive(false);

            buyCoinToggleBG.SetActive(false);
            buyDiamondToggleBG.SetActive(true);
            buyWingToggleBG.SetActive(false);

            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogScreen("CashShopDiamond");
        }
        else
        {
            buyCoinPanel.gameObject.SetActive(false);
            buyDiamondPanel.gameObject.SetActive(false);
            buyWingPanel.gameObject.SetActive(true);

            buyCoinToggleBG.SetActive(false);
            buyDiamondToggleBG.SetActive(false);
            buyWingToggleBG.SetActive(true);

            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogScreen("CashShopWing");
        }
    }

    /// <summary>
    /// onBeginAnimClosed fires before the tween starts, while onBack fires only after the hide
    /// tween finishes and the object is deactivated. RemoveCurrentCallback pairs with the
    /// registration made in Show.
    /// </summary>
    public void OnButtonBackClicked()
    {
        if (onBeginAnimClosed != null)
            onBeginAnimClosed();
        PressBackKeyController.instance.RemoveCurrentCallback();
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, delegate () {
            this.gameObject.SetActive(false);
            //Add button back
            if (onBack != null)
                onBack();
        }));
    }

    /// <summary>
    /// Registers eleven consumable product ids and starts Unity IAP. The loading overlay shown here
    /// is hidden by whichever of OnInitialized or OnInitializeFailed the store calls back.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("co.drasato.quadevia.pack1", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.pack2", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.pack3", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.pack4", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.pack5", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.pack6", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.starterpack1", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.starterpack2", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.starterpack3", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.weeklypack1", ProductType.Consumable);
        builder.AddProduct("co.drasato.quadevia.weeklypack2", ProductType.Consumable);
        LoadingCanvas.Instance.Show();
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are static, so once any instance has set them they stay set for later
    /// instances.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Starts a store purchase when the product is known and purchasable; the overlay then stays up
    /// until ProcessPurchase or OnPurchaseFailed hides it. An uninitialized store and an unknown or
    /// unavailable id both show the same missing-package message.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                LoadingCanvas.Instance.Show();
                m_StoreController.InitiatePurchase(product);
                if (FB.IsInitialized)
                {
                    Dictionary<string, object> fbParameters = new Dictionary<string, object>();
                    fbParameters["Package"] = product.definition.storeSpecificId;
                    fbParameters[AppEventParameterName.Currency] = product.metadata.isoCurrencyCode;
                    FB.LogAppEvent(AppEventName.InitiatedCheckout, null, fbParameters);
                }
            }
            else
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/CantFindPackage"), Constant.kOk, null);
            }
        }
        else
        {
            // Otherwise ...
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/CantFindPackage"), Constant.kOk, null);
        }
    }

    /// <summary>
    /// Sends packageId to the same web service call as ProcessPurchase, without going through the
    /// store; the receipt, signature and transaction id sent are the fixed literals below. Success
    /// handling mirrors ProcessPurchase, and in addition adds the VIP stamina bonus and restarts
    /// the energy countdown.
    /// </summary>
    public void BuyProductIdTest(string packageId)
    {
        string receipt = "receipt";
        string signature = "signature";
        string transactionId = "transactionId";

        LoadingCanvas.Instance.Show();
        Debug.Log("Receipt=" + receipt);
        WebserviceHelper.Instance.BuyDiamondFromGoogle(packageId, receipt, signature, transactionId, delegate (bool success, WSError error, WSDiamondResponse response)
        {
            LoadingCanvas.Instance.Hide();
            if (success)
            {
                int vipLevelBefore = DataManager.Instance.playerData.vipData.vipLevel;

                AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopDiamond);

                DataManager.Instance.playerData.diamond = response.diamond;
                DataManager.Instance.playerData.vipData = response.vipData;
                // A gold value of -1 leaves the local gold untouched; any other value replaces it.
                if (response.gold != -1)
                {
                    DataManager.Instance.playerData.gold = response.gold;
                }
                specialPackController.FinishBoughtSpecialPack(packageId);

                if (MainMenuScreenController.instance != null)
                {
                    MainMenuScreenController.instance.SetSpecialPackAvailable(specialPackController.IsSpecialPackAvailable());

                    if (response.vipData.vipLevel > vipLevelBefore)
                    {
                        MainMenuScreenController.instance.FakeNewMailIndicator();
                        MainMenuScreenController.instance.FakeNewLevelVip();
                    }

                    // Stamina grows by the difference in the VIP stamina-limit bonus. Example: a
                    // bonus of 10 before and 15 after adds 5; with no level change it adds 0. Both
                    // VIP levels must be valid indexes into levels.
                    VipLevelInfo vipInfoAfter = GameInformation.instance.vipInfo.levels[response.vipData.vipLevel];
                    VipLevelInfo vipInfoBefore = GameInformation.instance.vipInfo.levels[vipLevelBefore];
                    int plusMaxEnergyFromVip = vipInfoAfter.staminaLimitBonus - vipInfoBefore.staminaLimitBonus;
                    DataManager.Instance.playerData.staminaInfo.stamina += plusMaxEnergyFromVip;

                    MainMenuScreenController.instance.UpdateCashValue();
                    MainMenuScreenController.instance.StartCountDownEnergy();
                }

                if (AdditionalRewardAvailable(packageId))
                {
                    PopupManager.Instance.CreatePopupInfo(LocalizationManager.GetTermTranslation("UI/checkMailBox"));
                    if (MainMenuScreenController.instance != null)
                        MainMenuScreenController.instance.FakeNewMailIndicator();
                }
            }
            else
            {
                if (error != null)
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message
                        , Constant.kOk, null);
                }
            }
        });
    }

    /// <summary>
    /// Static so the store connection outlives any single shop instance; IsInitialized needs both
    /// of these to be set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private IAppleExtensions m_AppleExtensions;

    /// <summary>
    /// Hooks up deferred-purchase notifications and fills each diamond price label with the store's
    /// localized price for the product id matching that index. Labels whose id the store does not
    /// know stay unchanged. LoadData runs last, so shop data loads only once the store is ready.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;


        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        for (int i = 0; i < buyDiamondPanel.prices.Length; i++)
        {
            var productId = buyDiamondPanel.IndexToProductId(i);
            Product product = controller.products.WithID(productId);
            if (product != null)
            {
                buyDiamondPanel.prices[i].text = product.metadata.localizedPriceString;
            }
        }
        LoadingCanvas.Instance.Hide();
        LoadData();
    }

    /// <summary>
    /// Requires the store to be initialized, since it reads m_StoreController directly; returns
    /// null for an id the store does not list.
    /// </summary>
    public string localizedPriceStringForProduct(string productId)
    {
        Product product = m_StoreController.products.WithID(productId);
        if (product != null)
        {
            return product.metadata.localizedPriceString;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// A deferred purchase is waiting for outside approval, so the flow ends here for now: the
    /// overlay is hidden and saving is re-enabled, as on the other end-of-purchase paths.
    /// </summary>
    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/OnDefered"), Constant.kOk, null);
        LoadingCanvas.Instance.Hide();
        ApplicationManager.instance.enableSave = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/CantConnectToAppStore"), Constant.kOk, null);
        LoadingCanvas.Instance.Hide();
    }

    /// <summary>
    /// Reads TransactionID and Payload from the store receipt JSON, then parses Payload as JSON
    /// again for its json and signature fields, which are sent to the server. If any field is
    /// missing or malformed, the catch returns Complete, so the store treats the purchase as
    /// handled and no server call is made. Otherwise it returns Pending, and the purchase is
    /// confirmed inside the server callback.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string receipt = "receipt";
        string signature = "signature";
        string transactionId = "transactionId";
        try
        {
            Debug.Log("FULL RECEIPT: " + args.purchasedProduct.receipt);
            receipt = args.purchasedProduct.receipt;

            string fullReceipt = args.purchasedProduct.receipt;
            JsonData originalJson = JsonMapper.ToObject(fullReceipt);
            transactionId = originalJson["TransactionID"].ToString();

            string payload = originalJson["Payload"].ToString();
            JsonData payloadJson = JsonMapper.ToObject(payload);
            receipt = payloadJson["json"].ToString();
            signature = payloadJson["signature"].ToString();

            Debug.Log("parsed RECEIPT=" + receipt);
            Debug.Log("parsed signature=" + signature);
        }
        catch (Exception e)
        {
            Debug.LogError("Can't parse receipt data. Error:" + e.Message);
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/CantParseReceipt"), Constant.kOk, null);
            LoadingCanvas.Instance.Hide();
            ApplicationManager.instance.enableSave = true;
            return PurchaseProcessingResult.Complete;
        }

        Debug.Log("Receipt=" + receipt);
        WebserviceHelper.Instance.BuyDiamondFromGoogle(args.purchasedProduct.definition.id, receipt, signature
            , transactionId, delegate (bool success, WSError error, WSDiamondResponse response)
        {
            // Runs on success and failure alike: the overlay is hidden, saving is re-enabled and
            // the pending purchase is confirmed, so a server rejection also closes the store
            // transaction.
            LoadingCanvas.Instance.Hide();
            ApplicationManager.instance.enableSave = true;

            //handle purchased item
            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);

            if (success)
            {
                //Facebook custom event purchase diamond
                if (FB.IsInitialized)
                {
                    Dictionary<string, object> fbParameters = new Dictionary<string, object>();
                    fbParameters["Package"] = args.purchasedProduct.definition.storeSpecificId;
                    fbParameters[AppEventParameterName.Currency] = args.purchasedProduct.metadata.isoCurrencyCode;
                    fbParameters[AppEventParameterName.Success] = "1";
                    FB.LogAppEvent(AppEventName.Purchased, null, fbParameters);
                }

                // Captured before the response overwrites vipData, so the comparison below can
                // detect a VIP level-up.
                int vipLevelBefore = DataManager.Instance.playerData.vipData.vipLevel;

                AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.shopDiamond);

                DataManager.Instance.playerData.diamond = response.diamond;
                DataManager.Instance.playerData.vipData = response.vipData;
                if (response.gold != -1)
                {
                    DataManager.Instance.playerData.gold = response.gold;
                }
                specialPackController.FinishBoughtSpecialPack(args.purchasedProduct.definition.id);

                if (MainMenuScreenController.instance != null)
                {
                    MainMenuScreenController.instance.SetSpecialPackAvailable(specialPackController.IsSpecialPackAvailable());

                    if (response.vipData.vipLevel > vipLevelBefore)
                    {
                        MainMenuScreenController.instance.FakeNewMailIndicator();
                        MainMenuScreenController.instance.FakeNewLevelVip();
                    }

                    MainMenuScreenController.instance.UpdateCashValue();
                }

                if (AdditionalRewardAvailable(args.purchasedProduct.definition.id))
                {
                    PopupManager.Instance.CreatePopupInfo(LocalizationManager.GetTermTranslation("UI/checkMailBox"));
                }

            }
            else
            {
                // The failed purchase is sent to analytics, and the server's message shown, only
                // when an error object is present.
                if (error != null)
                {
                    //Facebook custom event purchase diamond failed
                    if (FB.IsInitialized)
                    {
                        Dictionary<string, object> fbParameters = new Dictionary<string, object>();
                        fbParameters["Package"] = args.purchasedProduct.definition.storeSpecificId;
                        fbParameters[AppEventParameterName.Currency] = args.purchasedProduct.metadata.isoCurrencyCode;
                        fbParameters[AppEventParameterName.Success] = "0";
                        FB.LogAppEvent(AppEventName.Purchased, null, fbParameters);
                    }
                    PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message
                        , Constant.kOk, null);
                }
            }
        });

        return PurchaseProcessingResult.Pending; // Wait for server response
    }

    /// <summary>
    /// Reports whether a purchase grants extra rewards, after which callers point the player to the
    /// mailbox. Weekly packs always do. For special packs, any reward whose infoId is non-zero and
    /// is neither diamond nor vipPoint counts: rewards [diamond, vipPoint] give false, while
    /// [diamond, another item] give true. With no cached response, any non-weekly id gives false.
    /// </summary>
    bool AdditionalRewardAvailable(string productId)
    {
        List<string> weeklyProductIds = new List<string>
        {
            "co.drasato.quadevia.weeklypack1",
            "co.drasato.quadevia.weeklypack2",
        };

        if (weeklyProductIds.Contains(productId))
        {
            return true;
        }

        if (response != null)
        {
            WSSpecialPack wsSpecialPack = response.specialPacks.Find(x => x.packageId == productId);
            if (wsSpecialPack != null)
            {
                for (int i = 0; i < wsSpecialPack.rewards.Count; i++)
                {
                    if ((int)wsSpecialPack.rewards[i].infoId != 0
                        && wsSpecialPack.rewards[i].infoId != ItemInfo.ItemID.diamond
                        && wsSpecialPack.rewards[i].infoId != ItemInfo.ItemID.vipPoint)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Ends a failed purchase like the other end paths: the overlay is hidden, saving is re-enabled
    /// and a generic failure message is shown.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        LoadingCanvas.Instance.Hide();
        ApplicationManager.instance.enableSave = true;
        Debug.Log("OnPurchaseFailed:" + failureReason.ToString());
        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/PurchaseFailed"), Constant.kOk, null);
    }
}
