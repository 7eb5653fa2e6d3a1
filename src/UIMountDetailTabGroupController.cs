/*
 * Tracks which of the stat, skills and equipment tabs is selected. Each toggle handler calls
 * OnSwitchOn only when its tab turns on and is not already lastSelectedTab. OnSwitchOn records the
 * tab, plays the tab sound and notifies callbackOnChangeTab. Refresh lets the equipment tab be
 * used only for a summoned mount.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailTabGroupController : MonoBehaviour
{
    [Header("[Setup]")]
    public Toggle tabStat;
    public Toggle tabSkills;
    public Toggle tabEquip;

    [Header("[Debug]")]
    public Toggle lastSelectedTab;
    public MountDetail mountDetail;
    public System.Action callbackOnChangeTab;
    
    private void Awake()
    {
        // With every toggle off at start, the first tab turned on is always treated as a change.
        tabStat.isOn = false;
        tabSkills.isOn = false;
        tabEquip.isOn = false;
    }

    public void Start()
    {

    }

    public void Refresh()
    {
        tabEquip.interactable = mountDetail.hasSummoned;
    }

    public void OnChangeTabStat(bool isOn)
    {
        // Off events and re-selecting the current tab are ignored, so a switch fires the callback
        // once, for the tab that turned on.
        if (lastSelectedTab == tabStat || !isOn)
        {
            return;
        }

        OnSwitchOn(tabStat);
    }

    public void OnChangeTabSkill(bool isOn)
    {
        if (lastSelectedTab == tabSkills || !isOn)
        {
            return;
        }

        OnSwitchOn(tabSkills);
    }

    public void OnChangeTabEquipment(bool isOn)
    {
        if (lastSelectedTab == tabEquip || !isOn)
        {
            return;
        }

        OnSwitchOn(tabEquip);
    }

    private void OnSwitchOn(Toggle toggle)
    {
        // The tab is recorded before the callback runs, so the callback can already read it.
        lastSelectedTab = toggle;
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.switchTab, 1f);

        if (callbackOnChangeTab != null)
        {
            callbackOnChangeTab();
        }
    }
}
