/*
 * Runs the mount skill upgrade panel for one active or one passive skill at a time. Show asks the
 * MountDetail for an upgrade check and waits for its callback. It then stores the result, clears
 * the other skill kind, redraws level, main stat, soul stone progress and gold cost, and slides
 * the panel in. Submitting passes the skill to the matching callback unless the last check
 * reported a gold shortage; in that case a dialog can open the gold shop, and closing the shop
 * checks the same skill again. All of this work runs in coroutines built from small command
 * objects, with the overlay layer shown during each slide.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UI;
using I2.Loc;

public class UIMountDetailSkillupController : MonoBehaviour
{
    #region DATA
    [Header("[Setup]")]
    public UIIconLabelController skillController;
    public UIEstimateControllerNumber levelController;
    public UIEstimateControllerNumber statController;
    public UIMountProgessController soulStoneController;
    public Button buttonSubmit;
    public Text textCost;

    /// <summary>
    /// mountDetail is the mount whose soul stones and skills are checked; the show commands keep
    /// the previous one when they are passed null.
    /// </summary>
    [Header("[Debug]")]
    public MountDetail mountDetail;

    /// <summary>
    /// After a check or show command completes, at most one of activeSkill and passiveSkill is set,
    /// because each command clears the other kind and its result.
    /// </summary>
    public ActiveSkillDetail activeSkill;
    public PassiveSkillDetail passiveSkill;

    /// <summary>
    /// Results of the last upgrade check; the refresh methods read these, so they must be set
    /// before refreshing.
    /// </summary>
    public UpgradeActiveSkillMountResult activeSkillResult;
    public UpgradePassiveSkillMountResult passiveSkillResult;

    public Action<ActiveSkillDetail> callbackOnSubmitActiveSkill;
    public Action<PassiveSkillDetail> callbackOnSubmitPassiveSkill;
    #endregion
    #region METHODS
    public void OnClickButtonSubmit()
    {
        // The active skill is handled first; because the commands clear the other skill kind,
        // normally only one of the two branches runs.
        if (activeSkill != null)
        {
            // A gold shortage shows a confirm dialog whose yes button opens the gold shop, and
            // nothing is submitted.
            if (activeSkillResult.status == UpgradeActiveSkillMountResult.Status.NotEnoughGold)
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

            if (callbackOnSubmitActiveSkill != null)
                callbackOnSubmitActiveSkill(activeSkill);
        }

        if (passiveSkill != null)
        {
            if (passiveSkillResult.status == UpgradePassiveSkillMountResult.Status.NotEnoughGold)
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

            if (callbackOnSubmitPassiveSkill != null)
                callbackOnSubmitPassiveSkill(passiveSkill);
        }
    }

    private void ShowPopupBuyGold()
    {
        // Subscribed for a single return; OnCloseCashShop unsubscribes itself before checking
        // again.
        CashShopManager.Instance.onBack += OnCloseCashShop;

        CashShopManager.Instance.Show(CashShopManager.TabId.Gold);
    }

    private void OnCloseCashShop()
    {
        CashShopManager.Instance.onBack -= OnCloseCashShop;

        // Rechecks whichever skill kind is selected, so the cost and button state reflect any gold
        // bought in the shop.
        if (activeSkill != null)
        {
            CheckActiveSkill();
            return;
        }

        if (passiveSkill != null)
        {
            CheckPassiveSkill();
            return;
        }
    }

    private Coroutine CheckActiveSkill()
    {
        CommandCheckActiveSkill command = new CommandCheckActiveSkill();

        return StartCoroutine(command.GetRoutine(this));
    }

    private Coroutine CheckPassiveSkill()
    {
        CommandCheckPassiveSkill command = new CommandCheckPassiveSkill();

        return StartCoroutine(command.GetRoutine(this));
    }
    #endregion
    #region SHORTCUT
    public Coroutine Hide(Action callbackOnFinish = null)
    {
        CommandHide command = new CommandHide();
        command.callbackOnFinish = callbackOnFinish;

        return StartCoroutine(command.GetRoutine(this));
    }

    /// <summary>
    /// Null arguments keep the mount or active skill already on the panel, so passing a null skill
    /// shows the last one again.
    /// </summary>
    public Coroutine Show(MountDetail mountDetail, ActiveSkillDetail skillDetail)
    {
        gameObject.SetActive(true);

        CommandShowActiveSkill command = new CommandShowActiveSkill();
        command.mountDetail = mountDetail;
        command.skillDetail = skillDetail;

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("MountSkillUp");
        }

        return StartCoroutine(command.GetRoutine(this));
    }

    /// <summary>
    /// Passive counterpart, with the same fallback on null arguments; CommandShowPassiveSkill does
    /// the check and the slide-in.
    /// </summary>
    public Coroutine Show(MountDetail mountDetail, PassiveSkillDetail skillDetail)
    {
        gameObject.SetActive(true);

        CommandShowPassiveSkill command = new CommandShowPassiveSkill();
        command.mountDetail = mountDetail;
        command.skillDetail = skillDetail;

        return StartCoroutine(command.GetRoutine(this));
    }

    /// <summary>
    /// Compares the active skill's current level with result.newLevel and shows its main stat at
    /// both levels.
    /// </summary>
    public void RefreshActiveSkill()
    {
        ActiveSkillDetail skillDetail = activeSkill;
        UpgradeActiveSkillMountResult result = activeSkillResult;

        skillController.imageIcon.sprite = skillDetail.myInfo.avatar;
        skillController.textLabel.text = string.Format("{0}", skillDetail.myInfo.myName);

        levelController.textValueCurrent.text = skillDetail.level.ToString();
        levelController.textValueEstimate.text = result.newLevel.ToString();

        soulStoneController.imageIcon.sprite = mountDetail.mySoulStoneInfo.icon;
        // Shows owned over needed soul stones, such as 30/60, and fills the bar by the same ratio,
        // 30 / 60 = 0.5.
        soulStoneController.textQuantity.text = string.Format("{0}/{1}", mountDetail.soulStone, UI.ActiveSkillView.GetSoulStoneAmountToUpgrade(skillDetail));
        soulStoneController.imageValue.fillAmount = (float)mountDetail.soulStone / (float)UI.ActiveSkillView.GetSoulStoneAmountToUpgrade(skillDetail);

        statController.textLabel.text = string.Format("{0} : ", UI.ActiveSkillView.GetMainStatName(skillDetail));
        // The {0:0} format rounds the stat to a whole number, so 12.6 shows as 13 followed by the
        // unit.
        statController.textValueCurrent.text = string.Format("{0:0} {1}", skillDetail.myInfo.GetMainValueDetail(skillDetail.level, mountDetail).value, UI.ActiveSkillView.GetMainStatUnit(skillDetail));
        statController.textValueEstimate.text = string.Format("{0:0} {1}", skillDetail.myInfo.GetMainValueDetail(result.newLevel, mountDetail).value, UI.ActiveSkillView.GetMainStatUnit(skillDetail));

        textCost.text = string.Format("{0}", UI.ActiveSkillView.GetGoldAmountToUpgrade(skillDetail));

        // A soul stone shortage disables submit, a gold shortage keeps it enabled so the click can
        // offer gold, and any other status disables it.
        switch (result.status)
        {
            case UpgradeActiveSkillMountResult.Status.NotEnoughSoulStone:
                buttonSubmit.interactable = false;
                break;
            case UpgradeActiveSkillMountResult.Status.NotEnoughGold:
                buttonSubmit.interactable = true;
                break;
            case UpgradeActiveSkillMountResult.Status.Successful:
                buttonSubmit.interactable = true;
                break;
            default:
                buttonSubmit.interactable = false;
                break;
        }
    }

    /// <summary>
    /// Mirror of RefreshActiveSkill, using the PassiveSkillView helpers and the passive result.
    /// </summary>
    public void RefreshPassiveSkill()
    {
        PassiveSkillDetail skillDetail = passiveSkill;
        UpgradePassiveSkillMountResult result = passiveSkillResult;

        skillController.imageIcon.sprite = skillDetail.myInfo.avatar;
        skillController.textLabel.text = string.Format("{0}", skillDetail.myInfo.myName);

        levelController.textValueCurrent.text = skillDetail.level.ToString();
        levelController.textValueEstimate.text = result.newLevel.ToString();

        soulStoneController.imageIcon.sprite = mountDetail.mySoulStoneInfo.icon;
        soulStoneController.textQuantity.text = string.Format("{0}/{1}", mountDetail.soulStone, UI.PassiveSkillView.GetSoulStoneAmountToUpgrade(skillDetail));
        // Casting the owned count to float is enough to avoid integer division, so 30 over 60
        // gives 0.5 rather than 0.
        soulStoneController.imageValue.fillAmount = (float)mountDetail.soulStone / UI.PassiveSkillView.GetSoulStoneAmountToUpgrade(skillDetail);

        statController.textLabel.text = string.Format("{0} : ", UI.PassiveSkillView.GetMainStatName(skillDetail));
        statController.textValueCurrent.text = string.Format("{0:0} {1}", skillDetail.myInfo.GetMainValueDetail(skillDetail.level, mountDetail).value, UI.PassiveSkillView.GetMainStatUnit(skillDetail));
        statController.textValueEstimate.text = string.Format("{0:0} {1}", skillDetail.myInfo.GetMainValueDetail(result.newLevel, mountDetail).value, UI.PassiveSkillView.GetMainStatUnit(skillDetail));

        textCost.text = string.Format("{0}", UI.PassiveSkillView.GetGoldAmountToUpgrade(skillDetail));

        switch (result.status)
        {
            case UpgradePassiveSkillMountResult.Status.NotEnoughSoulStone:
                buttonSubmit.interactable = false;
                break;
            case UpgradePassiveSkillMountResult.Status.NotEnoughGold:
                buttonSubmit.interactable = true;
                break;
            case UpgradePassiveSkillMountResult.Status.Successful:
                buttonSubmit.interactable = true;
                break;
            default:
                buttonSubmit.interactable = false;
                break;
        }
    }
    #endregion
    #region CLASSS
    [Serializable]
    public class CommandCheckActiveSkill
    {
        public UpgradeActiveSkillMountResult skillUpgradeResult;

        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            // The mount reports through OnFinish, and the routine polls every frame until a result
            // arrives.
            target.mountDetail.CheckUpgradeActiveSkill(target.activeSkill, OnFinish);

            yield return new WaitUntil(() => skillUpgradeResult != null);

            target.activeSkillResult = skillUpgradeResult;
            // Clearing the passive pair keeps the panel in active-skill mode for both submit and
            // the return from the shop.
            target.passiveSkill = null;
            target.passiveSkillResult = null;

            target.RefreshActiveSkill();
        }

        private void OnFinish(UpgradeActiveSkillMountResult result)
        {
            this.skillUpgradeResult = result;
        }
    }

    [Serializable]
    public class CommandCheckPassiveSkill
    {
        public UpgradePassiveSkillMountResult skillUpgradeResult;

        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            target.mountDetail.CheckUpgradePassiveSkill(target.passiveSkill, OnFinish);

            yield return new WaitUntil(() => skillUpgradeResult != null);

            target.passiveSkillResult = skillUpgradeResult;
            target.activeSkill = null;
            target.activeSkillResult = null;

            target.RefreshPassiveSkill();
        }

        private void OnFinish(UpgradePassiveSkillMountResult result)
        {
            this.skillUpgradeResult = result;
        }
    }

    [Serializable]
    public class CommandShowActiveSkill
    {
        public UpgradeActiveSkillMountResult skillUpgradeResult;
        public ActiveSkillDetail skillDetail;
        public MountDetail mountDetail;

        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            // Falls back to the panel's current mount and skill when the command was given none.
            target.mountDetail = mountDetail != null ? mountDetail : target.mountDetail;
            target.activeSkill = skillDetail != null ? skillDetail : target.activeSkill;

            target.mountDetail.CheckUpgradeActiveSkill(target.activeSkill, OnFinish);

            yield return new WaitUntil(() => skillUpgradeResult != null);

            target.activeSkillResult = skillUpgradeResult;
            target.passiveSkill = null;
            target.passiveSkillResult = null;

            // The panel is redrawn before the slide starts, so it enters already showing the new
            // values.
            target.gameObject.SetActive(true);
            target.RefreshActiveSkill();

            CommandTransitionIn moveIn = new CommandTransitionIn();
            // Runs the slide-in as a nested coroutine on the panel and waits for it to finish.
            yield return target.StartCoroutine(moveIn.GetRoutine(target));
        }

        private void OnFinish(UpgradeActiveSkillMountResult result)
        {
            this.skillUpgradeResult = result;
        }
    }

    [Serializable]
    public class CommandShowPassiveSkill
    {
        public UpgradePassiveSkillMountResult skillUpgradeResult;
        public PassiveSkillDetail skillDetail;
        public MountDetail mountDetail;

        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            target.mountDetail = mountDetail != null ? mountDetail : target.mountDetail;
            target.passiveSkill = skillDetail != null ? skillDetail : target.passiveSkill;

            target.mountDetail.CheckUpgradePassiveSkill(target.passiveSkill, OnFinishCheck);

            yield return new WaitUntil(() => skillUpgradeResult != null);

            target.passiveSkillResult = skillUpgradeResult;
            target.activeSkill = null;
            target.activeSkillResult = null;

            target.gameObject.SetActive(true);
            target.RefreshPassiveSkill();

            CommandTransitionIn moveIn = new CommandTransitionIn();
            yield return target.StartCoroutine(moveIn.GetRoutine(target));
        }

        private void OnFinishCheck(UpgradePassiveSkillMountResult result)
        {
            this.skillUpgradeResult = result;
        }
    }

    [Serializable]
    public class CommandTransitionIn
    {
        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            // The overlay layer stays visible while the panel slides up from 500 units below over
            // 0.4 seconds.
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            ST.SmartTweenDistanceXY moveIn = ST.SmartTween.TweenDistanceXY(target.transform);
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

        public IEnumerator GetRoutine(UIMountDetailSkillupController target)
        {
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            ST.SmartTweenDistanceXY moveOut = ST.SmartTween.TweenDistanceXY(target.transform);
            // Slides 500 units down over 0.4 seconds and leaves the panel object active.
            moveOut.toValue = new Vector2(0, -500);
            moveOut.duration = 0.4f;

            yield return moveOut.StartCoroutine(null);
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
            
            // Runs only after the slide has finished and the overlay is hidden, and only when a
            // callback was given to Hide.
            if (callbackOnFinish != null)
                callbackOnFinish();
        }
    }
    #endregion
}
