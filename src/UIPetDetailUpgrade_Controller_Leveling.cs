/*
 * Runs the feeding tab: any unlocked, unequipped pet other than the main one can be sacrificed, up
 * to five at a time, to give the main pet experience. AddPet and RemovePet change
 * selectionController.listPetSelected. StartCheckResult clears result, asks CheckLeveling for an
 * estimate and calls StartRefresh once it arrives. StartRefresh rebuilds the candidate list and
 * runs a full estimate only when something is selected. StartSubmit leads to Leveling, which waits
 * for the leveling callback, plays the sacrifice and experience animations, then resets, rechecks
 * and shrinks the panel. Awake wires the estimate controller's level-up callback to the upgrade
 * effect.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPetDetailUpgrade_Controller_Leveling : UIPetDetailUpgrade_Controller
{
    [Header("Leveling Controller")]
    public UIPetDetailUpgradeEstimate_Controller_Leveling estimateController;
    /// <summary>
    /// Holds the latest CheckLeveling estimate. StartCheckResult and StartReset null it. AddPet
    /// treats null as no estimate yet, while StartRefresh needs it filled.
    /// </summary>
    public LevelingPetResult result;

    protected override void Awake()
    {
        base.Awake();
        // Each level-up reported by the estimate controller plays the upgrade effect through
        // OnLevelUp.
        estimateController.callbackOnLevelUp = OnLevelUp;
    }

    public override IEnumerator Show(PetDetail setPetDetail)
    {
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("PetLeveling");
        }
        yield return base.Show(setPetDetail);
    }

    private void OnLevelUp()
    {
        StartUpgradeEffect();
    }

    protected override Coroutine StartSubmit()
    {
        if (result.status == LevelingPetResult.Status.NotEnoughGold)
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/NotEnoughGold"), Constant.kYes, Constant.kNo, StartShowPopupBuyGold);
            return null;
        }
        return StartLeveling();
    }

    protected override Coroutine StartAddPet(PetDetail petDetail)
    {
        return StartCoroutine(AddPet(petDetail));
    }

    public IEnumerator AddPet(PetDetail newPetDetail)
    {
        if (newPetDetail == null)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Please select Pettomon to sacrifice"));
            yield break;
        }
        if (selectionController.listPetSelected.Contains(newPetDetail))
        {
            yield break;
        }
        if (selectionController.listPetSelected.Count >= selectionController.maxAmount)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Can not sacrifice more Pettomon"));
            yield break;
        }
        //Limit reach the max level on leveling
        if (result != null && result.newLevel == petDetail.levelCap)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Can not sacrifice more Pettomon"));
            yield break;
        }
        selectionController.listPetSelected.Add(newPetDetail);
        yield return StartCheckResult(StartRefresh);
    }

    protected override Coroutine StartRemovePet(PetDetail petDetail)
    {
        return StartCoroutine(RemovePet(petDetail));
    }

    public IEnumerator RemovePet(PetDetail petDetail)
    {
        if (petDetail == null)
        {
            yield break;
        }
        if (!selectionController.listPetSelected.Contains(petDetail))
        {
            yield break;
        }
        selectionController.listPetSelected.Remove(petDetail);
        yield return StartCheckResult(StartRefresh);
    }

    protected override Coroutine StartCheckResult(Action callbackOnFinish)
    {
        // Result is cleared here, before the coroutine starts, so CheckResult's wait holds until
        // the new reply arrives. CheckResult itself does not clear it.
        result = null;
        return StartCoroutine(CheckResult(callbackOnFinish));
    }

    public IEnumerator CheckResult(Action callbackOnFinish)
    {
        petDetail.CheckLeveling(selectionController.listPetSelected, newResult =>
        {
            result = newResult;
        });
        yield return new WaitUntil(() => result != null);
        if (callbackOnFinish != null)
        {
            callbackOnFinish();
        }
        yield break;
    }

    public override void StartReset()
    {
        // Because result is nulled, StartCheckResult must run before the next StartRefresh reads
        // result.status, as Leveling does.
        result = null;
        textGuide.gameObject.SetActive(true);
        buttonAccept.gameObject.SetActive(true);
        buttonAccept.interactable = false;
        panelMain.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SmartTween.GetRectTransformSize(panelMain).y);
        selectionController.StartReset();
        estimateController.ResetData();
    }

    public override void StartRefresh()
    {
        panelMain.gameObject.SetActive(true);
        StartRefreshListPetDetail();
        GetScrollviewController().StartChange(listPetDetailAll, false);
        // Feeding always allows at most five sacrifices, whatever the main pet.
        selectionController.maxAmount = 5;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
        // With nothing selected, the estimate controller gets a null result and only Refresh,
        // which shows the pet as it is. Estimate runs only for a non-empty selection.
        if (selectionController.listPetSelected.Count > 0)
        {
            estimateController.petDetail = petDetail;
            estimateController.listPetSelected = selectionController.listPetSelected;
            estimateController.result = result;
            estimateController.Estimate();
        }
        else
        {
            estimateController.petDetail = petDetail;
            estimateController.result = null;
            estimateController.Refresh();
        }
        // NotEnoughGold keeps the button on so StartSubmit can offer gold. Every other non-success
        // status disables it.
        switch (result.status)
        {
            case LevelingPetResult.Status.NotEnoughGold:
                buttonAccept.interactable = true;
                break;
            case LevelingPetResult.Status.Successful:
                buttonAccept.interactable = true;
                break;
            default:
                buttonAccept.interactable = false;
                break;
        }
    }

    public override void StartShowPetSelection()
    {
        selectionController.maxAmount = 5;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
    }

    public override void StartShowEstimateController()
    {
        if (selectionController.listPetSelected.Count > 0)
        {
            estimateController.petDetail = petDetail;
            estimateController.listPetSelected = selectionController.listPetSelected;
            estimateController.result = result;
            estimateController.Estimate();
        }
        else
        {
            estimateController.petDetail = petDetail;
            estimateController.result = null;
            estimateController.Refresh();
        }
    }

    public override void StartRefreshListPetDetail()
    {
        // Unlike evolution, candidates of any evolution level qualify. The equipped, main and
        // locked pets are still excluded, and the list is sorted by evolution level, then level,
        // descending.
        IOrderedEnumerable<PetDetail> listOrdered = from item in DataManager.Instance.petData.listPetDetail where item != DataManager.Instance.petData.currentPetOnLeftDetail && item != DataManager.Instance.petData.currentPetOnRightDetail && item != petDetail && item.isLocked == false orderby item.levelEvolution descending, item.level descending select item;
        listPetDetailAll = listOrdered.ToList<PetDetail>();
        listPetDetailAll.RemoveAll(item => { return selectionController.listPetSelected.Contains(item); });
        // Pads the list with nulls to at least 20 entries; AddPet answers a null pick with the
        // select-a-pet toast.
        while (listPetDetailAll.Count < 20)
        {
            listPetDetailAll.Add(null);
        }
    }

    public Coroutine StartLeveling()
    {
        return StartCoroutine(Leveling());
    }

    public IEnumerator Leveling()
    {
        WSError error = null;
        // The Leveling callback reports a status and an error instead of a result object, so
        // hasResult marks its arrival.
        LevelingPetResult.Status status = LevelingPetResult.Status.Unknown;
        bool hasResult = false;
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        textGuide.gameObject.SetActive(false);
        estimateController.Refresh();
        yield return Yielders.Get(0.5f);
        // The panel grows to 480 over 0.4 s. resize.Reverse later shrinks it back after the reset.
        ST.SmartTweenHeight resize = SmartTween.TweenSizeY(panelMain);
        resize.toValue = 480;
        resize.duration = 0.4f;
        yield return resize.StartCoroutine(this);
        // Captured before Leveling changes the pet, as the starting point of the animation. The
        // float casts avoid integer division: exp 30 of expLimit 120 gives 0.25, not 0.
        float fromGainRate = (float)petDetail.exp / (float)petDetail.expLimit;
        int fromLevel = petDetail.level;
        petDetail.Leveling(selectionController.listPetSelected, (newStatus, newError) =>
        {
            status = newStatus;
            error = newError;
            hasResult = true;
        });
        yield return new WaitUntil(() => hasResult == true);
        if (status == LevelingPetResult.Status.Successful)
        {
            // Mission progress adds one per sacrificed pet, counted before SacrificePet runs.
            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.FeedPet, selectionController.listPetSelected.Count);
            MainMenuScreenController.instance.UpdateCashValue();
            yield return selectionController.StartCoroutine(selectionController.SacrificePet());
            yield return estimateController.Animate(fromGainRate, fromLevel);
            // Here result is the estimate taken before submitting. If it predicted a higher level,
            // there is an extra 0.8 s pause after the animation.
            if (fromLevel < result.newLevel)
            {
                yield return new WaitForSeconds(0.8f);
            }
            // StartReset nulls result and clears the selection. StartCheckResult is not awaited,
            // so the re-estimate and refresh run while the panel shrinks back.
            StartReset();
            StartCheckResult(StartRefresh);
            yield return resize.Reverse.StartCoroutine(this);
        }
        else
        {
            // On failure only the error popup appears. The panel keeps its expanded height, the
            // guide text stays hidden and the selection is kept.
            PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kOk);
        }
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
    }
}
