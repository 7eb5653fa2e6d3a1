/*
 * Owns one grid row, made of an expand-slots button and five equipment cells that Awake
 * instantiates once and that are reused each time the row is drawn. StartShow and StartChange hide
 * or show the expand button and hand listData[i] to the cell at position i. They forward cell and
 * button clicks upward through callbackOnClickEquipment and callbackOnClickExpand. Both coroutines
 * do all their work in their first frame; the cell animations run on the cells' own coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentScrollviewRowController : MonoBehaviour
{
    [Header("[Setup]")]
    public EquipmentScrollviewItemController prefabItemController;
    public EquipmentScrollviewExpandController prefabExpandButtonController;

    [Header("[Debug]")]
    public EquipmentScrollviewExpandController expandButtonController;
    /// <summary>
    /// Holds five cells after Awake; cell i displays listData[i].
    /// </summary>
    public List<EquipmentScrollviewItemController> listItemController;

    public System.Action<EquipmentItemData> callbackOnClickEquipment;

    public System.Action callbackOnClickExpand;

    /// <summary>
    /// Per-cell stagger in seconds for the show animation: cell i waits delay times i, so cell 4
    /// starts after 0.8 seconds by default.
    /// </summary>
    public float delay = 0.2f;

    public void Awake()
    {
        // Clearing drops any entries saved with the prefab, so the list holds only the cells
        // created here.
        this.listItemController.Clear();
        // The expand button is created before the cells, so it comes first among the row's
        // children.
        this.expandButtonController = CreateExpandButton();

        for (int i = 0; i < 5; i++)
        {
            this.listItemController.Add(CreateItem());
        }
    }

    public void OnClickEquipment(EquipmentItemData equipmentData)
    {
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

    public EquipmentScrollviewItemController CreateItem()
    {
        EquipmentScrollviewItemController itemController = Instantiate(prefabItemController);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        itemController.transform.SetParent(this.transform, false);
        return itemController;
    }

    public EquipmentScrollviewExpandController CreateExpandButton()
    {
        EquipmentScrollviewExpandController expandButtonController = Instantiate(prefabExpandButtonController);
        expandButtonController.transform.SetParent(this.transform, false);
        return expandButtonController;
    }

    public Coroutine StartShow(List<EquipmentItemData> listData, bool isShowExpandButton)
    {
        this.gameObject.SetActive(true);
        return StartCoroutine(Show(listData, isShowExpandButton));
    }

    public IEnumerator Show(List<EquipmentItemData> listData, bool isShowExpandButton)
    {
        // pre-show
        for (int i = 0; i < listItemController.Count; ++i)
        {
            var itemController = listItemController[i];
            // Every cell starts active but invisible; each cell's own show or change coroutine
            // sets alpha back to one.
            itemController.canvasGroup.alpha = 0;
            itemController.gameObject.SetActive(true);
        }

        // Show From 0 To N - 1
        int index = 0;

        #region Expand Button
        if (isShowExpandButton)
        {
            // Cell 0 is hidden so the expand button takes its place; listData[0] is the null
            // placeholder for that cell.
            listItemController[0].gameObject.SetActive(false);
            expandButtonController.callbackOnClickExpand = () => OnClickExpand();
            expandButtonController.StartShow();
            // Starting the loop at 1 skips the hidden cell.
            index++;
        }
        else
        {
            expandButtonController.gameObject.SetActive(false);
        }

        #endregion Expand Button

        for (int i = index; i < listItemController.Count; ++i)
        {
            var itemController = listItemController[i];
            // A row with fewer than five entries gives the trailing cells null, which they draw as
            // blank slots.
            var data = (i < listData.Count ? listData[i] : null);
            itemController.callbackOnClick = OnClickEquipment;
            // Cell i waits delay × i, counting the skipped cell 0's position, so in row 0 the
            // first item waits 0.2 seconds.
            itemController.StartShow(data, delay * i);
        }

        yield break;
    }

    public Coroutine StartChange(List<EquipmentItemData> listData, bool isShowExpandButton)
    {
        this.gameObject.SetActive(true);
        return StartCoroutine(Change(listData, isShowExpandButton));
    }

    public IEnumerator Change(List<EquipmentItemData> listData, bool isShowExpandButton)
    {
        for (int i = 0; i < listItemController.Count; ++i)
        {
            var itemController = listItemController[i];
            itemController.canvasGroup.alpha = 0;
            itemController.gameObject.SetActive(true);
        }

        // Show From 0 To N - 1
        int index = 0;
        #region Expand Button
        if (isShowExpandButton)
        {
            listItemController[0].gameObject.SetActive(false);
            expandButtonController.callbackOnClickExpand = () => OnClickExpand();
            // Uses the button's quick change animation, which also refreshes its count text.
            expandButtonController.StartChange();
            index++;
        }
        else
        {
            expandButtonController.gameObject.SetActive(false);
        }

        #endregion Expand Button

        for (int i = index; i < listItemController.Count; ++i)
        {
            var itemController = listItemController[i];
            var data = (i < listData.Count ? listData[i] : null);
            itemController.callbackOnClick = OnClickEquipment;
            // Cells change all at once, with no stagger delay.
            itemController.StartChange(data);
        }

        yield break;
    }
}
