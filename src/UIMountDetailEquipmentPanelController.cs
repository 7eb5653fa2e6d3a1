/*
 * Groups the weapon, amulet and ring slots of a mount detail view and drives them together from
 * one MountDetail. Awake routes every slot's click through OnClickItem to callbackOnClickItem. The
 * show and switch shortcuts store the mount and start each slot's animation, while StartRefresh
 * redraws the slots in place without animation.
 */
using System;
using UnityEngine;

public class UIMountDetailEquipmentPanelController : MonoBehaviour
{
    #region DATA
    [Header("[Settings]")]
    public UIMountDetailEquipmentItemController weapon;
    public UIMountDetailEquipmentItemController amulet;
    public UIMountDetailEquipmentItemController ring;
    public MountDetail mountDetail;
    public Action<EquipmentItemData> callbackOnClickItem;
    #endregion
    #region METHODS
    /// <summary>
    /// Must run before any click, because the slots forward clicks only through the callback
    /// assigned here.
    /// </summary>
    public void Awake()
    {
        weapon.callbackOnClick = OnClickItem;
        amulet.callbackOnClick = OnClickItem;
        ring.callbackOnClick = OnClickItem;
    }

    public void StartRefresh()
    {
        if (mountDetail == null)
            return;

        weapon.equipmentData = mountDetail.weaponData;
        weapon.StartRefresh();

        // The amulet slot shows clothesData and the ring slot shows jewelryData.
        amulet.equipmentData = mountDetail.clothesData;
        amulet.StartRefresh();

        ring.equipmentData = mountDetail.jewelryData;
        ring.StartRefresh();
    }

    public void OnClickItem(EquipmentItemData equipmentData)
    {
        if (callbackOnClickItem != null)
            callbackOnClickItem(equipmentData);
    }
    #endregion
    #region SHORTCUT
    public void StartShow(MountDetail mountDetail)
    {
        this.mountDetail = mountDetail;

        // These coroutines are started without being awaited, so the three slots animate at the
        // same time.
        weapon.StartShow(mountDetail.weaponData);
        amulet.StartShow(mountDetail.clothesData);
        ring.StartShow(mountDetail.jewelryData);
    }

    public void OnHide()
    {
        weapon.StartHide();
        amulet.StartHide();
        ring.StartHide();
    }

    public void OnSwitch(MountDetail mountDetail)
    {
        this.mountDetail = mountDetail;

        weapon.StartSwitch(mountDetail.weaponData);
        amulet.StartSwitch(mountDetail.clothesData);
        ring.StartSwitch(mountDetail.jewelryData);
    }
    #endregion
}
