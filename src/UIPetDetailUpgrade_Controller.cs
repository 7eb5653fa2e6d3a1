using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ST;
using I2.Loc;
using PathologicalGames;

/// <summary>
/// Base for the upgrade panels. Subclasses supply selection, estimate, result check and submit.
/// This class handles show and hide, the pooled scroll view, and the return from the cash shop.
/// </summary>
public abstract class UIPetDetailUpgrade_Controller : MonoBehaviour
{
    #region Parameters & Properties & Cache
    [Header("[Setup]")]
    public UIPetScrollViewController scrollviewControllerPrefab;
    public UIPetSelectionListController selectionController;
    public RectTransform scrollviewControllerHolder;
    public RectTransform panelMain;
    public Text textGuide;
    public Button buttonAccept;

    [Header("[Debug]")]
    public UIPetScrollViewController scrollviewController;
    public PetDetail petDetail;

    /// <summary>
    /// Setup with selection panel.
    /// </summary>
    public Image imageAvatar
    {
        get
        {
            // Resolved through the UIPetDetail_Manager singleton on every read, so that manager
            // and its main view must exist.
            return UIPetDetail_Manager.Instance.controller.mainController.viewObject.imageAvatar;
        }
    }

    /// <summary>
    /// Contain data of all pet that menu can display.
    /// </summary>
    public List<PetDetail> listPetDetailAll;
    #endregion

    #region Initialize
    protected virtual void Awake()
    {
        // Clicking a pet in the selection list removes it, while clicking in the scroll view adds
        // it.
        this.selectionController.imageAvatar = this.imageAvatar;
        this.selectionController.callbackOnClickPet = OnClickRemovePet;
    }
    #endregion

    #region Method

    #region Refresh UI
    public abstract void StartRefresh();

    /// <summary>
    /// Start refresh data of pet listing on ui.
    /// </summary>
    public abstract void StartRefreshListPetDetail();

    /// <summary>
    /// Reset ui to default status.
    /// </summary>
    public abstract void StartReset();
    #endregion

    #region Upgrade
    /// <summary>
    /// Start checking result of upgrade.
    /// </summary>
    /// <param name="callbackOnFinish"></param>
    /// <returns></returns>
    protected abstract Coroutine StartCheckResult(System.Action callbackOnFinish = null);
    /// <summary>
    /// Add pet into selection list.
    /// </summary>
    /// <param name="petDetail"></param>
    /// <returns></returns>
    protected abstract Coroutine StartAddPet(PetDetail petDetail);
    /// <summary>
    /// Remove pet from selection list.
    /// </summary>
    /// <param name="petDetail"></param>
    /// <returns></returns>
    protected abstract Coroutine StartRemovePet(PetDetail petDetail);
    /// <summary>
    /// Start upgrade.
    /// </summary>
    /// <returns></returns>
    protected abstract Coroutine StartSubmit();
    /// <summary>
    /// Show pet selection.
    /// </summary>
    public abstract void StartShowPetSelection();
    /// <summary>
    /// Show estimate control UI.
    /// </summary>
    public abstract void StartShowEstimateController();
    #endregion

    #region Buttons Event
    /// <summary>
    /// Called when a pet on list was clicked. Add it into upgrade selection list.
    /// </summary>
    /// <param name="petDetail"></param>
    public void OnClickAddPet(PetDetail petDetail)
    {
        StartAddPet(petDetail);
    }

    /// <summary>
    /// Called when a pet on select upgrade lists was clicked. Move it from upgrade lists.
    /// </summary>
    /// <param name="petDetail"></param>
    public void OnClickRemovePet(PetDetail petDetail)
    {
        StartRemovePet(petDetail);
    }

    /// <summary>
    /// Upgrade button was clicked. Check and submit upgrade.
    /// </summary>
    public void OnClickButtonSubmit()
    {
        StartSubmit();
    }

    protected void StartShowPopupBuyGold()
    {
        // OnCloseCashShop unsubscribes itself, so one closing of the shop triggers one recheck.
        CashShopManager.Instance.onBack += OnCloseCashShop;
        CashShopManager.Instance.Show(CashShopManager.TabId.Gold, true);
    }

    protected void OnCloseCashShop()
    {
        CashShopManager.Instance.onBack -= OnCloseCashShop;
        // Gold may have changed in the shop, so the result is checked again before the refresh.
        StartCheckResult(StartRefresh);
    }

    #endregion

