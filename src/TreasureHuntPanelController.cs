/*
 * Main treasure hunt panel: it builds one row per land from the shared treasure hunt data, runs
 * the refresh countdown and sends row actions (start, finish now, claim, unlock) to the server.
 * Server responses replace the shared data and the player's balances, after which either all rows
 * are rebuilt or a single row is reset with its land. Starting a hunt goes through a lazily
 * created detail popup that is reused across rows. When the countdown reaches zero, the panel
 * reloads the data from the server, which rebuilds the rows and restarts the countdown. The badge
 * counts read the same shared data.
 */
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TreasureHuntPanelController : PanelController {
    public TreasureHuntDetailController treasureHuntDetailPrefab;
    TreasureHuntDetailController _treasureHuntDetail;
    /// <summary>
    /// Instantiated on first access and kept inactive until its Show is called; later accesses
    /// reuse the same instance.
    /// </summary>
    public TreasureHuntDetailController treasureHuntDetail {
        get {
            if (_treasureHuntDetail == null) { 
                _treasureHuntDetail = Instantiate (treasureHuntDetailPrefab);
                _treasureHuntDetail.gameObject.SetActive (false);
            }
            return _treasureHuntDetail;
        }
    }

    /// <summary>
    /// Looked up by land type when rows are built or a land is replaced. The lookup result is
    /// dereferenced, so every land type in use needs an entry.
    /// </summary>
    public List<BackGroundTreasureLand> backgrounds;

    public Transform rowContainer;
    public TreasureHuntPanelRowController rowPrefab;
    /// <summary>
    /// Rebuilt wholesale by RefreshUI; the action handlers find rows again by land id.
    /// </summary>
    public List<TreasureHuntPanelRowController> rows;
    //timer
    public GameObject timeLeftContainer;
    public GameObject panelTimeLeftLock;
    public Text txtLock;
    public GameObject panelTimeLeftNormal;
    public Text txtTimeLeft;
    public Text txtRefreshNow;
    public GameObject titleBar;

    public Animator anim;

    void Start() {
        titleBar.SetActive(false);
        // always set this to false cause it 's a cheap way to show when player first panel appear is a little delayed and jerky
        timeLeftContainer.SetActive (false);
       
    }


    /// <summary>
    /// Only the first appearance builds the rows; later appearances keep the existing rows and just
    /// recompute badges. PanelDidAppear clears the flag.
    /// </summary>
    bool isFirstLoad = true;
    #region PanelController implementation
    public override void PanelWillAppear()
    {
        base.PanelWillAppear();
        titleBar.SetActive(true);
        anim.Play("Appear");

        if (GoogleAnalyticsV4.instance != null) {
            GoogleAnalyticsV4.instance.LogScreen("TreasureHunt");
        }

        if (isFirstLoad) {
            timeLeftContainer.SetActive (true);
            RefreshUI ();
        }
        else {
            CalculateNotificationBadge();
        }
        // The countdown restarts on every appearance, not only the first.
        InitCountdownData ();
    }

    public override void PanelDidAppear()
    {
        base.PanelDidAppear();
        isFirstLoad = false;
    }
    public override void PanelWillDisappear() {
        base.PanelWillDisappear();
        titleBar.SetActive(false);
    }
    #endregion

    /// <summary>
    /// On failure nothing changes and the countdown is not restarted.
    /// </summary>
    void LoadTreasureHuntData(bool showLoading = false)
    {
        if (showLoading)
        {
            LoadingCanvas.Instance.Show();
        }
        WebserviceHelper.Instance.GetTreasureHuntData((success, error, response) => {
            if (showLoading) {
                LoadingCanvas.Instance.Hide();
            }
            if (success) {
                // The shared data is replaced wholesale before the rows are rebuilt from it.
                DataManager.Instance.treasureHuntData = response.treasureHuntData;
                RefreshUI ();
                InitCountdownData ();
            }
        });
    }
    #region action
    /// <summary>
    /// Paid refresh; OnRefreshClick confirms the cost before calling it.
    /// </summary>
    void RefreshTreasureHuntData() {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.RefreshTreasureHunt ((success, error, response) => {
            LoadingCanvas.Instance.Hide ();
            if (success) {
                if (Facebook.Unity.FB.IsInitialized) {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters["fb_description"] = "Refresh TreasureHunt";
                    parameters["Amount"] = DataManager.Instance.treasureHuntData.refreshPrice.price;

                    Facebook.Unity.FB.LogAppEvent(
                        "fb_mobile_spent_credits",
                        DataManager.Instance.treasureHuntData.refreshPrice.price,
                        parameters);
                }


                if (XCTManager.Instance != null) {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["af_content_type"] = "Refresh TreasureHunt";
                    parameters["af_price"] = DataManager.Instance.treasureHuntData.refreshPrice.ToString();
                    XCTManager.Instance.TrackRichEvent("af_spent_credits", parameters);
                }

                // The server's diamond balance is authoritative after the purchase.
                DataManager.Instance.playerData.diamond = response.diamond;// update cash
                DataManager.Instance.treasureHuntData = response.treasureHuntData;
                RefreshUI();
                InitCountdownData();
                MainMenuScreenController.instance.UpdateCashValue();
            }
            else if (error != null) {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
            }
        });
    }



    public void RefreshUI() {
        TreasureHuntData data = DataManager.Instance.treasureHuntData;
        data.RefreshTreasureLand(false);
        // While the feature is locked, the unlock-level message replaces the timer.
        if (data.isFeatureUnlocked()) {
            panelTimeLeftLock.gameObject.SetActive(false);
            panelTimeLeftNormal.gameObject.SetActive(true);
        }
        else {
            panelTimeLeftLock.gameObject.SetActive(true);
            txtLock.text = string.Format(LocalizationManager.GetTermTranslation("TreasureHunt/Feature will unlock at level"), GameInformation.instance.treasureHuntInfo.unlockLevel);
            panelTimeLeftNormal.gameObject.SetActive(false);
        }
        // Clears the timer text until the countdown coroutine fills it.
        UpdateTextCountdown(0);

        // refresh row
        if (rows != null) {
            // Old rows are destroyed before the rebuild, because each Show of the panel data
            // creates new ones.
            for (int i = 0; i < rows.Count; i++) {
                Destroy(rows[i].gameObject);
            }
        }
        rows = new List<TreasureHuntPanelRowController>();
        for (int i = 0; i < data.treasureLandDatas.Count; i++) {
            TreasureHuntPanelRowController row = Instantiate(rowPrefab);
            row.transform.SetParent(rowContainer, false);
            row.transform.localScale = Vector3.one;
            // The loop index becomes the row index; OnUnlock uses it to choose the unlock price
            // and the server slot.
            row.SetData(data.treasureLandDatas[i], backgrounds.Find(x => x.type == data.treasureLandDatas[i].type).background, i);
            row.onStart = OnStart;
            row.onClaimNow = OnClaimNow;
            row.onClaim = OnClaim;
            row.onUnlock = OnUnlock;
            rows.Add(row);
        }

        txtRefreshNow.text = data.refreshPrice.price.ToString();
        CalculateNotificationBadge();
    }

    public void InitCountdownData() {
        TreasureHuntData data = DataManager.Instance.treasureHuntData;
        if (data.isFeatureUnlocked()) {
            // Stops any earlier countdown so only one ticks. A locked feature gets no countdown at
            // all.
            StopAllCoroutines();
            StartCoroutine(CountdownFinishTime());
            rows.ForEach(x => x.InitCountdownData());
        }
    }

    IEnumerator CountdownFinishTime() {
        TreasureHuntData data = DataManager.Instance.treasureHuntData;
        // Recomputed from the clock every second rather than decremented, so pauses don't skew it:
        // 90.4 seconds left floors to 90, which shows 00:01:30.
        int timeLeft = (int)Math.Floor((data.refreshTime - DateTime.Now).TotalSeconds);
        UpdateTextCountdown(timeLeft);
        while (timeLeft > 0) {
            yield return Yielders.Get(1);
            timeLeft = (int)Math.Floor((data.refreshTime - DateTime.Now).TotalSeconds);
            UpdateTextCountdown(timeLeft);
        }
        // Reached immediately if the refresh time has already passed. A successful reload restarts
        // the countdown through InitCountdownData.
        LoadTreasureHuntData(true);
    }

    void UpdateTextCountdown(int timeLeft) {
        if (timeLeft > 0) {
            txtTimeLeft.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft / 60 / 60, (timeLeft / 60) % 60, timeLeft % 60);
        }
        else {
            txtTimeLeft.text = string.Empty;
        }
    }

    public void OnRefreshClick() {
        TreasureHuntData data = DataManager.Instance.treasureHuntData;
        int price = data.refreshPrice.price;
        // For whole numbers this means diamonds >= price: a price of 50 needs at least 50
        // diamonds.
        if (DataManager.Instance.playerData.diamond > price - 1) {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(LocalizationManager.GetTermTranslation("Error/RefreshNow"), price), Constant.kOk, Constant.kCancel, () => {
                RefreshTreasureHuntData();
            });
        }
        else {
            ApplicationManager.instance.PromptForBuyDiamond();
        }
    }

    void OnStart(TreasureHuntPanelRowController row) {
        treasureHuntDetail.Show(row.data);
        // Both callbacks are reassigned on every start, replacing those set for an earlier row on
        // the shared popup.
        treasureHuntDetail.onStart = (obj) => {
            TreasureHuntPanelRowController foundRow = rows.Find(x => x.data.id == row.data.id);
            // Resets the row with its land data after the detail popup has started the hunt on it.
            foundRow.SetData(row.data, row.sprBackground, row.index);
            foundRow.InitCountdownData();
            MainMenuScreenController.instance.CalculateNotificationBadge();
            CalculateNotificationBadge();
        };
        treasureHuntDetail.onClose = obj => {
            CalculateNotificationBadge();
        };
    }

    void OnUnlock(TreasureHuntPanelRowController row) {
        // The row index picks the price, so rows must keep the order of the land list.
        PriceInfo landInfo = GameInformation.instance.treasureHuntInfo.landUnlockPrices[row.index];
        if (DataManager.Instance.inventoryData.CanBuyWithPrice(landInfo)) {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(LocalizationManager.GetTermTranslation("Error/UnlockLand"), landInfo.price, landInfo.currency.ToString()), Constant.kOk, Constant.kCancel, () => {
                LoadingCanvas.Instance.Show();
                
                WebserviceHelper.Instance.UnlockHuntingSlot(row.index, (success, error, response) => {
                    LoadingCanvas.Instance.Hide();
                    if (success) {
                        if (Facebook.Unity.FB.IsInitialized) {
                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters["fb_description"] = "Unlock TreasureHunt";
                            parameters["Amount"] = landInfo.price;

                            Facebook.Unity.FB.LogAppEvent(
                                "fb_mobile_spent_credits",
                                landInfo.price,
                                parameters);
                        }

                        
                        if (XCTManager.Instance != null) {
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters["af_content_type"] = "Unlock TreasureHunt";
                            parameters["af_price"] = landInfo.price.ToString();
                            XCTManager.Instance.TrackRichEvent("af_spent_credits", parameters);
                        }
                        // Balances come from the server response rather than being computed
                        // locally.
                        DataManager.Instance.playerData.gold = response.gold;
                        DataManager.Instance.playerData.diamond = response.diamond;
                        // Marked unlocked locally so the row redraws without a full reload.
                        row.data.isUnlocked = true;
                        TreasureHuntPanelRowController foundRow = rows.Find(x => x.data.id == row.data.id);
                        foundRow.SetData(row.data, row.sprBackground, row.index);
                        MainMenuScreenController.instance.UpdateCashValue();
                        CalculateNotificationBadge();
                    }
                    else if (error != null) {
                        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                    }
                });
            });
        }
        else {
            // Without enough funds, the prompt matches the price's currency.
            if (landInfo.currency == PriceInfo.Currency.diamond) {
                ApplicationManager.instance.PromptForBuyDiamond();
            }
            else {
                ApplicationManager.instance.PromptForBuyGold();
            }
        }
    }

    void OnClaimNow(TreasureHuntPanelRowController row) {
        int secondLeft = (int)Math.Floor((row.data.endTime - DateTime.Now).TotalSeconds);
        // Example: 125 seconds left at 60 seconds per diamond costs ceil(2.08) = 3. The cost is
        // fixed when the confirm dialog is built.
        int diamondCost = Mathf.CeilToInt(secondLeft / (float)GameInformation.instance.timeFor1Diamond);
        if (DataManager.Instance.playerData.diamond > diamondCost - 1) {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(LocalizationManager.GetTermTranslation("Error/FinishNow"), diamondCost), Constant.kOk, Constant.kCancel, () => {
                LoadingCanvas.Instance.Show();
                WebserviceHelper.Instance.FinishHuntingNow(row.data.id, (success, error, response) => {
                    LoadingCanvas.Instance.Hide();
                    if (success) {
                        if (Facebook.Unity.FB.IsInitialized) {
                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters["fb_description"] = "Finish Treasure Hunt Now";
                            parameters["Amount"] = diamondCost;

                            Facebook.Unity.FB.LogAppEvent(
                                "fb_mobile_spent_credits",
                                diamondCost,
                                parameters);
                        }

                        
                        if (XCTManager.Instance != null) {
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters["af_content_type"] = "Finish Treasure Hunt Now";
                            parameters["af_price"] = diamondCost.ToString();
                            XCTManager.Instance.TrackRichEvent("af_spent_credits", parameters);
                        }
                        // A local deduction; CoroutineReceiveReward later overwrites the balance
                        // with the server's value.
                        DataManager.Instance.playerData.diamond -= diamondCost;

                        StartCoroutine(CoroutineReceiveReward(row, response.rewards, response.diamond, response.gold, response.newLand));
                    }
                    else if (error != null) {
                        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                    }
                });
            });
        }
        else {
            ApplicationManager.instance.PromptForBuyDiamond();
        }
    }

    void OnClaim(TreasureHuntPanelRowController row) {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.ClaimHuntingReward(row.data.id, (success, error, response) => {
            LoadingCanvas.Instance.Hide();
            if (success) {
                StartCoroutine(CoroutineReceiveReward(row, response.rewards, response.diamond, response.gold, response.newLand));
            }
            else if (error != null) {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
            }
        });
    }

    /// <summary>
    /// Shared by both claim paths. It counts mission progress, swaps the finished land for newLand
    /// at the same list position, and resets the row. It then awaits one reward popup at a time and
    /// applies the server balances last.
    /// </summary>
    IEnumerator CoroutineReceiveReward(TreasureHuntPanelRowController row, List<WSRewardData> rewards, int diamondResponse, int goldResponse, TreasureLandData newLand) {
        DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CompleteTreasureHunt, 1);
        // Type-specific mission counters are added on top of the general one.
        if (row.data.type == TreasureLandType.fire) {
            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CompleteTreasureHuntFire, 1);
        }
        if (row.data.type == TreasureLandType.ice) {
            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CompleteTreasureHuntIce, 1);
        }
        if (row.data.type == TreasureLandType.wood) {
            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CompleteTreasureHuntWood, 1);
        }
        
        TreasureHuntPanelRowController currentRow = rows.Find(x => x.data.id == row.data.id);
        // Replacing in place keeps the list order aligned with the row indices used for unlock
        // prices.
        int oldLandIndex = DataManager.Instance.treasureHuntData.treasureLandDatas.FindIndex(x => x.id == row.data.id);
        DataManager.Instance.treasureHuntData.treasureLandDatas.RemoveAt(oldLandIndex);
        DataManager.Instance.treasureHuntData.treasureLandDatas.Insert(oldLandIndex, newLand);
        currentRow.SetData(newLand, backgrounds.Find(x=>x.type==newLand.type).background, currentRow.index);
        currentRow.InitCountdownData();

        // received reward
        for (int i = 0; i < rewards.Count; i++) {
            WSRewardData reward = rewards[i];
            if (reward.equipment != null) {
                EquipmentItemData equipment = reward.equipment;
                DataManager.Instance.inventoryData.AddEquipment(equipment);
                yield return PopupManager.Instance.CreatePopupReward(equipment);
            }
            else if (reward.item != null) {
                StackableItemData item = reward.item;
                DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
                yield return PopupManager.Instance.CreatePopupReward(item);
            }
            else if (reward.pet != null) {
                PetDetail pet = new PetDetail(reward.pet,true);
                DataManager.Instance.petData.AddNewPet(pet);
                yield return PopupManager.Instance.CreatePopupReward(pet);

            }
            else {
                Debug.Log("WHAT THE FUCK IS THIS REWARD?");
            }
        }
        // Balances are applied after all the popups have been shown.
        DataManager.Instance.playerData.diamond = diamondResponse;
        DataManager.Instance.playerData.gold = goldResponse;
        MainMenuScreenController.instance.UpdateCashValue();
        CalculateNotificationBadge();
    }
