/*
 * Lays a flat pet list out in rows of five for a recycling scroll rect, and can reserve the first
 * slot of row zero for an expand button. StartShow or StartChange stores the list and the flag,
 * computes a row count and hands it to scrollRect together with OnShowRow or OnChangeRow. Those
 * two methods map a row index to its slice of pets and pass that slice to the row's matching
 * animation. Clicks come back up through the row callbacks and leave through callbackOnClickPet
 * and callbackOnClickExpand. Shaking fans out to the rows held in scrollRect.listItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class UIPetScrollViewController : MonoBehaviour
{
    [FormerlySerializedAs("optimizer")] public OptimizedScrollRect scrollRect;
    public Coroutine behaviorShake;
    public List<PetDetail> listPetDetail;
    public Action<PetDetail> callbackOnClickPet;
    public Action callbackOnClickExpand;
    public bool isShowExpandButton;

    public void OnClickPet(PetDetail petDetail)
    {
        if (callbackOnClickPet != null) callbackOnClickPet(petDetail);
    }
    public void OnClickButtonExpand()
    {
        if (callbackOnClickExpand != null) callbackOnClickExpand();
    }

    public void OnShowRow(GameObject rowObject, int rowIndex)
    {
        var rowController = rowObject.GetComponent<UIPetScrollViewRowController>();
        var listDetail = new List<PetDetail>();
        int amount = rowController.listItem.Count;
        for (int i = 0; i < 5; i++)
        {
            // Subtracting one when the expand button is shown shifts every pet one slot to the
            // right: row 0 slot 0 gives -1, row 0 slot 1 gives pet 0, and row 2 slot 3 gives 10 +
            // 3 - 1 = 12.
            int index = (rowIndex * 5) + i - (isShowExpandButton ? 1 : 0);
            if (index < 0)
            {
                // The null keeps position 0 occupied. The row skips slot 0 under the expand
                // button, so this lets it read pets by the same slot index.
                listDetail.Add(null);
            }
            else if (index < listPetDetail.Count)
            {
                listDetail.Add(listPetDetail[index]);
            }
        }

        rowController.callbackOnClickPet = OnClickPet;
        rowController.callbackOnClickExpand = OnClickButtonExpand;
        rowController.gameObject.SetActive(true);
        rowController.StartShow(listDetail, (isShowExpandButton && rowIndex == 0));
    }
    public void OnChangeRow(GameObject rowObject, int rowIndex)
    {
        var rowController = rowObject.GetComponent<UIPetScrollViewRowController>();
        var listDetail = new List<PetDetail>();

        int amount = rowController.listItem.Count;
        for (int i = 0; i < 5; i++)
        {
            int index = (rowIndex * 5) + i - (isShowExpandButton ? 1 : 0);
            if (index < 0)
            {
                listDetail.Add(null);
            }
            else if (index < listPetDetail.Count)
            {
                listDetail.Add(listPetDetail[index]);
            }
        }

        rowController.callbackOnClickPet = OnClickPet;
        rowController.callbackOnClickExpand = OnClickButtonExpand;
        rowController.gameObject.SetActive(true);
        rowController.StartChange(listDetail, (isShowExpandButton && rowIndex == 0));
    }

    public Coroutine StartShake()
    {
        return behaviorShake = StartCoroutine(Shake());
    }
    public void StopShake()
    {
        if (behaviorShake != null)
        {
            for (int i = 0; i < scrollRect.listItem.Count; i++)
            {
                var row = scrollRect.listItem[i].GetComponent<UIPetScrollViewRowController>();
                if (row != null) row.StopShake();
            }
        }
        behaviorShake = null;
    }
    public System.Collections.IEnumerator Shake()
    {
        for (int i = 0; i < scrollRect.listItem.Count; i++)
        {
            var row = scrollRect.listItem[i].GetComponent<UIPetScrollViewRowController>();
            if (row != null) row.StartShake();
        }
        yield return null;
    }

    public void StartShow(List<PetDetail> newListPetDetail, bool showExpandButton = false)
    {
        listPetDetail = newListPetDetail;
        isShowExpandButton = showExpandButton;
        int amount = listPetDetail.Count + (isShowExpandButton ? 1 : 0);
        // Rows cover at least the pet slot limit, so empty slots are still drawn. With
        // limitPetSlot 12, 14 pets plus the button give max(3, 3) = 3 rows, while 16 pets plus the
        // button give max(3, 4) = 4.
        int rowAmount = Mathf.Max(Mathf.CeilToInt(DataManager.Instance.petData.limitPetSlot / 5f), Mathf.CeilToInt(amount / 5f));
        scrollRect.StartShow(rowAmount, OnShowRow);
    }
    public void StartChange(List<PetDetail> newListPetDetail, bool showExpandButton = false)
    {
        listPetDetail = newListPetDetail;
        isShowExpandButton = showExpandButton;
        int amount = listPetDetail.Count + (isShowExpandButton ? 1 : 0);
        int rowAmount = Mathf.Max(Mathf.CeilToInt(DataManager.Instance.petData.limitPetSlot / 5f), Mathf.CeilToInt(amount / 5f));
        scrollRect.StartChange(rowAmount, OnChangeRow);
    }
}
