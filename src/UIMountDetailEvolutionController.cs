/*
 * Runs the mount evolution panel. It asks the MountDetail whether evolution is possible, then
 * shows the current and resulting stars, the attack power, the first passive skill unlocked and
 * the gold cost, and enables the evolve button according to the result status. Show, Hide and
 * CheckEvolution each start a small command object's coroutine. The check command waits for the
 * asynchronous CheckEvolve callback before it stores the result and calls Refresh, so Refresh
 * needs both mountDetail and result set first. Submitting with too little gold opens a dialog that
 * can lead to the gold tab of the cash shop, and closing the shop runs the check again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ST;
using I2.Loc;

public class UIMountDetailEvolutionController : UIPanel 
{
    #region DATA

    public UIEstimateControllerStars starsController;
    public UIEstimateControllerNumber naxPowController;
    public UIEstimateControllerNumber damageController;
    public UIIconLabelController skillsController;
    public Button buttonEvolve;
    public Text textCost;

    /// <summary>
    /// Outcome of the latest evolution check; it stays null until CheckEvolution has completed
    /// once.
    /// </summary>
    private EvolveMountResult result;
    private MountDetail mountDetail;
    /// <summary>
    /// Invoked on submit only when the last check did not report a gold shortage.
    /// </summary>
    public Action callbackOnSubmit;

    #endregion
    #region METHODS
    public void OnClickButtonSubmit()
    {
        // A gold shortage leaves the button enabled, so the click lands here and offers to buy
        // gold instead of submitting.
        if (result.status == EvolveMountResult.Status.NotEnoughGold)
        {
            PopupManager.Instance.CreatePopupDialog(
                Constant.kWarning,
                LocalizationManager.GetTermTranslation("Error/NotEnoughGold"),
                Constant.kYes,
                Constant.kNo,
                ShowPopupBuyGold, null
            );

            return;
        }

        if (callbackOnSubmit != null)
            callbackOnSubmit();
    }

    private void ShowPopupBuyGold()
    {
        // Subscribes for one return from the shop; OnCloseCashShop removes itself so that repeat
        // visits don't stack handlers.
        CashShopManager.Instance.onBack += OnCloseCashShop;

        CashShopManager.Instance.Show(CashShopManager.TabId.Gold);
    }

    private void OnCloseCashShop()
    {
        CashShopManager.Instance.onBack -= OnCloseCashShop;

        // Gold may have changed in the shop, so the evolution result is fetched again and the
        // panel is redrawn.
        CheckEvolution();
    }

    public void Refresh()
    {
        // Element 0 shows the current evolution level and element 1 shows the level after
        // evolving.
        UIStarList a = starsController.listStarsController[0];
        UIStarList b = starsController.listStarsController[1];

        a.amount = mountDetail.levelEvolution;
        a.StartRefresh();

        b.gameObject.SetActive(true);
        b.amount = result.newLevelEvolution;
        b.StartRefresh();

        starsController.imageArrow.enabled = true;

        naxPowController.textValueCurrent.text = string.Format("{0}", GameSetting.TODO);
        naxPowController.textValueEstimate.text = string.Format("{0}", GameSetting.TODO);
        naxPowController.imageArrow.enabled = true;

        damageController.textValueCurrent.text = string.Format("{0}", mountDetail.currentAtkPower);
        damageController.textValueEstimate.text = string.Format("{0}", result.newAtkPower);
        damageController.imageArrow.enabled = true;

        skillsController.gameObject.SetActive(true);
        // Only the first unlocked passive skill is shown, so the list must hold at least one
        // entry.
        PassiveSkillDetail newPassive = result.listPassiveSkillUnlocked[0];
        skillsController.imageIcon.sprite = newPassive.myInfo.avatar;
        skillsController.textLabel.text = newPassive.myInfo.myName;

        textCost.text = string.Format("{0}", mountDetail.goldNeedToEvolve);

        switch (result.status)
        {
            // A soul stone shortage disables the button, a gold shortage keeps it enabled for the
            // buy-gold prompt, and any other status disables it.
            case EvolveMountResult.Status.NotEnoughSoulStone:
                buttonEvolve.interactable = false;
                break;
            case EvolveMountResult.Status.NotEnoughGold:
                buttonEvolve.interactable = true;
                break;
            case EvolveMountResult.Status.Successful:
                buttonEvolve.interactable = true;
                break;
            default:
                buttonEvolve.interactable = false;
                break;
        }
    }
    #endregion
    #region SHORTCUT
    public Coroutine Show(MountDetail mountDetail)
    {
        gameObject.SetActive(true);

        CommandShow command = new CommandShow();
        command.mountDetail = mountDetail;

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("MountEvolution");
        }

        return StartCoroutine(command.GetRoutine(this));
    }

    public Coroutine Hide()
    {
        CommandHide command = new CommandHide();

        return StartCoroutine(command.GetRoutine(this));
    }

    public Coroutine CheckEvolution()
    {
        CommandCheckEvolution command = new CommandCheckEvolution();

        return StartCoroutine(command.GetRoutine(this));
    }
    #endregion
    #region CLASSS
    public class CommandCheckEvolution
    {
        private EvolveMountResult result;

        public IEnumerator GetRoutine(UIMountDetailEvolutionController target)
        {
            target.mountDetail.CheckEvolve(OnFinishCheck);

            // CheckEvolve reports through OnFinishCheck, and this routine polls every frame until
            // that callback has stored a result.
            yield return new WaitUntil(() => result != null);

            target.result = result;
            target.Refresh();
        }

        private void OnFinishCheck(EvolveMountResult result)
        {
            this.result = result;
        }
    }

    [Serializable]
    public class CommandShow
    {
        public MountDetail mountDetail;

        public IEnumerator GetRoutine(UIMountDetailEvolutionController target)
        {
            target.mountDetail = mountDetail;
            // The overlay layer stays visible for the whole show sequence and is hidden only after
            // the slide-in ends.
            target.SetCanvasGroupActive(true);
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);

            yield return target.CheckEvolution();

            target.Refresh();

            SmartTweenDistanceXY moveIn = SmartTween.TweenDistanceXY(target.transform);
            // Slides in from 500 units below its resting place over 0.4 seconds, starting only
            // after the check has refreshed the contents.
            moveIn.fromValue = new Vector2(0, -500);
            moveIn.duration = 0.4f;

            yield return moveIn.StartCoroutine(null);
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        }
    }

    [Serializable]
    public class CommandHide
    {
        public Action callbackOnFinish;

        public IEnumerator GetRoutine(UIMountDetailEvolutionController target)
        {
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            SmartTweenDistanceXY moveOut = SmartTween.TweenDistanceXY(target.transform);
            // Slides down 500 units over 0.4 seconds, then disables the canvas group once it is
            // out of view.
            moveOut.toValue = new Vector2(0, -500);
            moveOut.duration = 0.4f;

            yield return moveOut.StartCoroutine(null);
            target.SetCanvasGroupActive(false);
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        }
    }
    #endregion
}
