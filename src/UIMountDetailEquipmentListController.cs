/*
 * Connects the unused-equipment grid to the mount detail screen, passing item clicks out through
 * callbackOnShowEquipment and expand clicks through callbackOnClickExpandEquipmentSlot.
 * OnCloseDetail rebuilds the grid only while this panel is active, so items equipped or sold in
 * the detail view drop out of the list.
 */
using UnityEngine;

public class UIMountDetailEquipmentListController : UIPanel
{
    [Header("[Setup]")]
    public EquipmentDetailController equipmentDetailPrefab;
    public EquipmentScrollviewController equipmentList;

    [Header("[Debug]")]
    public System.Action<EquipmentItemData> callbackOnShowEquipment;
    public System.Action callbackOnClickExpandEquipmentSlot;

    public void Awake()
    {
        equipmentList.callbackOnClickExpand = () => OnClickExpand();
        equipmentList.callbackOnClickEquipment += OnClickEquipment;
    }

    public void OnClickEquipment(EquipmentItemData item)
    {
        if (callbackOnShowEquipment != null)
        {
            callbackOnShowEquipment(item);
        }
    }

    public void OnClickExpand()
    {
        if (callbackOnClickExpandEquipmentSlot != null)
        {
            callbackOnClickExpandEquipmentSlot();
        }
    }

    public void OnCloseDetail()
    {
        if (this.gameObject.activeSelf)
        {
            equipmentList.StartShow();
        }
    }
}
