/*
 * Drives the friends leaderboard panel. It requests the friend leaderboard, sorts and ranks it,
 * marks rank movement against the stored previous list, and feeds rows to a recycling scroll view
 * that has one extra trailing row for adding friends. A social-point progress bar fills toward a
 * social egg that can be bought through the webservice, and its rewards are shown one popup at a
 * time. Sending energy from a row plays a flying-piece effect and then animates the bar. Guests
 * see a Facebook login prompt instead, and a successful login merges the account and returns to
 * the login scene.
 */
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BestHTTP;

public class FriendLeaderboardPanelController : MonoBehaviour
{
    public Action<WSLeaderBoardItem> onRowClicked;
    public Action<WSFriendLeaderboardResponse> onLeaderboardLoaded;

    public ScrollViewOptimizer scrollViewOptimizer;
    public LeaderboardRowController rowPrefab;
    public RectTransform rowContainer;
    public GameObject panelLeaderboard;
    public GameObject panelLoginWithFB;
    public GameObject panelLoginWithFBXCT;
    public Text txtNoInternet;
    public GameObject myLoadingView;
    /// <summary>
    /// Last successfully loaded leaderboard. While it is null, LoadData requests a new one and row
    /// binding does nothing.
    /// </summary>
    public WSFriendLeaderboardResponse leaderboard;

    [Header("Social Egg")]
    public ProgressBarController progressBar;
    public GameObject progressBarReachFullEffect;
    public Animator socialEggReadyEffect;
    public GameObject socialEggContainer;
    public Image socialEgg;
    public GameObject expPiece;

    public bool didLoadLeaderboard;
    /// <summary>
    /// Set once the rows have been built for the current leaderboard, and cleared by each new
    /// response so RefreshUI rebuilds them.
    /// </summary>
    public bool didRefreshUI;

    /// <summary>
    /// Pending request, kept so ClearLoadLeaderboardRequest can abort it. It is cleared when a
    /// successful response arrives.
    /// </summary>
    HTTPRequest leaderboardRequest;
    List<GameObject> expPieces = new List<GameObject>();
    float delayBetweenPieces = 0.02f;

    bool isCanceledFBLogin;
    /// <summary>
    /// Single slot for the effect's completion callback, so a second ShowEffectGainSocialPoint call
    /// replaces the first call's callback.
    /// </summary>
    System.Action onShowGainExpEffectFinished;

    void Start()
    {
        // Pulling the scroll view to refresh re-requests the leaderboard.
        // HandleLoadLeaderboardResponse then calls FinishRefresh to end the pull state.
        scrollViewOptimizer.onRefreshTriggered = RefreshLeaderboard;
    }

    void OnEnable()
    {
        // The bar runs from 0 to the egg price, so it reads full when the player's social points
        // reach that price.
        progressBar.Init(0, GameInformation.instance.endlessModeInfo.socialEggPrice.price);
        progressBar.SetValue(DataManager.Instance.playerData.socialPoint, false);

        // The ready or idle animation is chosen half a second after enabling, through
        // RefreshSocialEgg.
        Invoke("LateOnEnable", 0.5f);
    }

    void LateOnEnable()
    {
        RefreshSocialEgg();
    }

    /// <summary>
    /// Snaps the bar to the current social points without animation, hides the full-bar effect and
    /// picks the egg animation from whether the bar is full.
    /// </summary>
    void RefreshSocialEgg()
    {
        progressBar.SetValue(DataManager.Instance.playerData.socialPoint, false);
        progressBarReachFullEffect.SetActive(false);
        if(progressBar.currentValue >= progressBar.maxValue)
        {
            socialEggReadyEffect.Play("Ready");
        }
        else
        {
            socialEggReadyEffect.Play("Idle");
        }
    }
    /// <summary>
    /// Animated variant used after energy is sent. The full-bar effect and ready animation only
    /// come from the onReachMaxBar callback set here.
    /// </summary>
    void UpdateSocialEgg()
    {
        progressBar.SetValue(DataManager.Instance.playerData.socialPoint, true);
        progressBar.onReachMaxBar = () => {
            progressBarReachFullEffect.SetActive(true);
            socialEggReadyEffect.Play("Ready");
        };
    }

