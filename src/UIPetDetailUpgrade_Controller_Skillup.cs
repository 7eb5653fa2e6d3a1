/*
 * Runs the passive-skill upgrade tab, where one pet of the main pet's type is sacrificed to raise
 * one of its passive skills. Small command objects carry the flow. CommandShow resets the panel,
 * stores the pet and skill, fetches an estimate and slides the panel in. CommandCheckResult asks
 * CheckUpgradePassiveSkill for an estimate, waits until result is set, then calls StartRefresh.
 * CommandUpgrade calls UpgradePassiveSkill, and once its callback picks a success or failure
 * routine, runs that routine on this controller. The commands share petDetail, skillDetail, result
 * and selectionController.listPetSelected.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPetDetailUpgrade_Controller_Skillup : UIPetDetailUpgrade_Controller
{
    [Header("Upgrade Controller")]
    public UIPetDetailUpgradeEstimate_Controller_Skillup estimateController;
    public PassiveSkillDetail skillDetail;
    /// <summary>
    /// Written only by CommandCheckResult's callback; the upgrade reply is not stored here.
    /// StartRefresh and StartSubmit read its status.
    /// </summary>
    public UpgradePassiveSkillPetResult result;

    protected override Coroutine StartAddPet(PetDetail petDetail)
    {
        // A null slot is ignored without a toast. A full selection gives the limit toast, and
        // StartRefresh sets that limit to 1.
        if (petDetail == null)
        {
            return null;
        }
        if (selectionController.listPetSelected.Count >= selectionController.maxAmount)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Can not sacrifice more Pettomon"));
            return null;
        }
        selectionController.listPetSelected.Add(petDetail);
        // Started without being returned, so StartAddPet always gives the caller null while the
        // estimate and refresh run on their own.
        StartCheckResult(StartRefresh);
        return null;
    }

    protected override Coroutine StartRemovePet(PetDetail petDetail)
    {
        if (petDetail == null)
        {
            return null;
        }
        // Removing a pet that is not in the list leaves the list unchanged, but the estimate is
        // rechecked either way.
        selectionController.listPetSelected.Remove(petDetail);
        return StartCheckResult(StartRefresh);
    }

    protected override Coroutine StartSubmit()
    {
        if (result.status == UpgradePassiveSkillPetResult.Status.NotEnoughGold)
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/NotEnoughGold"), Constant.kYes, Constant.kNo, StartShowPopupBuyGold);
            return null;
        }
        // A new command per submit holds the target and the routine chosen by the upgrade
        // callback.
        var command = new CommandUpgrade();
        return StartCoroutine(command.GetRoutine(this));
    }

    protected override Coroutine StartCheckResult(Action callbackOnFinish)
    {
        var command = new CommandCheckResult();
        command.callbackOnFinish = callbackOnFinish;
        return StartCoroutine(command.GetRoutine(this));
    }

    public override void StartReset()
    {
        textGuide.gameObject.SetActive(true);
        buttonAccept.gameObject.SetActive(true);
        buttonAccept.interactable = false;
        panelMain.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SmartTween.GetRectTransformSize(panelMain).y);
        selectionController.StartReset();
    }

    public override void StartRefresh()
    {
        panelMain.gameObject.SetActive(true);
        StartRefreshListPetDetail();
        GetScrollviewController().StartChange(listPetDetailAll, false);
        // A skill upgrade takes at most one sacrifice pet.
        selectionController.maxAmount = 1;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
        estimateController.petDetail = petDetail;
        // The selection list is passed by reference, along with the skill being upgraded and the
        // current estimate.
        estimateController.listPetselected = selectionController.listPetSelected;
        estimateController.skillDetail = skillDetail;
        estimateController.result = result;
        estimateController.Refresh();
        // NotEnoughGold keeps the button enabled so StartSubmit can show the buy-gold dialog.
        switch (result.status)
        {
            case UpgradePassiveSkillPetResult.Status.NotEnoughGold:
                buttonAccept.interactable = true;
                break;
            case UpgradePassiveSkillPetResult.Status.Successful:
                buttonAccept.interactable = true;
                break;
            default:
                buttonAccept.interactable = false;
                break;
        }
    }

    public override void StartRefreshListPetDetail()
    {
        // Candidates must share the main pet's petType and exclude the equipped, main and locked
        // pets. Chosen pets are removed, and the list is padded with nulls to 20: 4 matches get 16
        // nulls.
        var listOrdered = from item in DataManager.Instance.petData.listPetDetail where item != DataManager.Instance.petData.currentPetOnLeftDetail && item != DataManager.Instance.petData.currentPetOnRightDetail && item != petDetail && item.isLocked == false && item.petType == petDetail.petType orderby item.levelEvolution descending, item.level descending select item;
        listPetDetailAll = listOrdered.ToList<PetDetail>();
        listPetDetailAll.RemoveAll(item => { return selectionController.listPetSelected.Contains(item); });
        while (listPetDetailAll.Count < 20)
        {
            listPetDetailAll.Add(null);
        }
    }

    public override void StartShowEstimateController()
    {
        selectionController.maxAmount = 1;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
    }

    public override void StartShowPetSelection()
    {
        estimateController.petDetail = petDetail;
        estimateController.listPetselected = selectionController.listPetSelected;
        estimateController.skillDetail = skillDetail;
        estimateController.result = result;
        estimateController.Refresh();
    }

    /// <summary>
    /// The GameObject is activated before the coroutine starts, since Unity cannot start a
    /// coroutine on an inactive object. The returned Coroutine ends after the slide-in.
    /// </summary>
    public Coroutine Show(PetDetail petDetail, PassiveSkillDetail skillDetail)
    {
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("PetSkillUp");
        }
        gameObject.SetActive(true);
        var command = new CommandShow();
        command.petDetail = petDetail;
        command.skillDetail = skillDetail;
        return StartCoroutine(command.GetRoutine(this));
    }

    public class CommandCheckResult
    {
        public Action callbackOnFinish;
        /// <summary>
        /// Set when GetRoutine starts, so OnFinish can store the estimate on the controller.
        /// </summary>
        private UIPetDetailUpgrade_Controller_Skillup target;

        public IEnumerator GetRoutine(UIPetDetailUpgrade_Controller_Skillup target)
        {
            this.target = target;
            target.petDetail.CheckUpgradePassiveSkill(target.skillDetail, target.selectionController.listPetSelected, OnFinish);
            yield return new WaitUntil(() => target.result != null);
            if (callbackOnFinish != null)
            {
                callbackOnFinish();
            }
            yield break;
        }

        private void OnFinish(UpgradePassiveSkillPetResult result)
        {
            target.result = result;
        }
    }

    [Serializable]
    public class CommandShow
    {
        public PetDetail petDetail;
        public PassiveSkillDetail skillDetail;
        public Action callbackOnBack;

        public IEnumerator GetRoutine(UIPetDetailUpgrade_Controller_Skillup target)
        {
            // Order matters: reset first, then store the pet and skill, because StartCheckResult
            // and StartRefresh read them.
            target.StartReset();
            target.petDetail = petDetail;
            target.skillDetail = skillDetail;
            // The slide starts at -1000 and takes 0.4 s. It is prepared before the estimate fetch
            // but played only after the panel is activated.
            ST.SmartTweenDistanceY transition = SmartTween.TweenDistanceY(target.panelMain);
            transition.fromValue = -1000;
            transition.duration = 0.4f;
            transition.Ready();
            yield return target.StartCheckResult(target.StartRefresh);
            // The overlay covers only the slide-in and is hidden once the guide text starts
            // flashing.
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            target.panelMain.gameObject.SetActive(true);
            yield return transition.StartCoroutine(target);
            target.StartFlashTextGuide();
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
            yield break;
        }
    }

    [Serializable]
    public class CommandUpgrade
    {
        private UIPetDetailUpgrade_Controller_Skillup target;
        /// <summary>
        /// Stays null until OnFinish picks a routine; GetRoutine polls for it each frame.
        /// </summary>
        private IEnumerator routineResult;

        public IEnumerator GetRoutine(UIPetDetailUpgrade_Controller_Skillup target)
        {
            this.target = target;
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
            target.petDetail.UpgradePassiveSkill(target.skillDetail, target.selectionController.listPetSelected, OnFinish);
            // If UpgradePassiveSkill never calls back, this loop keeps running and the overlay
            // stays visible.
            while (routineResult == null)
            {
                yield return null;
            }
            // The chosen routine runs on the controller because this command is a plain class and
            // cannot start coroutines itself.
            yield return target.StartCoroutine(routineResult);
            ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
            yield break;
        }

        public void OnFinish(UpgradePassiveSkillPetResult result)
        {
            // Only the status decides the routine; target.result keeps the estimate taken before
            // the upgrade.
            if (result.status == UpgradePassiveSkillPetResult.Status.Successful)
            {
                routineResult = GetRoutineSuccess();
            }
            else
            {
                routineResult = GetRoutineFailed(result);
            }
        }

        private IEnumerator GetRoutineSuccess()
        {
            target.textGuide.gameObject.SetActive(false);
            target.buttonAccept.gameObject.SetActive(false);
            ST.SmartTweenHeight resize = SmartTween.TweenSizeY(target.panelMain);
            // The panel grows to 565 over 0.4 s. resize.Reverse at the end shrinks it back after
            // the reset.
            resize.toValue = 565;
            resize.duration = 0.4f;
            yield return resize.StartCoroutine(target);
            yield return target.selectionController.StartCoroutine(target.selectionController.SacrificePet());
            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.UpgradeSkillPet, 1);
            MainMenuScreenController.instance.UpdateCashValue();
            yield return target.StartUpgradeEffect();
            target.StartReset();
            // Started without waiting, so the new estimate and refresh run while the panel
            // shrinks.
            target.StartCheckResult(target.StartRefresh);
            yield return resize.Reverse.StartCoroutine(target);
            yield break;
        }

        private IEnumerator GetRoutineFailed(UpgradePassiveSkillPetResult result)
        {
            // Every non-successful status shows the not-enough-gold toast.
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("Error/NotEnoughGold"));
            yield break;
        }
    }
}
