/*
 * Holds the player's equipment list, the equipment slot capacity and the egg store. It also checks
 * and spends currencies and credits stackable rewards into player or mount data.
 * ExtendEquipmentSlot first checks the price and balance locally and shows the loading overlay. It
 * then asks the webservice to extend the slots. On success it adopts the slot info and gold and
 * diamond balances sent back by the server, rather than subtracting the price locally. Equipment
 * that is in use does not count against the slot limit, so free space is the limit minus the
 * unused items.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using MonsterTrainer;
using Facebook.Unity;

[System.Serializable]
public class InventoryData
{
    List<EquipmentItemData> _equipments;
    /// <summary>
    /// The setter turns null into an empty list, so the getter never returns null.
    /// </summary>
    public List<EquipmentItemData> equipments
    {
        get
        {
            if (_equipments == null)
            {
                _equipments = new List<EquipmentItemData>();
            }

            return _equipments;
        }
        set
        {
            if (value == null)
            {
                _equipments = new List<EquipmentItemData>();
            }
            else
            {
                _equipments = value;
            }
            
        }
    }
    public BasicSlotInfo basicSlotEquipmentInfo;

    /// <summary>
    /// True when there is no slot info or no price, or when the price is the -1 marker, meaning no
    /// further extension is offered.
    /// </summary>
    public bool equipmentSlotHasExtendedMax
    {
        get
        {
            if (basicSlotEquipmentInfo == null || basicSlotEquipmentInfo.priceInfoNeedToExtend == null || basicSlotEquipmentInfo.priceInfoNeedToExtend.price == -1)
            {
                return true;
            }
            else
                return false;
        }
    }
    public int limitEquipmentSlot
    {
        get
        {            
            // Reads basicSlotEquipmentInfo without a null check, so it must be set before this is
            // used. The VIP bonus is added on top of the purchased slots.
            return basicSlotEquipmentInfo.currentSlot + DataManager.Instance.playerData.vipData.GetCurrentLevelInfo().inventoryLimitBonus;
        }
        
    }

    /// <summary>
    /// Counts only the items that DataManager does not report as in use; for example, 10 items with
    /// 3 in use gives 7.
    /// </summary>
    public int totalEquipmentsNotUsed
    {
        get
        {
            if (equipments == null || equipments.Count == 0)
                return 0;

            int _tmpTotalInUsed = 0;
            for (int i = 0; i < equipments.Count; i++)
            {
                if (DataManager.Instance.isEquipmentUsed(equipments[i]))
                {
                    _tmpTotalInUsed++;
                }
            }

            return equipments.Count - _tmpTotalInUsed;
        }
        
    }

    public int totalEquipmentSlotsEmpty
    {
        get
        {
            // For example, a limit of 30 with 7 unused items leaves 23. The result goes to zero or
            // below when the inventory is full, which ClaimMail checks with <= 0.
            return limitEquipmentSlot - totalEquipmentsNotUsed;
        }
    }

    public  EggStoreData eggStoreData
    {
        get
        {
            if (_eggStoreData == null)
            {
                _eggStoreData = new EggStoreData();
            }
            return _eggStoreData;
        }
        set
        {
            _eggStoreData = value;
        }
    }
    EggStoreData _eggStoreData;

    /// <summary>
    /// Both members are set at construction, and their getters still recreate them if they are
    /// later set to null.
    /// </summary>
    public InventoryData ()
    {
        equipments = new List<EquipmentItemData>();
        eggStoreData = new EggStoreData();
    }

    /// <summary>
    /// Gold and social points are matched explicitly, and every other currency is compared against
    /// diamonds.
    /// </summary>
    public bool CanBuyWithPrice(PriceInfo _priceInfo) {
		if (_priceInfo.currency == PriceInfo.Currency.gold) {
			return DataManager.Instance.playerData.gold >= _priceInfo.price;
		} else if (_priceInfo.currency == PriceInfo.Currency.socialPoint) {
			return DataManager.Instance.playerData.socialPoint >= _priceInfo.price;
		}
		
		return DataManager.Instance.playerData.diamond >= _priceInfo.price;
	}

	/// <summary>
	/// Uses the same currency mapping as CanBuyWithPrice but does not check the balance itself.
	/// </summary>
	public void ConsumeCash(PriceInfo _priceInfo) {
		if (_priceInfo.currency == PriceInfo.Currency.gold) {
			DataManager.Instance.playerData.gold -= _priceInfo.price;
		} else if (_priceInfo.currency == PriceInfo.Currency.socialPoint) {
			DataManager.Instance.playerData.socialPoint -= _priceInfo.price;
		} else {
			DataManager.Instance.playerData.diamond -= _priceInfo.price;
		}
	}

    /// <summary>
    /// Currencies, EXP and stamina go to player data. An endless mode ticket ignores quantity and
    /// only unlocks the mode. Soul stones go to the matching mount's detail.
    /// </summary>
    public void AddStackableItem(ItemInfo.ItemID id, int quantity)
    {
        if (id == ItemInfo.ItemID.gold || id == ItemInfo.ItemID.goldCollected)
        {
            DataManager.Instance.playerData.gold += quantity;
        }
        else if (id == ItemInfo.ItemID.diamond)
        {
            DataManager.Instance.playerData.diamond += quantity;
        }
        else if (id == ItemInfo.ItemID.endlessModeTicket)
        {
            DataManager.Instance.isEndlessModeUnlocked = true;
        }
        else if (id == ItemInfo.ItemID.exp)
        {
            DataManager.Instance.playerData.AddExp(quantity);
        }
        else if (id == ItemInfo.ItemID.socialPoint)
        {
            DataManager.Instance.playerData.socialPoint += quantity;
        }
		else if (id == ItemInfo.ItemID.stamina)
		{
			DataManager.Instance.playerData.staminaInfo.stamina += quantity;
			// Stamina is raised directly and then recalculated so the derived stamina state stays
			// consistent.
			DataManager.Instance.playerData.reCaculateStamina();
		}
        else if (id == ItemInfo.ItemID.originalMountSoulStone)
        {
            // The generic original-mount soul stone is credited to whichever mount type is
            // currently the original one.
            DataManager.Instance.mountData.GetMountDetail(DataManager.Instance.mountData.originalMountType).soulStone += quantity;
        }
        else
        {
            // Any id that is not matched here is ignored without error.
            switch (id)
            {
                case ItemInfo.ItemID.SoulStone_Quadevia_00:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_00).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_01:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_01).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_02:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_02).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_03:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_03).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_04:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_04).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_05:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_05).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_06:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_06).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_07:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_07).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_08:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_08).soulStone += quantity;
                    break;
                case ItemInfo.ItemID.SoulStone_Quadevia_09:
                    DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_09).soulStone += quantity;
                    break;
            } 
        }
        
    }
   
    public void AddEquipment (EquipmentItemData data)
    {
        equipments.Add(data);
    }

    public void RemoveEquipment(EquipmentItemData data)
    {
        equipments.Remove(data);
    }

    /// <summary>
    /// The callback is optional and is called exactly once on each path: maximum reached, too
    /// little currency, server success or server error.
    /// </summary>
    public void ExtendEquipmentSlot(Action<ExtendEquipmentSlotResult> _result = null)
    {
        ExtendEquipmentSlotResult _tmpExtendPetSlotResult = new ExtendEquipmentSlotResult();

        // A negative price means no more extensions; equipmentSlotHasExtendedMax treats -1 the
        // same way.
        if (basicSlotEquipmentInfo.priceInfoNeedToExtend.price < 0)
        {
            _tmpExtendPetSlotResult.Init(ExtendEquipmentSlotResult.Status.MaximumSlot);
            if (_result != null)
            {
                _result(_tmpExtendPetSlotResult);
            }
            return;
        }


        // Only diamond and gold balances are checked before the request; any other currency goes
        // straight to the server.
        switch (basicSlotEquipmentInfo.priceInfoNeedToExtend.currency)
        {
            case PriceInfo.Currency.diamond:
                {
                    if (DataManager.Instance.playerData.diamond < basicSlotEquipmentInfo.priceInfoNeedToExtend.price)
                    {
                        _tmpExtendPetSlotResult.Init(ExtendEquipmentSlotResult.Status.NotEnoughDiamond);
                        if (_result != null)
                        {
                            _result(_tmpExtendPetSlotResult);
                        }
                        return;
                    }
                }
                break;
            case PriceInfo.Currency.gold:
                {
                    if (DataManager.Instance.playerData.gold < basicSlotEquipmentInfo.priceInfoNeedToExtend.price)
                    {
                        _tmpExtendPetSlotResult.Init(ExtendEquipmentSlotResult.Status.NotEnoughGold);
                        if (_result != null)
                        {
                            _result(_tmpExtendPetSlotResult);
                        }
                        return;
                    }
                }
                break;
        }

        LoadingCanvas.Instance.Show();
        
        WebserviceHelper.Instance.ExtendEquipmentSlot((isSuccess , error , res) =>
        {
            // The overlay is hidden first, so it closes on both success and failure.
            LoadingCanvas.Instance.Hide();
            if (isSuccess)
            {
                //track
                if (basicSlotEquipmentInfo.priceInfoNeedToExtend.currency == PriceInfo.Currency.diamond)
                {
                    if (FB.IsInitialized)
                    {
                        Dictionary<string, object> tmpDic = new Dictionary<string, object>();
                        tmpDic[AppEventParameterName.Description] = "Extend Equipment Inventory";
						tmpDic["Amount"] = basicSlotEquipmentInfo.priceInfoNeedToExtend.price.ToString();

						// Logged through the Facebook SDK as spent credits, with the price as the
						// value.
						FB.LogAppEvent(AppEventName.SpentCredits, basicSlotEquipmentInfo.priceInfoNeedToExtend.price, tmpDic);
                    }

                    if (XCTManager.Instance != null)
                    {
						Dictionary<string, string> tmpObject = new Dictionary<string, string>();
						tmpObject["af_content_type"] = "Extend Equipment Inventory";
						tmpObject["af_price"] = basicSlotEquipmentInfo.priceInfoNeedToExtend.price.ToString();

						XCTManager.Instance.TrackRichEvent("af_spent_credits", tmpObject);
                    }
                }

                // The server's slot info and balances replace the local values, so the cost is
                // never subtracted locally.
                basicSlotEquipmentInfo = res.basicSlotEquipmentInfo;

                DataManager.Instance.playerData.gold = res.gold;
                DataManager.Instance.playerData.diamond = res.diamond;

                _tmpExtendPetSlotResult.Init(ExtendEquipmentSlotResult.Status.Successful);
                if (_result != null)
                {
                    _result(_tmpExtendPetSlotResult);
                }
            }
            else
            {
                _tmpExtendPetSlotResult.Init(ExtendEquipmentSlotResult.Status.ErrorFromServer , error);
                if (_result != null)
                {
                    _result(_tmpExtendPetSlotResult);
                }
            }
        });


    }
    
}
