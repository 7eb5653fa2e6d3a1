/*
 * Runs the tutorial version of a gameplay session on top of the base manager. Awake marks the game
 * mode as tutorial, and Install turns on keepCharactorAlive first. SetUpStartGame prepares the
 * first wave and waits for scene loading before starting the tutorial controller.
 * ForceBuyConsumableItem and SetUpStartMoveToMount gate the purchase step and the first touch on
 * the mount, each ending in a callback. Ending the game reports completion to the web service;
 * only on success does it advance the stored tutorial stage, grant a silver egg and continue with
 * DoActionEndGameForEndlessMode, and on failure the player is sent back to login.
 */
using UnityEngine;
using System.Collections;

public class TutorialInGameManager : GamePlayManager
{
    public TutorialInGameController tutorialController;

    public bool keepCharactorAlive
    {
        get;
        set;
    }

    void Awake()
    {
        // This Awake hides the base one, so the base setup has to be called explicitly.
        base.Awake();

        GameSetting.gamePlayMode = GameSetting.GamePlayMode.Tutorial;
    }

    public override void Install()
    {
        // Set before base.Install, so the flag is already on while the base setup runs.
        keepCharactorAlive = true;
        base.Install();
    }

    public override void SetUpStartGame()
    {
        GamePlayManager.gameStartTime = Time.time;
        StartCoroutine(DoActionStartGame());
    }

    IEnumerator DoActionStartGame()
    {
        yield return waveManager.SetUpFirstInAStage(true);
        // The scene may be shown once the first wave is ready, but the tutorial starts only after
        // loading has finished.
        canShowScene = true;
        while (SceneLoader.isLoading)
        {
            yield return null;
        }
        tutorialController.StartPlay(0f);
    }

    public Coroutine ForceBuyConsumableItem(System.Action _onFinished)
    {
        // Guarded by state, so a second call during the purchase step returns null and starts no
        // second wait.
        if (currentState != State.buyConsumableItem)
        {
            currentState = State.buyConsumableItem;
            if (consumableItemPanel != null)
            {
                consumableItemPanel.Show(true, () =>
                    {
                        // show focus to do touch
                        tutorialController.focusTouchBuyConsumableItem.SetActive(true);
                        Vector3 pos = consumableItemPanel.items[0].btnBuy.transform.position;
                        pos.z = 0;
                        tutorialController.focusTouchBuyConsumableItem.transform.position = pos;
                    });
            }
            return StartCoroutine(DoActionForceBuyConsumableItem(_onFinished));
        }
        return null;
    }

    IEnumerator DoActionForceBuyConsumableItem(System.Action _onFinished)
    {
        // Polls every physics step until the first item has been bought up to its maximum
        // quantity; the focus marker above targets the same item.
        while (consumableItemPanel.items[0].quantity < consumableItemPanel.items[0].quantityMax)
        {
            yield return Yielders.FixedUpdate;
        }
        yield return null;
        tutorialController.focusTouchBuyConsumableItem.SetActive(false);
        consumableItemPanel.SetData();
        consumableItemPanel.Hide(false, () =>
            {
                if (_onFinished != null)
                    _onFinished();
            });
    }

    public void SetUpStartMoveToMount(System.Action _onFinished = null)
    {
        if (handGuide != null)
            handGuide.Show();
        playerManager.mountController.SetCanTouch(true);
        // Uses +=, so each call adds another handler. The handler hides the guide, fades in the
        // boss progress bar and collect panel, switches to play state and then runs _onFinished.
        playerManager.mountController.onFirstTouch += () =>
        {
            if (handGuide != null)
                handGuide.Hide();
            if (fightBossProgressBar != null)
                fightBossProgressBar.Show(false);
            collectObject.Show(false);
            currentState = State.play;

            if (_onFinished != null)
                _onFinished();
        };
    }


    public override void SetUpEndGame(bool isWin = false)
    {
        // The state guard makes repeated end calls do nothing once the tutorial is ending.
        if (currentState != State.endgame)
        {
            this.isWin = isWin;
            currentState = State.endgame;
            StartCoroutine(DoActionFinishTutorial());
        }
    }

    IEnumerator DoActionFinishTutorial()
    {
        TimeScaleManager.Reset();
        if (btnSkill != null)
            btnSkill.gameObject.SetActive(false);
        if (btnPause != null)
            btnPause.gameObject.SetActive(false);
        if (mountHealthBar != null)
            mountHealthBar.gameObject.SetActive(false);

        // Waits one second with the gameplay buttons hidden before taking down the rest of the
        // HUD.
        yield return new WaitForSeconds(1f);
        AudioManager.StopMusic(false, false);
        if (collectObject != null)
            collectObject.gameObject.SetActive(false);

        if (currentGamePlayInfo.canSummonBoss)
        {
            if (fightBossProgressBar != null)
                fightBossProgressBar.gameObject.SetActive(false);
            if (bossHealthBar != null)
                bossHealthBar.gameObject.SetActive(false);
        }

        LoadingCanvas.Instance.Show();
        // The stage sent is the one just completed; it is incremented only after success, so both
        // analytics events also name the finished stage.
        WebserviceHelper.Instance.FinishTutorial(DataManager.Instance.stepByStepTutorialStage, (bool success, WSError error, MonsterTrainer.WSFinishTutorialResponse response) =>
            {
                LoadingCanvas.Instance.Hide();
                if (success)
                {
                    // Save to Facebook
                    if (Facebook.Unity.FB.IsInitialized)
                    {
                        var dic = new System.Collections.Generic.Dictionary<string, object>();
                        dic["fb_description"] = "Stage " + DataManager.Instance.stepByStepTutorialStage;
                        Facebook.Unity.FB.LogAppEvent("fb_mobile_tutorial_completion", null, dic);
                    }

                    // Save to XCT
                    if (XCTManager.Instance != null)
                    {
                        var dic = new System.Collections.Generic.Dictionary<string, string>()
                            {
                                {"af_content_type", "Stage " + DataManager.Instance.stepByStepTutorialStage}
                            };
                        XCTManager.Instance.TrackRichEvent("af_tutorial_completion", dic);
                    }

                    DataManager.Instance.stepByStepTutorialStage++;
                    DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
                    // Cleared so the tutorial's consumable usage is dropped before the end-game
                    // step.
                    collectionInfo.listConsumableItemUseInGame = null;
                    StartCoroutine(DoActionEndGameForEndlessMode());
                }
                else
                {
                    // On failure, the callback given with the OK button clears the login info and
                    // returns to the login scene.
                    PopupManager.Instance.CreatePopupMessage(Constant.kError, new WSError(9002).message, Constant.kOk, () =>
                        {
                            ApplicationManager.ClearLoginInfo();
                            ApplicationManager.instance.BackToSceneLogin();
                        });
                }
            
        });
    }
}
