/*
 * Tracks consumable item counts as a serializable list of type and quantity entries. The list is
 * built lazily from GameInformation's consumableItemInfos, with one zero-quantity entry for each,
 * when AddNewConsumableItemData or GetDetail finds it null. Adding merges into an existing entry
 * of the same type. IsEmpty and GetDetail read the first entry whose type matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class ConsumableItemData
{
    public List<ConsumableItemDetail> listConsumableItemDetail;

    public void LoadDefaultFromGameInfomation()
    {
        // Seeding runs only on a null list; a non-null list, even an empty one, is never refilled.
        if (listConsumableItemDetail == null)
        {
            listConsumableItemDetail = new List<ConsumableItemDetail>();
            for (int i = 0; i < GameInformation.instance.consumableItemInfos.Count; i++)
            {
                ConsumableItemDetail consumableItem = new ConsumableItemDetail(GameInformation.instance.consumableItemInfos[i].myType, 0);
                listConsumableItemDetail.Add(consumableItem);
            }
        }
    }

    public void AddNewConsumableItemData(ConsumableItemDetail _consumableItemDetail)
    {
        if (_consumableItemDetail == null)
        {
            return;
        }
        if (listConsumableItemDetail == null)
        {
            this.LoadDefaultFromGameInfomation();
        }
        for (int i = 0; i < this.listConsumableItemDetail.Count; i++)
        {
            // A match adds the quantity as given and drops the passed object: a stored 3 plus an
            // incoming 2 becomes 5.
            if (this.listConsumableItemDetail[i].type == _consumableItemDetail.type)
            {
                this.listConsumableItemDetail[i].quantity += _consumableItemDetail.quantity;

                return;
            }
        }
        // With no match the caller's own object is stored, so later changes to that object change
        // the list.
        this.listConsumableItemDetail.Add(_consumableItemDetail);
    }

    public bool IsEmpty(ConsumableItemInfo.Type _type)
    {
        // This does not seed the list, so a null list reads as empty.
        if (this.listConsumableItemDetail == null || this.listConsumableItemDetail.Count == 0)
        {
            return true;
        }
        for (int i = 0; i < this.listConsumableItemDetail.Count; i++)
        {
            if (this.listConsumableItemDetail[i].type == _type)
            {
                return this.listConsumableItemDetail[i].IsEmpty();
            }
        }
        return true;
    }

    public ConsumableItemDetail GetDetail(ConsumableItemInfo.Type _type)
    {
        if (listConsumableItemDetail == null)
        {
            this.LoadDefaultFromGameInfomation();
        }
        if (this.listConsumableItemDetail == null || this.listConsumableItemDetail.Count == 0)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.LogError("List ConsumableItem is empty!");
            }
            return null;
        }
        for (int i = 0; i < this.listConsumableItemDetail.Count; i++)
        {
            if (this.listConsumableItemDetail[i].type == _type)
            {
                // The stored entry itself is returned, so edits to it change the kept counts.
                return this.listConsumableItemDetail[i];
            }
        }
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.LogError("Không có thông tin của ConsumableItem!");
        }
        return null;
    }
}