#endregion

    public void CalculateNotificationBadge() {
        rows.ForEach(x => x.CalculateNotificationBadge());
    }

    public int NumberOfRedNotice() {
        // One red notice while the feature is unlocked and its tutorial has not yet been shown.
        if (DataManager.Instance.treasureHuntData.isFeatureUnlocked() && !DataManager.Instance.didShowTreasureHuntTutorial) {
            return 1;
        }
        return 0;
    }

    public int NumberOfGreenNotice() {
        // Counts unlocked lands that are finished, plus new lands when any idle mount exists:
        // three unlocked lands, one finished and two new, with one idle mount, give 3.
        int ret = 0;
        if (DataManager.Instance.treasureHuntData != null && DataManager.Instance.treasureHuntData.isFeatureUnlocked() && DataManager.Instance.treasureHuntData.treasureLandDatas != null) {
            DataManager.Instance.treasureHuntData.treasureLandDatas.ForEach(x => {
                if (x.isUnlocked) {
                    if (x.status == TreasureLandData.Status.FinishHunting) {
                        ret++;
                    }
                    else if (x.status == TreasureLandData.Status.New) {
                        // The same filter as the detail popup's picker, except that no mount is
                        // excluded as selected; it is recomputed for each new land.
                        List<MountDetail> availableMounts = new List<MountDetail>(DataManager.Instance.mountData.listMountDetail);
                        availableMounts.RemoveAll(y => !y.hasSummoned);
                        availableMounts.RemoveAll(y => DataManager.Instance.treasureHuntData.isQuadeviaHunting(y.mountType));
                        if (availableMounts.Count>0) {
                            ret++;
                        }
                    }
                }
            });
        }
        return ret;
    }
}
