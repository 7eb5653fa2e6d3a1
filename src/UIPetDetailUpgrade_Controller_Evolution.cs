/*
 * Runs the evolution tab of the pet upgrade panel. The player picks sacrifice pets that have the
 * same evolution level as the main pet, and every change asks for a new evolve estimate. AddPet
 * and RemovePet edit selectionController.listPetSelected, then StartCheckResult runs CheckResult,
 * which clears result, waits for CheckEvolve's callback and calls StartRefresh. StartRefresh
 * rebuilds the candidate list, passes the shared list and result to the selection and estimate
 * controllers, and sets the accept button. StartSubmit either offers gold or runs Submit, which
 * waits on Evolve, plays the animations and fires callbackOnEvolved.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPetDetailUpgrade_Controller_Evolution : UIPetDetailUpgrade_Controller
{
    [Header("Evolution Controller")]
    public UIPetDetailUpgradeEstimate_Controller_Evolution estimateController;
    /// <summary>
    /// Holds the latest CheckEvolve estimate, and is null while a check is pending. StartRefresh
    /// and StartSubmit read its status, so they must run only after CheckResult has filled it.
    /// </summary>
    public EvolvePetResult result;
    public Image imageDivider;

    /// <summary>
    /// Invoked once, at the end of a successful Submit, after mission progress, the cash display
    /// and the selection reset.
    /// </summary>
    public Action callbackOnEvolved;

    public override IEnumerator Show(PetDetail setPetDetail)
    {
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("PetEvolution");
        }
        yield return base.Show(setPetDetail);
        // Submit hides the divider after an evolution, so showing the panel again turns it back
        // on.
        imageDivider.enabled = true;
    }

    protected override Coroutine StartAddPet(PetDetail petDetail)
    {
        return StartCoroutine(AddPet(petDetail));
    }

    public IEnumerator AddPet(PetDetail petDetail)
    {
        // A null slot (one of the padding entries) gives a toast and a pet already chosen is
        // ignored silently. A full selection also gives a toast: maxAmount equals the main pet's
        // levelEvolution, so at level 2 with two pets chosen a third is rejected.
        if (petDetail == null)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Please select Pettomon to sacrifice"));
            yield break;
        }
        if (selectionController.listPetSelected.Contains(petDetail))
        {
            yield break;
        }
        if (selectionController.listPetSelected.Count >= selectionController.maxAmount)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/Can not sacrifice more Pettomon"));
            yield break;
        }
        selectionController.listPetSelected.Add(petDetail);
        yield return StartCheckResult(StartRefresh);
    }

    protected override Coroutine StartRemovePet(PetDetail petDetail)
    {
        return StartCoroutine(RemovePet(petDetail));
    }

    public IEnumerator RemovePet(PetDetail newPetDetail)
    {
        if (newPetDetail == null)
        {
            yield break;
        }
        if (!selectionController.listPetSelected.Contains(newPetDetail))
        {
            yield break;
        }
        // Removing a pet reruns the check so the estimate and the accept button match the shorter
        // list.
        selectionController.listPetSelected.Remove(newPetDetail);
        yield return StartCheckResult(StartRefresh);
    }

    protected override Coroutine StartSubmit()
    {
        // Not enough gold opens a dialog whose confirm action opens the gold purchase popup, and
        // returns null so no coroutine starts.
        if (result.status == EvolvePetResult.Status.NotEnoughGold)
        {
            PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/NotEnoughGold"), Constant.kYes, Constant.kNo, StartShowPopupBuyGold);
            return null;
        }
        return StartCoroutine(Submit());
    }

    public IEnumerator Submit()
    {
        // This local shadows the result field. The field keeps the pre-submit estimate while this
        // waits for the Evolve reply.
        EvolvePetResult result = null;
        List<PetDetail> ListPetSelected = selectionController.listPetSelected;
        // The overlay stays up for the whole sequence and is hidden at the end on both success and
        // failure.
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        estimateController.StartShow();
        // Captured before Evolve changes the pet, so the estimate animation can start from the old
        // evolution level and level cap.
        var fromLevelEvolution = petDetail.levelEvolution;
        var fromMaxLevel = petDetail.levelCap;
        petDetail.Evolve(ListPetSelected, newResult =>
        {
            result = newResult;
        });
        yield return new WaitUntil(() => result != null);
        if (result.status == EvolvePetResult.Status.Successful)
        {
            textGuide.gameObject.SetActive(false);
            buttonAccept.gameObject.SetActive(false);
            // The panel grows to 565 over 0.4 s for the animation. The same tween is reused below
            // to shrink it from its current height to 420.
            ST.SmartTweenHeight resize = SmartTween.TweenSizeY(panelMain);
            resize.toValue = 565;
            resize.duration = 0.4f;
            yield return resize.StartCoroutine(this);

            yield return selectionController.StartCoroutine(selectionController.SacrificePet());
            // The estimate controller gets the actual Evolve outcome, replacing the pre-check,
            // before it animates.
            estimateController.result = result;
            yield return estimateController.Animate(fromLevelEvolution, fromMaxLevel);

            selectionController.gameObject.SetActive(false);
            imageDivider.enabled = false;
            resize.fromValue = panelMain.rect.height;
            resize.toValue = 420;
            yield return resize.StartCoroutine(this);

            StartUpgradeEffect();
            yield return Yielders.Get(0.2f);

            DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.EvolvePet, 1);
            MainMenuScreenController.instance.UpdateCashValue();
            selectionController.StartReset();
            if (callbackOnEvolved != null)
            {
                callbackOnEvolved();
            }
        }
        // On a failed status none of the cleanup above runs; only the overlay is hidden.
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        yield break;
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
        // A pet at evolution level 3 accepts three sacrifices.
        selectionController.maxAmount = petDetail.levelEvolution;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
        estimateController.petDetail = petDetail;
        estimateController.listPetSelected = selectionController.listPetSelected;
        estimateController.result = result;
        estimateController.Estimate();
        // NotEnoughGold still enables the button so StartSubmit can offer gold. Every other
        // non-success status disables it.
        switch (result.status)
        {
            case EvolvePetResult.Status.Successful:
                buttonAccept.interactable = true;
                break;
            case EvolvePetResult.Status.NotEnoughGold:
                buttonAccept.interactable = true;
                break;
            default:
                buttonAccept.interactable = false;
                break;
        }
    }

    public override void StartShowPetSelection()
    {
        selectionController.maxAmount = petDetail.levelEvolution;
        selectionController.petDetailMain = petDetail;
        selectionController.StartRefresh();
    }

    public override void StartShowEstimateController()
    {
        estimateController.petDetail = petDetail;
        estimateController.listPetSelected = selectionController.listPetSelected;
        estimateController.result = result;
        estimateController.Estimate();
    }

    public override void StartRefreshListPetDetail()
    {
        // Candidates exclude the left and right equipped pets, the main pet and locked pets, and
        // must share the main pet's evolution level. They are sorted by evolution level, then by
        // level, both descending.
        IOrderedEnumerable<PetDetail> listOrdered = from item in DataManager.Instance.petData.listPetDetail where item != DataManager.Instance.petData.currentPetOnLeftDetail && item != DataManager.Instance.petData.currentPetOnRightDetail && item != petDetail && item.isLocked == false && item.levelEvolution == petDetail.levelEvolution orderby item.levelEvolution descending, item.level descending select item;
        listPetDetailAll = listOrdered.ToList<PetDetail>();
        listPetDetailAll.RemoveAll(item => { return selectionController.listPetSelected.Contains(item); });
        // Pads the list with nulls to at least 20 entries for the scroll view. With 7 candidates,
        // 13 nulls are added.
        while (listPetDetailAll.Count < 20)
        {
            listPetDetailAll.Add(null);
        }
    }

    protected override Coroutine StartCheckResult(Action callbackOnFinish)
    {
        return StartCoroutine(CheckResult(callbackOnFinish));
    }

    public IEnumerator CheckResult(Action callbackOnFinish)
    {
        // Clearing first makes the wait below hold until this query's callback arrives, rather
        // than passing on the previous result.
        result = null;
        petDetail.CheckEvolve(selectionController.listPetSelected, newResult =>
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
}