    #region Animation
    /// <summary>
    /// Show panel content with animation.
    /// </summary>
    /// <param name="petDetail"></param>
    /// <returns></returns>
    public Coroutine StartShow(PetDetail petDetail)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show(petDetail));
    }
    public virtual IEnumerator Show(PetDetail newPetDetail)
    {
        selectionController.gameObject.SetActive(true);
        // The slide-in is set up here but runs only after the data, selection, estimate and list
        // are filled.
        SmartTweenDistanceY transition = SmartTween.TweenDistanceY(panelMain);
        transition.fromValue = -1000;
        transition.duration = 0.4f;
        transition.Ready();

        StartReset();

        petDetail = newPetDetail;

        // Waits for the result check before the selection, estimate and list are built.
        yield return StartCheckResult();

        StartShowPetSelection();
        StartShowEstimateController();

        this.StartRefreshListPetDetail();
        GetScrollviewController().StartShow(listPetDetailAll, false);

        // The overlay layer is raised for the length of the slide; Hide does the same.
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);

        panelMain.gameObject.SetActive(true);
        yield return transition.StartCoroutine(this);

        SmartTweenTextAlpha fade = SmartTween.TweenAlpha(textGuide);
        fade.fromValue = 0.75f;
        fade.duration = 0.4f;

        StartFlashTextGuide();
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
    }

    public Coroutine StartFlashTextGuide()
    {
        return this.StartCoroutine(FlashTextGuide());
    }

    /// <summary>
    /// Pulses the guide text with no end of its own. Unity stops it when the object is deactivated
    /// or its coroutines are stopped.
    /// </summary>
    public IEnumerator FlashTextGuide()
    {
        SmartTweenTextAlpha fade = SmartTween.TweenAlpha(textGuide);
        fade.fromValue = 0.75f;
        fade.duration = 0.4f;

        while (true)
        {
            yield return fade.ResetRoutine();
            yield return fade.Reverse.ResetRoutine();
        }
    }

    /// <summary>
    /// Hide panel content with animation.
    /// </summary>
    /// <param name="callbackOnFinish"></param>
    /// <returns></returns>
    public Coroutine StartHide(System.Action callbackOnFinish = null)
    {
        return StartCoroutine(Hide(callbackOnFinish));
    }
    /// <summary>
    /// After sliding out to -1000, returns the scroll view to the pool, then runs the callback.
    /// </summary>
    public IEnumerator Hide(System.Action callbackOnFinish = null)
    {
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        SmartTweenDistanceY transition = SmartTween.TweenDistanceY(panelMain);
        transition.toValue = -1000;
        transition.duration = 0.4f;
        yield return transition.StartCoroutine(this);
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);

        // Requires a scroll view spawned through GetScrollviewController, as Show does.
        DespawnScrollviewController();

        if (callbackOnFinish != null) callbackOnFinish();
    }
    /// <summary>
    /// Start upgrade transform effect on ui.
    /// </summary>
    /// <returns></returns>
    public Coroutine StartUpgradeEffect()
    {
        return StartCoroutine(UpgradeEffect());
    }
    public IEnumerator UpgradeEffect()
    {
        SmartTweenValue flashAvatar = SmartTween.TweenValue(delegate (float value)
        {
            // _FlashAmount ramps to 1 and back, 0.4 s each way, then waits 0.8 s, about 1.6 s in
            // all.
            imageAvatar.material.SetFloat("_FlashAmount", value);
        });
        flashAvatar.duration = 0.4f;
        flashAvatar.toValue = 1;

        UIPetDetail_Manager.Instance.controller.mainController.viewObject.particleLevelup.Play(true);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.feedToUpLevel, 1f);

        yield return flashAvatar.ResetRoutine();
        yield return flashAvatar.Reverse.ResetRoutine();
        yield return Yielders.Get(0.8f);
    }
    #endregion

    #region Scroll View and Spawn/Despawn
    public UIPetScrollViewController GetScrollviewController()
    {
        if (scrollviewController == null)
        {
            // Spawned lazily from the "UI" pool under the holder. A pooled instance may be reused,
            // so position, offsets and scale are reset.
            scrollviewController = PoolManager.Pools["UI"].Spawn(scrollviewControllerPrefab.transform, scrollviewControllerHolder).GetComponent<UIPetScrollViewController>();
            RectTransform scrollViewRect = scrollviewController.GetComponent<RectTransform>();
            scrollViewRect.localPosition = Vector3.zero;
            scrollViewRect.offsetMax = scrollViewRect.offsetMin = Vector2.zero;
            scrollViewRect.localScale = new Vector3(1, 1, 1);

            scrollviewController.callbackOnClickPet = OnClickAddPet;
        }
        return scrollviewController;
    }
    public void DespawnScrollviewController()
    {
        PoolManager.Pools["UI"].Despawn(scrollviewController.transform);
        // Cleared so that the next GetScrollviewController spawns a new one.
        scrollviewController = null;
    }
    #endregion

    #endregion
}