    public void OnClickSocialEgg()
    {
        var priceInfo = GameInformation.instance.endlessModeInfo.socialEggPrice;
        var inventoryData = DataManager.Instance.inventoryData;
        // Nothing happens when the player can't afford the egg. Otherwise the egg opener is shown
        // while the purchase request runs.
        if(inventoryData.CanBuyWithPrice(priceInfo)) {
            MainMenuScreenController.instance.eggOpener.Show(socialEgg.sprite);
            WebserviceHelper.Instance.BuyEgg(ItemInfo.ItemID.socialEgg, delegate (bool success, WSError error, WSBuyEggResponse response) {
                if(success) {
                    // Cash is deducted locally only after the server confirms the purchase.
                    inventoryData.ConsumeCash(priceInfo);
                    RefreshSocialEgg();
                    if(MainMenuScreenController.instance != null) {
                        MainMenuScreenController.instance.UpdateCashValue();
                    }
                    // Rewards are claimed after the opener hides. Gold, diamond and social points
                    // are then overwritten with the server's values once every reward popup is
                    // done.
                    MainMenuScreenController.instance.eggOpener.Hide(() => {
                        StartCoroutine(ClaimReward(response.rewards, () => {
                            DataManager.Instance.playerData.gold = response.gold;
                            DataManager.Instance.playerData.diamond = response.diamond;
                            DataManager.Instance.playerData.socialPoint = response.socialPoint;
                        }));

                    }, true);
                    
                } else {
                    // On failure the opener is hidden, and a warning popup appears only when the
                    // server returned an error object.
                    MainMenuScreenController.instance.eggOpener.Hide(null, false);
                    if(error != null)
                    {
                        PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Coroutine that adds each reward to the inventory and waits on its popup before the next one.
    /// Each reward is checked for equipment, then item, then pet, and the first non-null one is
    /// used, so a reward with none of them is skipped.
    /// </summary>
    IEnumerator ClaimReward(List<WSRewardData> rewards, Action onFinished)
    {
        for(int i = 0; i < rewards.Count; i++)
        {
            var reward = rewards[i];
            if(reward.equipment != null)
            {
                var item = reward.equipment;
                DataManager.Instance.inventoryData.AddEquipment(item);
                yield return PopupManager.Instance.CreatePopupReward(item);
            }
            else if(reward.item != null)
            {
                var item = reward.item;
                DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
                yield return PopupManager.Instance.CreatePopupReward(item);
            }
            else if (reward.pet != null)
            {
                var item = new PetDetail(reward.pet, true);
                DataManager.Instance.petData.AddNewPet(item);
                yield return PopupManager.Instance.CreatePopupReward(item);
            }
        }
        if(onFinished != null)
        {
            onFinished();
        }
    }

    [ContextMenu("Test")]
    public void TestEffectGainSocialPoint()
    {
        ShowEffectGainSocialPoint(Vector3.zero);
    }
    /// <summary>
    /// Spawns 8 pieces at fromPosition that fly to the egg container along a path bent by a random
    /// midpoint. Each piece starts (i + 1) * 0.02 s later, so the first starts at 0.02 s and the
    /// last at 0.16 s, and each path takes 0.8 s.
    /// </summary>
    public void ShowEffectGainSocialPoint(Vector3 fromPosition, System.Action onFinished = null)
    {
        onShowGainExpEffectFinished = onFinished;
        int expPieceAmount = 8;
        for (int i = 0; i < expPieceAmount; i++)
        {
            var newRingExpPiece = Instantiate(expPiece);
            newRingExpPiece.transform.position = fromPosition;
            expPieces.Add(newRingExpPiece);
            var midPoint = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(0.6f, -0.6f), 0);
            Vector3[] paths = new Vector3[]
            {
                fromPosition,
                fromPosition + midPoint,
                socialEggContainer.transform.position
            };
            float secondPhaseDuration = 0.3f;
            newRingExpPiece.transform.DOPath(paths, 0.8f, PathType.Linear, PathMode.Full3D, 10)
                .SetDelay((i + 1) * delayBetweenPieces).SetEase(Ease.OutQuad)
                .OnComplete(() => OnExpMoveFinished(newRingExpPiece));
            // The first scale phase grows the piece to 1.2 over 0.3 * 0.9 = 0.27 s. When it ends,
            // OnExpMoveToFirstPointFinished shrinks the piece.
            newRingExpPiece.transform.DOScale(new Vector3(1.2f, 1.2f, 1), secondPhaseDuration * 0.9f)
                .SetDelay((i + 1) * delayBetweenPieces).SetEase(Ease.OutQuad)
                .OnComplete(() => OnExpMoveToFirstPointFinished(newRingExpPiece));
				
        }
    }

    void OnExpMoveToFirstPointFinished(GameObject expPiece)
    {
        float secondPhaseDuration = 0.5f;
        // Shrinks the piece to half size over 0.5 * 0.9 = 0.45 s, while its 0.8 s path is still
        // running.
        expPiece.transform.DOScale(new Vector3(0.5f, 0.5f, 1), secondPhaseDuration * 0.9f)
            .SetEase(Ease.OutQuad);

    }
    /// <summary>
    /// Runs when a piece reaches the egg. The callback is cleared after its first call, so it fires
    /// when the first piece arrives, not the last.
    /// </summary>
    void OnExpMoveFinished(GameObject expPiece)
    {
        expPieces.Remove(expPiece);
        Destroy(expPiece);
        if(onShowGainExpEffectFinished != null)
        {
            onShowGainExpEffectFinished();
            onShowGainExpEffectFinished = null;
        }
    }

    /// <summary>
    /// Stores the current list as the previous leaderboard that the next response compares ranks
    /// against.
    /// </summary>
    public void SaveLeagueRankData()
    {
        if (leaderboard != null)
        {
            DataManager.Instance.leaderboardData.top100Friend = leaderboard.leaderboard;
        }
    }
    /// <summary>
    /// With no leaderboard cached, the request is deferred by 0.01 s. With one cached, the loaded
    /// callback fires at once and must already be assigned.
    /// </summary>
    public void LoadData()
    {
        if (leaderboard == null)
        {
            didLoadLeaderboard = false;
            Invoke("LoadLeaderboard", 0.01f);
        }
        else
        {
            onLeaderboardLoaded(leaderboard);
        }
    }
    /// <summary>
    /// Clearing the callback before dropping the reference keeps a late response from reaching
    /// HandleLoadLeaderboardResponse.
    /// </summary>
    public void ClearLoadLeaderboardRequest()
    {
        if (leaderboardRequest != null)
        {
            leaderboardRequest.Abort();
            leaderboardRequest.Callback = null;
            leaderboardRequest = null;
        }
    }
    void LoadLeaderboard()
    {
        leaderboardRequest =  WebserviceHelper.Instance.LoadFriendLeaderboard(HandleLoadLeaderboardResponse);
    }
    void RefreshLeaderboard()
    {
        leaderboardRequest = WebserviceHelper.Instance.LoadFriendLeaderboard(HandleLoadLeaderboardResponse);
    }
    /// <summary>
    /// The parameter shadows the field, so every use of leaderboard below is the response itself.
    /// The field is only replaced on success.
    /// </summary>
    void HandleLoadLeaderboardResponse(bool isSuccess, WSError error, WSFriendLeaderboardResponse leaderboard)
    {
        if (isSuccess)
        {
            this.leaderboard = leaderboard;
            leaderboardRequest = null;
            if(leaderboard.leaderboard != null && leaderboard.leaderboard.Count > 0)
            {
                // Sorts by descending score. Among equal scores, the entry with the larger
                // updatedAtTime comes first.
                leaderboard.leaderboard.Sort((a, b) =>
                {
                    var delta = b.score.CompareTo(a.score);
                    if(delta == 0)
                    {
                        return b.updatedAtTime.CompareTo(a.updatedAtTime);
                    }
                    return delta;
                });
                // Remove duplicate user
                List<WSLeaderBoardItem> temp = new List<WSLeaderBoardItem>(leaderboard.leaderboard.Count);
                // Keeps an entry only when its playerId differs from the last kept one, so only
                // repeats that end up adjacent after sorting are removed.
                temp.Add(leaderboard.leaderboard[0]);
                for (int i = 1; i < leaderboard.leaderboard.Count; i++)
                {
                    if (temp.GetLast().playerId != leaderboard.leaderboard[i].playerId)
                    {
                        temp.Add(leaderboard.leaderboard[i]);
                    }                       
                }
                leaderboard.leaderboard = temp;
                bool isFoundPlayer = false;
                // Ranks are 1-based positions in the deduplicated list.
                for(int i = 0; i < leaderboard.leaderboard.Count; i++)
                {
                    WSLeaderBoardItem player = leaderboard.leaderboard[i];
                    player.rank = i + 1;
                    if(player.isMe())
                    {
                        isFoundPlayer = true;
                    }
                }
                // When the player isn't listed, a placeholder with level 1 is appended one past
                // the last rank. With 7 friends, the placeholder gets rank 8.
                if(!isFoundPlayer)
                {
                    var selfRank = new WSLeaderBoardItem();
                    selfRank.avatar = DataManager.Instance.playerData.avatarUrl;
                    selfRank.name = DataManager.Instance.playerData.name;
                    selfRank.playerId = DataManager.Instance.playerData.userId;
                    selfRank.level = 1;
                    selfRank.rank = leaderboard.leaderboard.Count + 1;
                    leaderboard.leaderboard.Add(selfRank);
                }

                ListPartnerInfo.Init(leaderboard);
                List<WSLeaderBoardItem> lastLeaderboard = DataManager.Instance.leaderboardData.top100Friend;
                if (lastLeaderboard != null)
                {
                    // Compares each rank with the same playerId in the previous list. A move from
                    // rank 5 to rank 3 sets rankChangedValue to 3 - 5 = -2, and players missing
                    // from the old list keep no change flag.
                    for (int i = 0; i < leaderboard.leaderboard.Count; i++)
                    {
                        WSLeaderBoardItem item = leaderboard.leaderboard[i];
                        WSLeaderBoardItem itemOld = lastLeaderboard.Find(x => x.playerId == item.playerId);
                        if (itemOld != null)
                        {
                            if (item.rank != itemOld.rank)
                            {
                                item.isRankChanged = true;
                                item.rankChangedValue = item.rank - itemOld.rank;
                            }
                        }
                    }
                }  
            }
        }
        // These steps run on failure too, so the pull-to-refresh ends and the loaded callback
        // receives whatever response object was passed.
        didLoadLeaderboard = true;
        scrollViewOptimizer.FinishRefresh();
        didRefreshUI = false;
        if (onLeaderboardLoaded != null)
        {
            onLeaderboardLoaded(leaderboard);
        }
        if (gameObject.activeInHierarchy)
        {
            // Rows are only rebuilt while the panel is active, since coroutines can't start on an
            // inactive object.
            StartCoroutine(RefreshUI());
        }
    }
    public IEnumerator RefreshUI()
    {
        if (!didRefreshUI)
        {
            // Guests get the Facebook login panel in place of the list. didLoadLeaderboard is set
            // here because no list is shown.
            if (DataManager.Instance.playerData.isGuest)
            {
                panelLoginWithFB.SetActive(true);
                panelLeaderboard.SetActive(false);
                txtNoInternet.gameObject.SetActive(false);
                didLoadLeaderboard = true;
            }
            else
            {
                panelLoginWithFBXCT.SetActive(false);
                panelLoginWithFB.SetActive(false);
                if (leaderboard != null)
                {
                    panelLeaderboard.SetActive(true);
                    txtNoInternet.gameObject.SetActive(false);
                    // Requests Count + 1 rows, so the last one becomes the add-more-friend row in
                    // OnScrollRectItemChange. One more frame passes before scrolling so the layout
                    // is in place.
                    yield return StartCoroutine(scrollViewOptimizer.BeginUpdateRoutine(leaderboard.leaderboard.Count + 1));
                    yield return null;
                    ScrollToPlayerPosition();
                    RefreshSocialEgg();
                    didRefreshUI = true;
                }
                else
                {
                    // A null leaderboard after a load means no data arrived, so the no-internet
                    // text is shown.
                    panelLeaderboard.SetActive(false);
                    txtNoInternet.gameObject.SetActive(true);
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Binds a recycled row to an index. The index equal to the list count is the trailing
    /// add-more-friend row, and all others are friend rows.
    /// </summary>
    public void OnScrollRectItemChange(RectTransform row, int index)
    {
        if (leaderboard == null)
        {
            return;
        }
        LeaderboardRowController controller = row.GetComponent<LeaderboardRowController>();
        if (index == leaderboard.leaderboard.Count)
        {
            controller.SetData(LeaderboardRowController.RowType.AddMoreFriend, null);
        }
        else
        {
            controller.SetData(LeaderboardRowController.RowType.Friend, leaderboard.leaderboard[index]);
            controller.onClick = (obj) =>
            {
                if (onRowClicked != null)
                {
                    onRowClicked(obj);
                }
            };

            // After energy is sent, pieces fly from that row's button to the egg, and the bar
            // animates once the first piece lands.
            controller.onSendEnergySuccess = () => {
                ShowEffectGainSocialPoint(controller.btnSendEnergy.transform.position, () => {
                    UpdateSocialEgg();
                });
            };
        }
    }
    /// <summary>
    /// Targets the player's row center (index + 0.5), or 0 when the player is absent. That position
    /// is turned into a vertical normalized position from the viewport-to-content height ratio and
    /// the list size, and clamped to 0..1.
    /// </summary>
    void ScrollToPlayerPosition()
    {
        float targetPosition = 0f;
        for (int i = 0; i < leaderboard.leaderboard.Count; i++)
        {
            if (leaderboard.leaderboard[i].isMe())
            {
                targetPosition = (float)i + 0.5f;
                break;
            }
        }

        var contentHeight = scrollViewOptimizer.contentHeight;
        float eachItemHeight = ((RectTransform)scrollViewOptimizer.scrollRect.transform).GetHeight() / contentHeight;
        float numberOfVisibleRows = (eachItemHeight * leaderboard.leaderboard.Count + 1) / 2;
        float halfViewportss = numberOfVisibleRows;
        float normalizedPosition =  1 - (targetPosition - halfViewportss * 2 + 1.5f) / (scrollViewOptimizer.data.listSize - numberOfVisibleRows - halfViewportss);
        scrollViewOptimizer.scrollRect.verticalNormalizedPosition = Mathf.Clamp01(normalizedPosition);
    }

    public void OnLoginWithFBClicked()
    {
        CallFBInit();
    }
    /// <summary>
    /// Fired by the 60 s timer set in CallFBInit. It hides the loading view, logs out of Facebook
    /// and flags the attempt as canceled, so later callbacks stop.
    /// </summary>
    void CancelFBLogin()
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
    /// Starts the login flow: it resets the cancel flag, arms the 60 s timeout, and initializes
    /// Facebook unless that is already done.
    /// </summary>
    void CallFBInit()
    {
        isCanceledFBLogin = false;
        Invoke("CancelFBLogin", 60f);
        LoadingCanvas.Instance.Show();
        if (FacebookAPI.IsInitialized)
        {
            OnInitComplete();
        }
        else
        {
            FacebookAPI.Init(OnInitComplete, OnHideUnity);
        }
    }
    /// <summary>
    /// Already logged in means the account is merged right away. The timeout is only disarmed if it
    /// hasn't fired yet.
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
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("Access Token:" + FacebookAPI.AccessTokenString);
            }
            CallMergeAccountService();
            if (isCanceledFBLogin)
            {
                return;
            }
            CancelInvoke("CancelFBLogin");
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
    void LoginFB()
    {
        LoadingCanvas.Instance.Show();
        // A result arriving after the timeout is ignored apart from hiding the loading view.
        FacebookAPI.LogIn(delegate (FBAPILoginResult _result) {
            if (isCanceledFBLogin)
            {
                LoadingCanvas.Instance.Hide();
                return;
            }
            CancelInvoke("CancelFBLogin");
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
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log(_result.RawResult);
                }
                CallMergeAccountService();
            }
        });
    }
    /// <summary>
    /// Merges the Facebook account into the current one. Success records login type 1, resets the
    /// guest token, clears the webservice token and returns to the login scene. Failure with an
    /// error logs out of Facebook and shows the message.
    /// </summary>
    void CallMergeAccountService()
    {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.MergeFBAccount(FacebookAPI.AccessTokenString, delegate (bool success, WSError error, WSBaseDataResponse resp)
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
                    PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                }
            }
        });
    }
}
