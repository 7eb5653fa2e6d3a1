/*
 * Builds the inventory grid of equipment that no mount is using, at five cells per row. The first
 * cell of the first row is left free for the expand-slots button. StartShow plays the full row
 * entrance animation, while StartChange builds the same data and layout with the quicker change
 * animation. Both rebuild listEquipment and rowAmount, then hand row drawing to the scroll
 * optimizer, which calls back OnShowRow or OnChangeRow for each row. Clicks from rows are
 * forwarded to callbackOnClickEquipment and callbackOnClickExpand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipmentScrollviewController : MonoBehaviour
{
    [Header("[Setup]")]
    public OptimizedScrollRect scrollViewOptimizer;
    [Header("[Debug]")]
    int rowAmount;
    /// <summary>
    /// Unused equipment in display order, read by row and column in the row callbacks.
    /// </summary>
    List<EquipmentItemData> listEquipment;
    public System.Action<EquipmentItemData> callbackOnClickEquipment;
    public System.Action callbackOnClickExpand;

    public void OnClickEquipment(EquipmentItemData equipmentData)
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Clicked Equipment With ID:" + equipmentData.id);
        }
        if (callbackOnClickEquipment != null)
        {
            callbackOnClickEquipment(equipmentData);
        }
    }

    public void OnClickExpand()
    {
        if (callbackOnClickExpand != null)
        {
            callbackOnClickExpand();
        }
    }

    public Coroutine StartClear()
    {
        // Asks the optimizer for one row and hides whatever row object it passes, leaving the grid
        // blank.
        scrollViewOptimizer.StartShow(1, (item, index) => item.gameObject.SetActive(false));
        return null;
    }

    public void StartShow()
    {
        this.gameObject.SetActive(true);
        if(listEquipment == null)
        {
            listEquipment = new List<EquipmentItemData>();
        }
        else
        {
            listEquipment.Clear();
        }

        // Keeps only equipment not used by any mount, ordered by item type ascending and then by
        // infoId descending.
        IOrderedEnumerable<EquipmentItemData> tempListEquipment = DataManager.Instance.inventoryData.equipments.Where(equipment => !DataManager.Instance.isEquipmentUsed(equipment)).OrderBy(equipment => equipment.myInfo.ItemType).ThenByDescending(equipment => equipment.infoId);
        // LINQ's OrderBy sorts are stable, so this rarity sort becomes the primary key and the
        // earlier type and infoId order breaks ties.
        tempListEquipment = tempListEquipment.OrderByDescending(equipment => equipment.rarity);
        listEquipment = tempListEquipment.ToList();

        // Rows cover whichever is larger, the slot limit or the item count, each plus one cell for
        // the expand button: a limit of 20 with 7 items gives max(ceil(21/5), ceil(8/5)) = max(5,
        // 2) = 5 rows.
        this.rowAmount = Mathf.Max(Mathf.CeilToInt((DataManager.Instance.inventoryData.limitEquipmentSlot + 1) / 5f),  Mathf.CeilToInt((listEquipment.Count + 1) / 5f));
        scrollViewOptimizer.StartShow(this.rowAmount, OnShowRow);
    }

    public void OnShowRow(GameObject row, int rowIndex)
    {
        bool isExpandableRow = (rowIndex >= this.rowAmount);

        if (isExpandableRow)
        {
            row.SetActive(false);
            return;
        }
        row.SetActive(true);

        var controller = row.GetComponent<EquipmentScrollviewRowController>();

        var listData = new List<EquipmentItemData>();
        for (int i = 0; i < 5; i++)
        {
            // The minus one shifts items right by one cell to make room for the expand button: row
            // 0 maps to -1, 0, 1, 2, 3, and row 1 maps to 4 through 8.
            int itemIndex = rowIndex * 5 + i - 1;
            if (itemIndex < 0)
            {
                // Index -1 occurs only in row 0's first cell, which gets a null placeholder under
                // the expand button.
                listData.Add(null);
            }
            else if (itemIndex < listEquipment.Count)
            {
                listData.Add(listEquipment[itemIndex]);
            }
        }

        controller.callbackOnClickExpand = () => OnClickExpand();
        controller.callbackOnClickEquipment = (equipmentData) => OnClickEquipment(equipmentData);
        // Only row 0 shows the expand button; a short last row passes fewer than five entries and
        // the row controller blanks the rest.
        controller.StartShow(listData, rowIndex == 0);
    }

    /// <summary>
    /// Same rebuild as StartShow, without activating this object, ending in the optimizer's change
    /// pass.
    /// </summary>
    public void StartChange()
    {
        if (listEquipment == null)
        {
            listEquipment = new List<EquipmentItemData>();
        }
        else
        {
            listEquipment.Clear();
        }

        IOrderedEnumerable<EquipmentItemData> tempListEquipment = DataManager.Instance.inventoryData.equipments.Where(equipment => !DataManager.Instance.isEquipmentUsed(equipment)).OrderBy(equipment => equipment.myInfo.ItemType).ThenByDescending(equipment => equipment.infoId);
        tempListEquipment = tempListEquipment.OrderByDescending(equipment => equipment.rarity);
        listEquipment = tempListEquipment.ToList();

        this.rowAmount = Mathf.Max(Mathf.CeilToInt((DataManager.Instance.inventoryData.limitEquipmentSlot + 1) / 5f), Mathf.CeilToInt((listEquipment.Count + 1) / 5f));
        scrollViewOptimizer.StartChange(this.rowAmount, OnChangeRow);
    }

    public void OnChangeRow(GameObject row, int rowIndex)
    {
        bool isExpandableRow = (rowIndex >= this.rowAmount);

        if (isExpandableRow)
        {
            row.SetActive(false);
            return;
        }
        row.SetActive(true);

        var controller = row.GetComponent<EquipmentScrollviewRowController>();

        var listData = new List<EquipmentItemData>();
        for (int i = 0; i < 5; i++)
        {
            // Same shifted mapping as in OnShowRow, so cells keep their positions after a change.
            int itemIndex = rowIndex * 5 + i - 1;
            if (itemIndex < 0)
            {
                listData.Add(null);
            }
            else if (itemIndex < listEquipment.Count)
            {
                listData.Add(listEquipment[itemIndex]);
            }
        }

        controller.callbackOnClickExpand = () => OnClickExpand();
        controller.callbackOnClickEquipment = (equipmentData) => OnClickEquipment(equipmentData);
        // Uses the row's change animation instead of its entrance animation.
        controller.StartChange(listData, rowIndex == 0);
    }
}
