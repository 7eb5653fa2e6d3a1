/*
 * Runs the pet status panel, which has a basic stats tab and a skills tab. Each tab's view is a
 * prefab loaded from Resources by path and created under panelContents the first time it is
 * needed, then reused. Clicks from the child views come back through this controller's forwarding
 * methods to its public callbacks. Show resets to the basic tab and slides the panel in, and only
 * then subscribes to tab changes. After that, Refresh shows the view for the toggle that is on and
 * hides the other.
 */
using System.Collections;
using UnityEngine;

public class UIPetDetailStatus_Controller : MonoBehaviour
{
    [Header("[Setup]")]
    public string pathStatsController;
    public string pathSkillListController;
    public UIPetDetailStatus_Panel viewObject;
    public UIPetDetailStatusTabs_Panel tabsController;

    [Header("[Debug]")]
    public System.Action<PassiveSkillDetail> callbackOnClickUpgradeSkill;
    /// <summary>
    /// Stays null until first needed, then holds the one instance for the life of this panel.
    /// </summary>
    public UIPetDetailStatusStats_Controller statsController;
    public UIPetDetailStatusSkillList_Controller skillListController;
    public System.Action callbackOnCliclFeed;
    public System.Action callbackOnClickEvolve;
    public PetDetail petDetail;

    #region Event
    public void OnChangeTab()
    {
        this.StartRefresh();
    }

    public void OnClickUpgradeSkill(PassiveSkillDetail passiveSkillDetail)
    {
        // With no subscriber the click is dropped silently.
        if (this.callbackOnClickUpgradeSkill != null) this.callbackOnClickUpgradeSkill(passiveSkillDetail);
    }

    public void OnClickFeed()
    {
        if (this.callbackOnCliclFeed != null) this.callbackOnCliclFeed();
    }

    public void OnClickEvolve()
    {
        if (this.callbackOnClickEvolve != null) this.callbackOnClickEvolve();
    }
    #endregion

    public UIPetDetailStatusStats_Controller CreateStatsController()
    {
        // Instantiate is called with worldPositionStays false, so the prefab keeps its own local
        // layout under panelContents. If the path does not resolve, Resources.Load gives null and
        // Instantiate throws.
        UIPetDetailStatusStats_Controller newStatsController = Instantiate(Resources.Load<UIPetDetailStatusStats_Controller>(pathStatsController), viewObject.panelContents, false) as UIPetDetailStatusStats_Controller;
        // Binding to this controller's methods rather than to the callbacks themselves means
        // callbacks assigned here later are still reached, because the fields are read at click
        // time.
        newStatsController.callbackOnCliclFeed = OnClickFeed;
        newStatsController.callbackOnClickEvolve = OnClickEvolve;
        return newStatsController;
    }

    public UIPetDetailStatusSkillList_Controller CreateSkillListController()
    {
        UIPetDetailStatusSkillList_Controller newSkillListController = Instantiate(Resources.Load<UIPetDetailStatusSkillList_Controller>(pathSkillListController), viewObject.panelContents, false) as UIPetDetailStatusSkillList_Controller;
        newSkillListController.callbackOnClickUpgradeSkill = OnClickUpgradeSkill;
        return newSkillListController;
    }

    public Coroutine StartRefresh()
    {
        // The GameObject must be active before StartCoroutine can run on it.
        gameObject.SetActive(true);
        return StartCoroutine(Refresh());
    }
    public IEnumerator Refresh()
    {
        // Opening the status view clears the pet's new flag.
        petDetail.isNew = false;

        // Only the first toggle that is on is handled; if neither is on, nothing is shown or
        // hidden.
        if (tabsController.tabBasic.isOn) // tabBasic
        {
            if (statsController == null) statsController = CreateStatsController();
            statsController.StartShow(petDetail);
            if (skillListController != null && skillListController.behaviorZoomIn != null) skillListController.StartHide();
        }
        else if (tabsController.tabSkills.isOn) // tabSkill
        {
            if (skillListController == null) skillListController = CreateSkillListController();
            skillListController.StartShow(petDetail);

            if (statsController != null && statsController.behaviorZoomIn != null) statsController.StartHide();
        }
        // All the work happens in the first step; the yield break only makes this an iterator.
        yield break;
    }

    public Coroutine StartShow(PetDetail newPetDetail)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show(newPetDetail));
    }
    public IEnumerator Show(PetDetail newPetDetail)
    {
        petDetail = newPetDetail;
        // Every Show starts on the basic tab whatever tab was open before.
        tabsController.tabBasic.isOn = true;
        if (statsController == null) statsController = CreateStatsController();
        // StartInit runs before StartShow on each Show, including when the controller is reused.
        statsController.StartInit();
        statsController.StartShow(petDetail);

        // The skill list is only hidden if it already exists; it is never created here.
        if (skillListController != null) skillListController.StartHide();

        // Slides panelMain in from a -600 Y offset over 0.4 s, and the coroutine waits for it to
        // finish.
        ST.SmartTweenDistanceY tweenPositionY = ST.SmartTween.TweenDistanceY(viewObject.panelMain);
        tweenPositionY.fromValue = -600;
        tweenPositionY.duration = 0.4f;
        yield return tweenPositionY.StartCoroutine(this);

        // The tab callback is set only after the slide, so a tab change made during the first
        // slide-in does not trigger Refresh.
        tabsController.callbackOnChangeTab = OnChangeTab;
    }

    public Coroutine StartHide()
    {
        // Activated so the tween coroutine can run; nothing here deactivates it after the slide
        // out.
        gameObject.SetActive(true);
        ST.SmartTweenDistanceY tweenPositionY = ST.SmartTween.TweenDistanceY(viewObject.panelMain);
        tweenPositionY.toValue = -600;
        tweenPositionY.duration = 0.4f;
        return tweenPositionY.StartCoroutine(this);
    }

}
