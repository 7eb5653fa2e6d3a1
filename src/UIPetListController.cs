/*
 * Runs the pet list screen: a pooled scroll view of the pets not equipped, plus a left and a right
 * equipped slot, all read from DataManager.Instance.petData. Show and hide coroutines start many
 * tweens side by side and only wait the shared 0.4 s duration, so the overlay layer is on just for
 * that span. A non-null behaviorChangePet marks "change mode", entered from a slot's change
 * button. In that mode a tap on a list pet equips it into petUsingActive's side, while the close
 * button or back key only leaves the mode. Each show registers OnClickButtonClose as the back key
 * callback, and every path that leaves the screen removes it first.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PoolManager = PathologicalGames.PoolManager;
using I2.Loc;

public class UIPetListController : MonoBehaviour
{
    [Header("[Setup]")]
    public  UIPetScrollViewController   scrollviewControllerPrefab;
    /// <summary>
    /// Its material's _FlashAmount is pulsed by FlashBackground, and its transform is slid
    /// vertically by the show and hide routines.
    /// </summary>
    public  Image                       scrollviewControllerHolder;

    public  UIPetListBackgroundController   backgroundController;
    /// <summary>
    /// Holds the petLeft and petRight slots; Awake routes both slots' callbacks to the same
    /// handlers, and the slot passed in tells them apart.
    /// </summary>
    public  UIPetUsingListController        groupPetUsingController;

    public Button   buttonClose;
    /// <summary>
    /// Shown only in change mode and moved to last sibling, so everything but the chosen slot is
    /// drawn beneath it.
    /// </summary>
    public Image    imageDark;
    /// <summary>
    /// Visible only in change mode; its alpha is pulsed by FadeText.
    /// </summary>
    public Text     textGuide;

    public CanvasGroup canvasGroup;

    public Slider slider;

    [Header("[Debug]")]
    public  UIPetScrollViewController   scrollviewController;
    /// <summary>
    /// The slot picked by the latest ChangePet; SelectPet reads its side to decide which slot to
    /// fill.
    /// </summary>
    public  UIPetUsingController        petUsingActive;
    /// <summary>
    /// ChangePet finishes after one frame, but this handle stays non-null until StopChangePet
    /// clears it, so it serves as the change-mode flag every click handler checks.
    /// </summary>
    public  Coroutine                   behaviorChangePet;
    /// <summary>
    /// Keeps the exact enumerator passed to StartCoroutine so StopFlash can stop that same running
    /// loop.
    /// </summary>
    public  IEnumerator                 behaviorFlashList;
    /// <summary>
    /// Set by the manager's StartShow and invoked by OnClickButtonClose right after the hide
    /// starts, without waiting for it to finish.
    /// </summary>
    public  System.Action               callbackOnClose;

    public void Awake()
    {
        // Starts with no flash tint; FlashBackground later animates this between 0 and 0.2.
        scrollviewControllerHolder.material.SetFloat("_FlashAmount", 0.0f);
        // Invisible and not clickable until a show routine sets alpha to 1 and enables raycasts.
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;

        // Deactivating and then reactivating runs the group's OnDisable and OnEnable handlers, if
        // it has any, while it is active in the hierarchy.
        groupPetUsingController.gameObject.SetActive(false);
        groupPetUsingController.gameObject.SetActive(true);

        groupPetUsingController.petLeft.callbackOnClickView = OnClickPetUsing;
        groupPetUsingController.petRight.callbackOnClickView = OnClickPetUsing;

        groupPetUsingController.petLeft.callbackOnClickChange = OnClickButtonChangePet;
        groupPetUsingController.petRight.callbackOnClickChange = OnClickButtonChangePet;

        textGuide.gameObject.SetActive(false);
    }

    /// <summary>
    /// The list drops the two equipped pets by reference, then sorts by levelEvolution descending
    /// and level descending. Example: (evo 2, lvl 5), (evo 3, lvl 1), (evo 2, lvl 9) become (3,1),
    /// (2,9), (2,5).
    /// </summary>
    public void Refresh()
    {
        var linqPetDetailAll = DataManager.Instance.petData.listPetDetail
            .Where(item => item != DataManager.Instance.petData.currentPetOnLeftDetail && item != DataManager.Instance.petData.currentPetOnRightDetail)
            .OrderByDescending(item => item.levelEvolution)
            .ThenByDescending(item => item.level);
        // ToList runs the deferred query now, so the list reflects the equip state at this moment.
        var listPetDetailAll = linqPetDetailAll.ToList();

        // Spawns the scroll view only if it is not already present, so StartChange always has a
        // target.
        RefreshScrollviewController();
        scrollviewController.StartChange(listPetDetailAll, true);

        StartRefreshPetUsing();
    }

    public void StartRefreshPetUsing()
    {
        groupPetUsingController.petLeft.data.petDetail = DataManager.Instance.petData.currentPetOnLeftDetail;
        groupPetUsingController.petLeft.Refresh();

        groupPetUsingController.petRight.data.petDetail = DataManager.Instance.petData.currentPetOnRightDetail;
        groupPetUsingController.petRight.Refresh();
    }

    public void OnClickButtonExpand()
    {
        StartExpand();
    }

    /// <summary>
    /// In change mode, StartSelectPet runs SelectPet up to its first yield, so the equip request is
    /// sent before StopChangePet tears the mode down. Outside change mode the tap opens the pet
    /// detail screen.
    /// </summary>
    public void OnClickPet(PetDetail petDetail)
    {
        if (petDetail == null)
            return;

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet is clicked :" + petDetail.id);

        if (behaviorChangePet != null)
        {
            StartSelectPet(petDetail);

            StopChangePet();
            StopFlash();
        }
        else
        {
            StartShowPet(petDetail);
        }
    }

    /// <summary>
    /// An empty slot tapped outside change mode enters change mode for that slot. Otherwise the
    /// equipped pet's detail opens, and taps during change mode are ignored.
    /// </summary>
    public void OnClickPetUsing(UIPetUsingController petUsing)
    {
        if (petUsing.data.isEmpty && behaviorChangePet == null)
        {
            OnClickButtonChangePet(petUsing);
            return;
        }

        if (petUsing.data.petDetail == null)
            return;

        if (behaviorChangePet != null)
            return;

        StartShowPet(petUsing.data.petDetail);
    }

    /// <summary>
    /// Toggles change mode. While it is active, only a slot whose own behaviorChange is set reacts:
    /// an empty one just cancels, and a filled one cancels and unequips its pet. Taps on the other
    /// slot do nothing.
    /// </summary>
    public void OnClickButtonChangePet(UIPetUsingController petUsingController)
    {
        if (behaviorChangePet == null)
        {
            StartChangePet(petUsingController);
            StartFlash();
        }
        else
        {
            if (petUsingController.behaviorChange != null)
            {
                if (petUsingController.data.isEmpty)
                {
                    StopChangePet();
                    StopFlash();
                }
                else
                {
                    StopFlash();
                    StopChangePet();
                    StartRemovePet(petUsingController.data.petDetail);
                }
            }
        }
    }

    #region PetFakeService
    /// <summary>
    /// Same as the change-mode branch of OnClickPet, but passes isFakeService = true to the data
    /// layer; outside change mode a tap does nothing.
    /// </summary>
    public void OnClickPetFake(PetDetail petDetail)
    {
        if (petDetail == null)
            return;

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet is clicked :" + petDetail.id);

        if (behaviorChangePet != null)
        {
            StartSelectPet(petDetail, true);

            StopChangePet();
            StopFlash();
        }
    }
    #endregion

    /// <summary>
    /// Because the back key also lands here, in change mode it only cancels the mode and keeps the
    /// screen open.
    /// </summary>
    public void OnClickButtonClose()
    {
        if (behaviorChangePet != null)
        {
            StopFlash();
            StopChangePet();
        }
        else
        {
            // Unregisters this screen's back callback before leaving, balancing the registration
            // in StartShow.
            PressBackKeyController.instance.RemoveCurrentCallback();
            StartHide();

            if (callbackOnClose != null)
            {
                callbackOnClose();
            }
        }
    }

    public void OnClickButtonPettodex()
    {
        StartShowPettodex();
    }

    //[0] Animation================================================================================
    public Coroutine StartShow(bool isFromPetDetail = false)
    {
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("PetList");
        }
        
        PressBackKeyController.instance.RegisterNewCallback(OnClickButtonClose);

        if (!isFromPetDetail)
        {
            return StartCoroutine(ShowFromMainMenu());
        }
        else
        {
            return StartCoroutine(ShowFromPetDetail());
        }
    }

    /// <summary>
    /// Builds the same sorted list as Refresh but calls StartShow on the scroll view instead of
    /// StartChange. The slots fly in from (±500, 100) at 3x scale and zero alpha, and the
    /// background grows from 0.9 scale and a transparent color.
    /// </summary>
    public IEnumerator ShowFromMainMenu()
    {
        var duration = 0.4f;

        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        
        var linqPetDetailAll = DataManager.Instance.petData.listPetDetail
            .Where(item => item != DataManager.Instance.petData.currentPetOnLeftDetail && item != DataManager.Instance.petData.currentPetOnRightDetail)
            .OrderByDescending(item => item.levelEvolution)
            .ThenByDescending(item => item.level);
        var listPetDetailAll = linqPetDetailAll.ToList();

        RefreshScrollviewController();
        scrollviewController.StartShow(listPetDetailAll, true);

        StartRefreshPetUsing();

        #region Background
        var transitionBackground = new UIPetListBackgroundController.CommandTransition();
        transitionBackground.fromScale = new Vector2(0.9f, 0.9f);
        transitionBackground.duration = duration;
        transitionBackground.fromColor = new Color(0f, 0f, 0f, 0f);
        StartCoroutine(transitionBackground.GetRoutine(backgroundController));
        #endregion

        #region Settings
        var transitionSlotA = new UIPetUsingController.CommandTransition();
        transitionSlotA.fromPosition = new Vector2(-500f, 100f);
        transitionSlotA.fromScale = new Vector2(3f, 3f);
        transitionSlotA.fromAlpha = 0f;
        transitionSlotA.duration = duration;
        StartCoroutine(transitionSlotA.GetRoutine(groupPetUsingController.petLeft));

        var transitionSlotB = new UIPetUsingController.CommandTransition();
        transitionSlotB.fromPosition = new Vector2(500f, 100f);
        transitionSlotB.fromScale = new Vector2(3f, 3f);
        transitionSlotB.fromAlpha = 0f;
        transitionSlotB.duration = duration;
        StartCoroutine(transitionSlotB.GetRoutine(groupPetUsingController.petRight));
        #endregion

        #region Scrollview
        // Slides the scroll view holder up from 500 units below its resting place.
        var transitionScrollView = SmartTween.TweenDistanceY(scrollviewControllerHolder.transform);
        transitionScrollView.fromValue = -500f;
        transitionScrollView.duration = duration;
        transitionScrollView.StartCoroutine(this);
        #endregion

        #region Button
        var scaleButton = SmartTween.TweenScaleXY(buttonClose.transform);
        scaleButton.fromValue = new Vector2(0f, 0f);
        scaleButton.toValue = new Vector2(1f, 1f);
        scaleButton.duration = duration;
        scaleButton.StartCoroutine(this);
        #endregion

        #region Animate
        //***PET
        var animateSlotA = new UIPetUsingController.CommandAnimate();
        animateSlotA.toPosition = new Vector2(0f, 20f);
        animateSlotA.duration = 3f;
        StartCoroutine(animateSlotA.GetRoutine(groupPetUsingController.petLeft));

        //***PET
        var animateSlotB = new UIPetUsingController.CommandAnimate();
        animateSlotB.toPosition = new Vector2(0f, 20f);
        animateSlotB.duration = 3f;
        StartCoroutine(animateSlotB.GetRoutine(groupPetUsingController.petRight));

        //***CLOUD
        var moveCloud = new UIPetListBackgroundController.CommandMoveCloudAll();
        moveCloud.duration = 3f;
        moveCloud.fromPosition = new Vector2(-40f, 0);
        moveCloud.toPosition = new Vector2(40f, 0);
        StartCoroutine(moveCloud.GetRoutine(backgroundController));
        #endregion

        // Waiting the same 0.4 s as the tweens keeps the overlay layer on until they settle.
        yield return Yielders.Get(duration);
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
    }

    /// <summary>
    /// Mirrors HideToPetDetail: the slots grow from scale 0 at (200, -50) and (-200, -50), and the
    /// background shrinks from 1.5. It uses Refresh, so the scroll view gets StartChange, and it
    /// does not move the clouds.
    /// </summary>
    public IEnumerator ShowFromPetDetail()
    {
        var duration = 0.4f;

        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;

        Refresh();

        #region Background
        var transitionBackground = new UIPetListBackgroundController.CommandTransition();
        transitionBackground.fromScale = new Vector2(1.5f, 1.5f);
        transitionBackground.fromColor = new Color(0f, 0f, 0f, 0f);
        transitionBackground.duration = duration;
        StartCoroutine(transitionBackground.GetRoutine(backgroundController));
        #endregion

        #region Settings
        var transitionSlotA = new UIPetUsingController.CommandTransition();
        transitionSlotA.fromPosition = new Vector2(200f, -50f);
        transitionSlotA.fromScale = new Vector2(0f, 0f);
        transitionSlotA.fromAlpha = 0f;
        transitionSlotA.duration = duration;
        StartCoroutine(transitionSlotA.GetRoutine(groupPetUsingController.petLeft));

        var transitionSlotB = new UIPetUsingController.CommandTransition();
        transitionSlotB.fromPosition = new Vector2(-200f, -50f);
        transitionSlotB.fromScale = new Vector2(0f, 0f);
        transitionSlotB.fromAlpha = 0f;
        transitionSlotB.duration = duration;
        StartCoroutine(transitionSlotB.GetRoutine(groupPetUsingController.petRight));
        #endregion

        #region Scrollview
        var transitionScrollView = SmartTween.TweenDistanceY(scrollviewControllerHolder.transform);
        transitionScrollView.fromValue = -500f;
        transitionScrollView.duration = duration;
        transitionScrollView.StartCoroutine(this);
        #endregion

        #region Button
        var scaleButton = SmartTween.TweenScaleXY(buttonClose.transform);
        scaleButton.fromValue = new Vector2(0f, 0f);
        scaleButton.toValue = new Vector2(1f, 1f);
        scaleButton.duration = duration;
        scaleButton.StartCoroutine(this);
        #endregion

        #region Animate
        //***PET
        var animateSlotA = new UIPetUsingController.CommandAnimate();
        animateSlotA.toPosition = new Vector2(0f, 20f);
        animateSlotA.duration = 3f;
        StartCoroutine(animateSlotA.GetRoutine(groupPetUsingController.petLeft));

        //***PET
        var animateSlotB = new UIPetUsingController.CommandAnimate();
        animateSlotB.toPosition = new Vector2(0f, 20f);
        animateSlotB.duration = 3f;
        StartCoroutine(animateSlotB.GetRoutine(groupPetUsingController.petRight));
        #endregion

        yield return Yielders.Get(duration);
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
    }

    public Coroutine StartHide(bool isToPetDetail = false)
    {
        if (isToPetDetail)
        {
            return StartCoroutine(HideToPetDetail());
        }
        else
        {
            return StartCoroutine(HideToMainMenu());
        }
    }

    /// <summary>
    /// Clears isNew on every pet before animating out. The motion reverses ShowFromMainMenu, and
    /// the button scales to zero.
    /// </summary>
    public IEnumerator HideToMainMenu()
    {
        var duration = 0.4f;

        DataManager.Instance.petData.listPetDetail.ForEach((petDetail) =>
        {
            petDetail.isNew = false;
        });
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        #region Background
        var transitionBackground = new UIPetListBackgroundController.CommandTransition();
        transitionBackground.toScale = new Vector2(0.9f, 0.9f);
        transitionBackground.toColor = new Color(0f, 0f, 0f, 0f);
        transitionBackground.duration = duration;
        StartCoroutine(transitionBackground.GetRoutine(backgroundController));
        #endregion

        #region Settings
        var transitionSlotA = new UIPetUsingController.CommandTransition();
        transitionSlotA.toPosition = new Vector2(-500f, 100f);
        transitionSlotA.toScale = new Vector2(3f, 3f);
        transitionSlotA.toAlpha = 0f;
        transitionSlotA.duration = duration;
        StartCoroutine(transitionSlotA.GetRoutine(groupPetUsingController.petLeft));

        var transitionSlotB = new UIPetUsingController.CommandTransition();
        transitionSlotB.toPosition = new Vector2(500f, 100f);
        transitionSlotB.toScale = new Vector2(3f, 3f);
        transitionSlotB.toAlpha = 0f;
        transitionSlotB.duration = duration;
        StartCoroutine(transitionSlotB.GetRoutine(groupPetUsingController.petRight));
        #endregion

        #region Scrollview
        var transitionScrollView = SmartTween.TweenDistanceY(scrollviewControllerHolder.transform);
        transitionScrollView.toValue = -500f;
        transitionScrollView.duration = duration;
        transitionScrollView.StartCoroutine(this);
        #endregion

        #region Button
        var scaleButton = SmartTween.TweenScaleXY(buttonClose.transform);
        scaleButton.toValue = new Vector2(0f, 0f);
        scaleButton.duration = duration;
        scaleButton.StartCoroutine(this);
        #endregion

        yield return Yielders.Get(duration);
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);

        // After the wait, the scroll view goes back to the pool and the canvas stops drawing and
        // taking input, so the next show spawns a fresh list.
        DespawnScrollviewController();

        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        // Stops the looping slot and cloud animations and any flash still running on this
        // component.
        StopAllCoroutines();

    }

    /// <summary>
    /// Clears isNew on every pet, then exits toward the detail layout. The slots shrink to scale 0
    /// instead of fading, and the background grows to 1.5.
    /// </summary>
    public IEnumerator HideToPetDetail()
    {
        var duration = 0.4f;

        DataManager.Instance.petData.listPetDetail.ForEach((petDetail) =>
        {
            petDetail.isNew = false;
        });
         ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        #region Background
        var transitionBackground = new UIPetListBackgroundController.CommandTransition();
        transitionBackground.toScale = new Vector2(1.5f, 1.5f);
        transitionBackground.duration = duration;
        transitionBackground.toColor = new Color(0f, 0f, 0f, 0f);
        StartCoroutine(transitionBackground.GetRoutine(backgroundController));
        #endregion

        #region Settings
        var transitionSlotA = new UIPetUsingController.CommandTransition();
        transitionSlotA.toPosition = new Vector2(200f, -50f);
        transitionSlotA.toScale = new Vector2(0f, 0f);
        transitionSlotA.duration = duration;
        StartCoroutine(transitionSlotA.GetRoutine(groupPetUsingController.petLeft));

        var transitionSlotB = new UIPetUsingController.CommandTransition();
        transitionSlotB.toPosition = new Vector2(-200f, -50f);
        transitionSlotB.toScale = new Vector2(0f, 0f);
        transitionSlotB.duration = duration;
        StartCoroutine(transitionSlotB.GetRoutine(groupPetUsingController.petRight));
        #endregion

        #region Scrollview
        var transitionScrollView = SmartTween.TweenDistanceY(scrollviewControllerHolder.transform);
        transitionScrollView.toValue = -500f;
        transitionScrollView.duration = duration;
        transitionScrollView.StartCoroutine(this);
        #endregion

        #region Button
        var scaleButton = SmartTween.TweenScaleXY(buttonClose.transform);
        scaleButton.toValue = new Vector2(0f, 0f);
        scaleButton.duration = duration;
        scaleButton.StartCoroutine(this);
        #endregion

        yield return Yielders.Get(duration);

        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);

        DespawnScrollviewController();

        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        StopAllCoroutines();

    }
    //[0] Animation================================================================================

    //[1] Behavior Controller
    public Coroutine StartShowPettodex()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        StartHide(true);
        Pettodex_Manager.instance.controller.StartShow(() =>
        {
            StartShow(true);
        });

        return null;
    }

    public Coroutine StartSelectPet(PetDetail petDetail, bool isFakeService = false)
    {
        return StartCoroutine(SelectPet(petDetail, isFakeService));
    }

    /// <summary>
    /// The slot is filled by the side of petUsingActive, and the list is rebuilt in the data
    /// layer's completion callback. If the side is neither Left nor Right, a toast is shown
    /// instead.
    /// </summary>
    public IEnumerator SelectPet(PetDetail petDetail, bool isFakeService)
    {
        if (petUsingActive.side == UIPetUsingController.Side.Left)
        {
            DataManager.Instance.petData.SetPetOnLeftSlot(petDetail, () =>
            {
                Refresh();
            }, isFakeService);
        }
        else if (petUsingActive.side == UIPetUsingController.Side.Right)
        {
            DataManager.Instance.petData.SetPetOnRightSlot(petDetail, () =>
            {
                Refresh();
            }, isFakeService);
        }
        else
        {
            //unable to equip pet
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/UnableToEquipPet"));
        }

        yield return null;
    }

    public Coroutine StartRemovePet(PetDetail petDetail)
    {
        return StartCoroutine(RemovePet(petDetail));
    }

    /// <summary>
    /// Matches the pet by reference against each equipped slot. On success it clears that slot's
    /// data, refreshes the slot group and then rebuilds the list.
    /// </summary>
    public IEnumerator RemovePet(PetDetail petDetail)
    {
        if (DataManager.Instance.petData.currentPetOnLeftDetail == petDetail)
        {
            DataManager.Instance.petData.SetUnEquipPetOnLeft(() =>
            {
                groupPetUsingController.petLeft.data.petDetail = null;
                groupPetUsingController.Refresh();

                Refresh();
            });
        }
        else if (DataManager.Instance.petData.currentPetOnRightDetail == petDetail)
        {
            DataManager.Instance.petData.SetUnEquipPetOnRight(() =>
            {
                groupPetUsingController.petRight.data.petDetail = null;
                groupPetUsingController.Refresh();

                Refresh();
            });
        }
        else
        {
            //no pet equipped
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/NoPetEquipped"));
        }
        yield return null;
    }

    public Coroutine StartChangePet(UIPetUsingController petUsing)
    {
        // Storing the handle is what switches change mode on; the mode ends only through
        // StopChangePet.
        return behaviorChangePet = StartCoroutine(ChangePet(petUsing));
    }

    /// <summary>
    /// Tears down only when in change mode, and it uses scrollviewController and petUsingActive, so
    /// both must be set. The handle is cleared in every case.
    /// </summary>
    public void StopChangePet()
    {
        if (behaviorChangePet != null)
        {
            textGuide.gameObject.SetActive(false);
            StopCoroutine(behaviorChangePet);

            scrollviewController.StopShake();
            petUsingActive.StopChange();

            imageDark.gameObject.SetActive(false);
        }

        behaviorChangePet = null;
    }

    /// <summary>
    /// Making imageDark and then the slot's parent the last siblings draws the chosen slot above
    /// the dark overlay.
    /// </summary>
    public IEnumerator ChangePet(UIPetUsingController petUsing)
    {
        textGuide.gameObject.SetActive(true);
        petUsingActive = petUsing;

        scrollviewController.StartShake();
        petUsing.StartChange();

        imageDark.gameObject.SetActive(true);
        imageDark.transform.SetAsLastSibling();
        
        petUsing.transform.parent.SetAsLastSibling();
        
        yield return null;
    }

    public Coroutine StartShowPet(PetDetail petDetail)
    {
        return StartCoroutine(ShowPet(petDetail));
    }

    /// <summary>
    /// Opens the detail screen with OnClosePetDetail as its close callback, then waits for the hide
    /// and stops all remaining coroutines here.
    /// </summary>
    public IEnumerator ShowPet(PetDetail petDetail)
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        UIPetDetail_Manager.Instance.StartShow(petDetail, OnClosePetDetail);
        yield return StartHide(true);

        StopAllCoroutines();
    }

    /// <summary>
    /// Rebuilds the list before showing again, since the detail screen may have changed the
    /// equipped pets.
    /// </summary>
    public void OnClosePetDetail()
    {
        Refresh();
        StartShow(true);
    }

    #region Flash
    /// <summary>
    /// Creates the loop only when none is stored; Flash never ends, so the stored enumerator lasts
    /// until StopFlash.
    /// </summary>
    public Coroutine StartFlash()
    {
        if (behaviorFlashList == null)
        {
            behaviorFlashList = Flash();
        }
        
        return StartCoroutine(behaviorFlashList);
    }

    /// <summary>
    /// Each pulse is 0.4 s forward plus 0.4 s in reverse, so a new pulse starts every 0.8 s, just
    /// as the previous one ends.
    /// </summary>
    public IEnumerator Flash()
    {
        while (true)
        {
            StartFlashBackground();
            StartFadeText();

            yield return Yielders.Get(0.8f);
        }
    }

    public void StopFlash()
    {
        if (behaviorFlashList != null)
        {
            StopCoroutine(behaviorFlashList);
            behaviorFlashList = null;
        }
    }

    public Coroutine StartFlashBackground()
    {
        return StartCoroutine(FlashBackground());
    }

    /// <summary>
    /// Raises the holder's _FlashAmount from 0 to 0.2 over 0.4 s, then runs the reverse back to 0.
    /// </summary>
    public IEnumerator FlashBackground()
    {
        var flashBackground = SmartTween.TweenValue((value) =>
        {
            scrollviewControllerHolder.material.SetFloat("_FlashAmount", value);
        });
        flashBackground.fromValue = 0f;
        flashBackground.toValue = 0.2f;
        flashBackground.duration = 0.4f;

        yield return flashBackground.ResetRoutine();
        yield return flashBackground.Reverse.ResetRoutine();
    }

    public Coroutine StartFadeText()
    {
        return StartCoroutine(FadeText());
    }

    /// <summary>
    /// Fades the guide text to alpha 0.5 over 0.4 s, then reverses the tween.
    /// </summary>
    public IEnumerator FadeText()
    {
        var fadeText = SmartTween.TweenAlpha(textGuide);
        fadeText.toValue = 0.5f;
        fadeText.duration = 0.4f;

        yield return fadeText.ResetRoutine();
        yield return fadeText.Reverse.ResetRoutine();
    }
    #endregion

    #region Expand pet list
    public Coroutine StartExpand()
    {
        return StartCoroutine(Expand());
    }

    /// <summary>
    /// At the slot limit it shows an error and stops. Otherwise it asks for confirmation, showing
    /// the price and currency, and OK calls OnClickButtonSubmitPetExpansion.
    /// </summary>
    public IEnumerator Expand()
    {
        if (DataManager.Instance.petData.petSlotHasExtendedMax)
        {
            PopupManager.Instance.CreatePopupMessage(
                Constant.kError, 
                LocalizationManager.GetTermTranslation("Error/PetSlotReachedLimit"), 
                Constant.kOk, null);

            yield break;
        }

        var priceInfo = DataManager.Instance.petData.basicSlotPetInfo.priceInfoNeedToExtend;
        PopupManager.Instance.CreatePopupDialog(
            LocalizationManager.GetTermTranslation("MountPetDetail/Pettomon Slot Expansion"),
            string.Format(LocalizationManager.GetTermTranslation("MountPetDetail/DialogueExpandPetList"), priceInfo.price, priceInfo.currency.ToString()),
            Constant.kOk, 
            Constant.kCancel,
            OnClickButtonSubmitPetExpansion,
            null,
            true);

        yield return null;
    }

    /// <summary>
    /// On success it rebuilds the list and updates the cash display. Not enough diamonds opens the
    /// buy prompt, and any other status shows the server's error message.
    /// </summary>
    public void OnClickButtonSubmitPetExpansion()
    {
        DataManager.Instance.petData.ExtendPetSlot(result =>
        {
            if (result.status == ExtendPetSlotResult.Status.Successful)
            {
                Refresh();
                MainMenuScreenController.instance.UpdateCashValue();
            }
            else if (result.status == ExtendPetSlotResult.Status.NotEnoughDiamond)
            {
                ApplicationManager.instance.PromptForBuyDiamond(null);
            }
            else
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, result.error.message, Constant.kOk, null);
            }
        });
    }
    #endregion

    #region UIControllerHandler Methods
    /// <summary>
    /// Spawns from the "UI" pool only when no instance exists, so repeat calls reuse the current
    /// list. The rect is reset to fill the holder with zero offsets at unit scale, and the click
    /// callbacks are wired to this controller.
    /// </summary>
    public void RefreshScrollviewController()
    {
        if (scrollviewController == null)
        {
            scrollviewController = PoolManager.Pools["UI"].Spawn(scrollviewControllerPrefab.transform, scrollviewControllerHolder.transform).GetComponent<UIPetScrollViewController>();

            RectTransform rectTransform = scrollviewController.GetComponent<RectTransform>();
            rectTransform.transform.localPosition = Vector3.zero;
            rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
            rectTransform.transform.localScale = new Vector3(1, 1, 1);

            scrollviewController.callbackOnClickPet = OnClickPet;
            scrollviewController.callbackOnClickExpand = OnClickButtonExpand;
        }
    }

    /// <summary>
    /// Returns the instance to the pool and clears the field, so the next show spawns and rewires a
    /// new one.
    /// </summary>
    public void DespawnScrollviewController()
    {
        if (scrollviewController != null)
        {
            PoolManager.Pools["UI"].Despawn(scrollviewController.transform);
            scrollviewController = null;
        }
    }
    #endregion
}
