/*
 * Owns the five item slots and the expand button that make up one scroll row. Awake builds them
 * once from prefabs. StartShow and StartChange then either show the button in place of slot 0 or
 * hide it, and feed each remaining slot its pet by position. Show staggers the slots, while Change
 * updates them all at once. Item and button clicks are relayed upward through callbackOnClickPet
 * and callbackOnClickExpand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPetScrollViewRowController : MonoBehaviour
{
    [Header("[Setup]")]
    public UIPetScrollViewItemController prefabItemController;
    public UIPetExpandButtonController prefabExpandButtonController;

    [Header("[Debug]")]
    public Coroutine behaviorShake;
    public UIPetExpandButtonController expandButtonController;
    public List<UIPetScrollViewItemController> listItem;

    public Action<PetDetail> callbackOnClickPet;
    public Action callbackOnClickExpand;

    public void Awake()
    {
        // The button is created before the items, so it comes first among this row's children.
        expandButtonController = CreateExpandButtonController();
        // Any entries left in the serialized list are dropped, and Awake fills it with exactly
        // five new slots, matching five pets per row in the scroll view.
        listItem.Clear();
        for (int i = 0; i < 5; i++) listItem.Add(CreateItemController());
    }

    public UIPetExpandButtonController CreateExpandButtonController()
    {
        var controller = UIPetExpandButtonController.Instantiate(prefabExpandButtonController);
        controller.transform.SetParent(transform, false);
        return controller;
    }
    public UIPetScrollViewItemController CreateItemController()
    {
        var controller = UIPetScrollViewItemController.Instantiate(prefabItemController);
        controller.transform.SetParent(transform, false);
        return controller;
    }

    //Functions
    public void OnClickPet(PetDetail petDetail)
    {
        if (callbackOnClickPet != null) callbackOnClickPet(petDetail);
    }
    public void OnClickExpand()
    {
        if (callbackOnClickExpand != null) callbackOnClickExpand();
    }

    public Coroutine StartShake()
    {
        return behaviorShake = StartCoroutine(Shake());
    }
    public void StopShake()
    {
        // Items are stopped only if this row started a shake.
        if (behaviorShake != null)
        {
            for (int i = 0; i < listItem.Count; i++)
            {
                var itemController = listItem[i];
                itemController.StopShake();
            }
        }
        behaviorShake = null;
    }
    public System.Collections.IEnumerator Shake()
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            var itemController = listItem[i];
            itemController.StartShake();
        }
        yield return null;
    }

    public Coroutine StartShow(List<PetDetail> listPetDetail, bool isShowExpandButton)
    {
        return StartCoroutine(Show(listPetDetail, isShowExpandButton));
    }
    public System.Collections.IEnumerator Show(List<PetDetail> listPetDetail, bool isShowExpandButton)
    {
        int index = 0;
        if (isShowExpandButton)
        {
            // Slot 0 is hidden and the button is shown in its place. Index starts at 1, so
            // position 0 of the list, the null placeholder from the scroll view, is never read.
            listItem[0].gameObject.SetActive(false);
            expandButtonController.callbackOnClickExpand = OnClickExpand;
            expandButtonController.StartShow();
            index++;
        }
        else
        {
            expandButtonController.gameObject.SetActive(false);
        }


        for (int i = index; i < listItem.Count; i++)
        {
            // A list shorter than five leaves the trailing slots with null, which the item draws
            // as an empty slot. Every slot is still activated.
            var petDetail = i < listPetDetail.Count ? listPetDetail[i] : null;
            var itemController = listItem[i];
            itemController.callbackOnClickPet = OnClickPet;
            itemController.gameObject.SetActive(true);
            // Each slot waits 0.04 s per position, so slot 4 starts its grow 0.16 s after slot 0.
            itemController.StartShow(petDetail, 0.04f * i);
        }

        yield break;
    }

    public Coroutine StartChange(List<PetDetail> listPetDetail, bool isShowExpandButton)
    {
        return StartCoroutine(Change(listPetDetail, isShowExpandButton));
    }
    public System.Collections.IEnumerator Change(List<PetDetail> listPetDetail, bool isShowExpandButton)
    {
        int index = 0;

        if (isShowExpandButton)
        {
            listItem[0].gameObject.SetActive(false);
            expandButtonController.callbackOnClickExpand = OnClickExpand;
            expandButtonController.StartChange();
            index++;
        }
        else
        {
            expandButtonController.gameObject.SetActive(false);
        }

        for (int i = index; i < listItem.Count; i++)
        {
            var petDetail = i < listPetDetail.Count ? listPetDetail[i] : null;
            var itemController = listItem[i];
            itemController.callbackOnClickPet = OnClickPet;
            itemController.gameObject.SetActive(true);
            // There is no delay here: every slot collapses and refreshes together.
            itemController.StartChange(petDetail);
        }
        yield break;
    }
}
