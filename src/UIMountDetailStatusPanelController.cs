/*
 * Shows a mount's details in one of three child views (stats, skills, equipment), picked by
 * whichever tab in tabsController is on, and passes the children's button events out through its
 * own Action fields. Each child is loaded from Resources and parented under holderDetails the
 * first time its tab is needed, then reused. Its events are wired to this panel's OnClick methods,
 * which call the outer callbacks. Show slides the panel in and Hide slides it out, while
 * SwitchMount fades and scales the panel around a tab switch. mountDetail must be set before
 * Refresh or SwitchTab runs; Show and SwitchMount set it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailStatusPanelController : UIPanel
{
    // Components
    public UIMountDetailTabGroupController tabsController;
    /// <summary>
    /// Parent of every created child; SetParent is called with worldPositionStays false so each
    /// prefab keeps its own local layout inside this holder.
    /// </summary>
    public RectTransform holderDetails;

    // Childs
    [Header("[Debug]")]
    public UIMountDetailStatsController statsController;
    public UIMountDetailStatusSkillListController skillsController;
    public UIMountDetailEquipmentListController equipsController;

    // ===========================
    // Variables
    // ===========================
    public MountDetail mountDetail;
    /// <summary>
    /// Outer hooks for the forwarding methods below; each is null-checked before it is invoked, so
    /// any of them may be left unset.
    /// </summary>
    public Action<PassiveSkillDetail> callbackOnCLickUpgradePassiveSkill;
    public Action<ActiveSkillDetail> callbackOnCLickUpgradeActiveSkill;
    public Action<EquipmentItemData> callbackOnShowEquipment;
    public Action callbackOnExpandEquipmentSlot;
    public Action callbackOnEvolve;
    public Action callbackOnSummon;
    public Action callbackOnFeed;
    public Action callbackOnLevelUp;
    public Action callbackOnClickButtonBack;
    public Action callbackOnClickButtonSelect;

    // Configs
    [Header("[Setup]")]
    public string pathStatsController = "Prefabs/UI/MountDetailStatsController";
    public string pathSkillsController = "Prefabs/UI/MountDetailSkillController";
    public string pathEquipsController = "Prefabs/UI/MountDetailEquipsController";

    /// <summary>
    /// Each of these methods only forwards a child's event to the matching outer callback. The
    /// children get these methods, not the callbacks, so callbacks assigned later still take
    /// effect.
    /// </summary>
    public void OnClickButtonSelectMount() {
        if(callbackOnClickButtonSelect != null) {
            callbackOnClickButtonSelect();
        }
    }

    public void OnClickButtonUpgradePassiveSkill(PassiveSkillDetail skillDetail) {
        if(callbackOnCLickUpgradePassiveSkill != null) {
            callbackOnCLickUpgradePassiveSkill(skillDetail);
        }
    }

    public void OnClickButtonUpgradeActiveSkill(ActiveSkillDetail skillDetail) {
        if(callbackOnCLickUpgradeActiveSkill != null) {
            callbackOnCLickUpgradeActiveSkill(skillDetail);
        }
    }

    public void OnClickButtonFeed() {
        if(callbackOnFeed != null) {
            callbackOnFeed();
        }
    }

    public void OnClickEquipment(EquipmentItemData equipmentData) {
        if(callbackOnShowEquipment != null) {
            callbackOnShowEquipment(equipmentData);
        }
    }

    public void OnClickButtonCheckEvolve() {
        if(callbackOnEvolve != null) {
            callbackOnEvolve();
        }
    }

    public void OnClickButtonSummon() {
        if(callbackOnSummon != null) {
            callbackOnSummon();
        }
    }

    public void OnClickExpandEquipmentSlot() {
        if(callbackOnExpandEquipmentSlot != null) {
            callbackOnExpandEquipmentSlot();
        }
    }

    public void OnLevelUp() {
        if(callbackOnLevelUp != null) {
            callbackOnLevelUp();
        }
    }

    public void OnEquipmentDetailClose() {
        if(callbackOnClickButtonBack != null) {
            callbackOnClickButtonBack();
        }
    }

    /// <summary>
    /// Creates the stats child inactive under holderDetails. Its callbacks are assigned with =,
    /// which replaces any delegates the prefab already carried.
    /// </summary>
    public UIMountDetailStatsController CreateStatsController() {
        var prefab = Resources.Load<UIMountDetailStatsController>(pathStatsController);
        var instance = Instantiate(prefab);
        instance.gameObject.SetActive(false);
        instance.transform.SetParent(holderDetails, false);
        instance.callbackOnFeed = OnClickButtonFeed;
        instance.callbackOnEvolve = OnClickButtonCheckEvolve;
        instance.callbackOnLevelUp = OnLevelUp;
        instance.callbackOnSummon = OnClickButtonSummon;
        instance.callbackOnClickButtonSelect = OnClickButtonSelectMount;
        return instance;
    }

    /// <summary>
    /// Unlike the stats child, the skill callbacks are added with +=, so they join any handlers
    /// already on the instance.
    /// </summary>
    public UIMountDetailStatusSkillListController CreateSkillListController() {
        var prefab = Resources.Load<UIMountDetailStatusSkillListController>(pathSkillsController);
        var instance = Instantiate(prefab);
        instance.gameObject.SetActive(false);
        instance.transform.SetParent(holderDetails, false);
        instance.callbackOnCLickUpgradePassiveSkill += OnClickButtonUpgradePassiveSkill;
        instance.callbackOnCLickUpgradeActiveSkill += OnClickButtonUpgradeActiveSkill;
        return instance;
    }

    public UIMountDetailEquipmentListController CreateEquipmentListController() {
        var prefab = Resources.Load<UIMountDetailEquipmentListController>(pathEquipsController);
        var instance = Instantiate(prefab);
        // The equipment child is activated at creation, while the stats and skill children start
        // inactive.
        instance.gameObject.SetActive(true);
        instance.transform.SetParent(holderDetails, false);
        instance.callbackOnShowEquipment += OnClickEquipment;
        instance.callbackOnClickExpandEquipmentSlot = OnClickExpandEquipmentSlot;
        return instance;
    }

    public Coroutine StartRefresh() {
        return StartCoroutine(Refresh());
    }

    /// <summary>
    /// Reloads the view for the active tab with no animation and leaves the other children as they
    /// are. Tabs are checked in the order stat, skills, equip, and the first one that is on wins.
    /// If no tab is on, nothing happens.
    /// </summary>
    public IEnumerator Refresh() {
        if(tabsController.tabStat.isOn) {
            if(statsController == null) {
                statsController = CreateStatsController();
            }
            // Moving the child to last sibling draws it above the other children under
            // holderDetails.
            statsController.transform.SetAsLastSibling();

            statsController.mountDetail = mountDetail;
            statsController.StartRefresh();
        }
        else if(tabsController.tabSkills.isOn) {
            if(skillsController == null) {
                skillsController = CreateSkillListController();
            }
            skillsController.transform.SetAsLastSibling();

            skillsController.mountDetail = mountDetail;
            skillsController.StartRefresh();
        }
        else if(tabsController.tabEquip.isOn) {
            if(equipsController == null) {
                equipsController = CreateEquipmentListController();
                // Both branches clear and reshow the list; the only difference is that the first
                // creates the controller.
                equipsController.transform.SetAsLastSibling();
                equipsController.equipmentList.StartClear();
                equipsController.equipmentList.StartShow();
            }
            else {
                equipsController.transform.SetAsLastSibling();
                equipsController.equipmentList.StartClear();
                equipsController.equipmentList.StartShow();
            }
        }
        // Nothing here yields, so the coroutine finishes in the frame it starts.
        yield break;
    }

    public Coroutine StartShow(MountDetail mountDetail) {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        return StartCoroutine(Show(mountDetail));
    }

    public IEnumerator Show(MountDetail mountDetail) {
        this.mountDetail = mountDetail;

        // The slide-in tween is prepared with Ready before the tab switch and started only after
        // it. For example, with fromValue -500 and a duration of 0.2, the panel rises 500 units
        // over 0.2 seconds once the child has zoomed in.
        var moveIn = SmartTween.TweenDistanceY(transform);
        moveIn.fromValue = -500;
        moveIn.duration = 0.2f;
        moveIn.Ready();

        SetCanvasGroupActive(true);

        yield return StartSwitchTab();

        // The tween is started but not awaited, so Show ends as the slide begins.
        moveIn.StartCoroutine(this);
    }

    public Coroutine StartHide() {
        return StartCoroutine(Hide());
    }

    public IEnumerator Hide() {
        // Hide waits for the 0.4-second move to (0, -500) to finish before turning the canvas
        // group off. The GameObject itself stays active.
        var moveOut = SmartTween.TweenDistanceXY(transform);
        moveOut.toValue = new Vector2(0, -500);
        moveOut.duration = 0.4f;

        yield return moveOut.ResetRoutine();

        SetCanvasGroupActive(false);
    }

    public Coroutine StartSwitchMount(MountDetail newMountDetail) {
        return StartCoroutine(SwitchMount(newMountDetail));
    }

    public IEnumerator SwitchMount(MountDetail newMountDetail) {
        // The new detail is stored first so the SwitchTab call in the middle refreshes the child
        // with it.
        this.mountDetail = newMountDetail;

        // Tween
        var zoomOut = SmartTween
            .TweenScaleXY(transform)
            .SmoothOut()
        ;
        zoomOut.toValue = new Vector2(1.1f, 1.1f);
        zoomOut.duration = 0.2f;

        // zoomIn and fadeIn are the reverses of zoomOut and fadeOut, so they undo the same
        // 0.2-second changes. One switch takes about 0.2 s, then the tab switch, then 0.2 s.
        var zoomIn = zoomOut.Reverse.SmoothIn();

        var fadeOut = SmartTween
            .TweenAlpha(this.canvasGroup)
            .SmoothOut()
        ;
        fadeOut.toValue = 0;
        fadeOut.duration = 0.2f;
        var fadeIn = fadeOut.Reverse.SmoothIn();

        // Zoom out & fade out
        yield return SmartTween.RunParallel(
            zoomOut,
            fadeOut
        ).ResetRoutine();

        // Corvee
        yield return StartSwitchTab();

        // Zoom in & fade in
        yield return SmartTween.RunParallel(
            zoomIn,
            fadeIn
        ).ResetRoutine();
    }

    public Coroutine StartSwitchTab() {
        return StartCoroutine(SwitchTab());
    }

    /// <summary>
    /// Zooms out every existing child except the active one and zooms in the active one, creating
    /// it if needed. The zoom-outs are started but not awaited, so they overlap the 0.2-second
    /// zoom-in, and the coroutine waits only for the zoom-in.
    /// </summary>
    public IEnumerator SwitchTab() {
        if(tabsController.tabStat.isOn) {
            // Zoom out and stop skill controll. (Nullable)
            if(skillsController != null) {
                skillsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom out and stop equipments controller. (Nullable)
            if(equipsController != null) {
                // The equipment scroll optimizer's auto update is turned off while the list is
                // being hidden.
                equipsController.equipmentList.scrollViewOptimizer.isAutoUpdate = false;
                equipsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom in stats control
            if(statsController == null) {
                statsController = CreateStatsController();
            }
            statsController.transform.SetAsLastSibling();

            // Refresh
            statsController.mountDetail = mountDetail;
            // Stats and skills are refreshed before their zoom-in starts, so new data is visible
            // while the child animates in.
            statsController.StartRefresh();

            // Wait zoom in 
            yield return statsController.StartZoomIn(0.2f);
        }
        else if(tabsController.tabSkills.isOn) {
            // Zoom out and stop stats controll. (Nullable)
            if(statsController != null) {
                statsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom out and stop equipments controller. (Nullable)
            if(equipsController != null) {
                equipsController.equipmentList.scrollViewOptimizer.isAutoUpdate = false;
                equipsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom in skill controll
            if(skillsController == null) {
                skillsController = CreateSkillListController();
            }
            skillsController.transform.SetAsLastSibling();

            // Refresh
            skillsController.mountDetail = mountDetail;
            skillsController.StartRefresh();

            // Wait zoom in 
            yield return skillsController.StartZoomIn(0.2f);
        }
        else if(tabsController.tabEquip.isOn) {
            // Zoom out and stop stats controll. (Nullable)
            if(statsController != null) {
                statsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom out and stop skill controll. (Nullable)
            if(skillsController != null) {
                skillsController.StartZoomOutAndStop(0.2f);
            }

            // Zoom in equipments controller
            if(equipsController == null) {
                // The equipment list is cleared before the zoom-in and refilled only after it
                // finishes, so the list is empty while the child animates in.
                equipsController = CreateEquipmentListController();
                equipsController.transform.SetAsLastSibling();
                equipsController.equipmentList.StartClear();

                yield return equipsController.StartZoomIn(0.2f);
                equipsController.equipmentList.StartShow();
            }
            else {
                equipsController.transform.SetAsLastSibling();
                equipsController.equipmentList.StartClear();

                yield return equipsController.StartZoomIn(0.2f);
                equipsController.equipmentList.StartShow();
            }
        }
        else {
            // Reached when no tab is on; it waits one frame and changes nothing.
            yield return null;
        }
    }
}
