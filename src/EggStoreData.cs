/*
 * Manages the player's four egg slots, each moving from empty (Invalid) to NewEgg, then Hatching,
 * then Hatched. AddEgg fills the first empty slot, HatchEgg starts a timer from the egg's
 * configured hatch time, and ReCalculateHatchTime marks slots whose timer has run out as Hatched.
 * Every count and flag is worked out by scanning the slots list, so none of them is stored. The
 * file also defines the result object passed back when extending equipment slots.
 */
using UnityEngine;
using System.Collections.Generic;
using MonsterTrainer;

[System.Serializable]
public class EggStoreData
{
    public EggSlotData slot1;
    public EggSlotData slot2;
    public EggSlotData slot3;
    public EggSlotData slot4;

    List<EggSlotData> _slots;
    /// <summary>
    /// Built on first read from the four slot fields and kept afterwards, so it keeps referring to
    /// those same slot objects even if a slot field is later given a new object.
    /// </summary>
    public List<EggSlotData> slots
    {
        get
        {
            if (_slots == null)
            {
                _slots = new List<EggSlotData>()
                {
                   slot1,
                   slot2,
                   slot3,
                   slot4
                };
            }
            return _slots;
        }
    }

    /// <summary>
    /// One slot can always hatch, plus the current VIP level's bonus; for example, a bonus of 2
    /// allows 3 eggs to hatch at once.
    /// </summary>
    public int maxNumberOfHatchingEgg
    {
        get
        {
            return 1 + DataManager.Instance.playerData.vipData.GetCurrentLevelInfo().hatchEggSlotBonus;
        }
        
    }

    public bool canHatchEgg
    {
        get
        {
            // Both conditions are needed: room under the VIP limit and at least one egg not yet
            // started.
            return numberOfHatchingEgg < maxNumberOfHatchingEgg && numberOfNewEgg > 0;
        }
    }

    public bool canAddEgg
    {
        get
        {
            return numberOfEmptySlot > 0;
        }
    }

    public int numberOfEgg
    {
        get
        {
            // Slots that are not Invalid count as holding an egg, so two empty slots give 4 - 2 =
            // 2 eggs.
            return 4 - numberOfEmptySlot;
        }
    }

    public EggStoreData()
    {
        slot1 = new EggSlotData();
        slot2 = new EggSlotData();
        slot3 = new EggSlotData();
        slot4 = new EggSlotData();
    }

    /// <summary>
    /// Only the first Invalid slot in slot order is filled, and it records the mount that is
    /// current at that moment. When all four slots are taken, nothing happens.
    /// </summary>
    public void AddEgg(ItemInfo.ItemID id)
    {
        if (canAddEgg)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].status == EggStatus.Invalid)
                {
                    slots[i].egg = id;
                    slots[i].mountType = DataManager.Instance.mountData.currentMountDetail.mountType;
                    slots[i].status = EggStatus.NewEgg;
                    break;
                }
            }
        }
        
    }

    private int numberOfHatchingEgg
    {
        get
        {
            var ret = 0;
            slots.ForEach(x =>
            {
                if (x.status == EggStatus.Hatching)
                    ret++;
                               
            });
            return ret;
        }
    }

    public int numberOfHatchedEgg
    {
        get
        {
            var ret = 0;
            slots.ForEach(x =>
            {
                if (x.status == EggStatus.Hatched)
                    ret++;

            });
            return ret;
        }
    }

    private int numberOfNewEgg
    {
        get
        {
            var ret = 0;
            slots.ForEach(x =>
            {
                if (x.status == EggStatus.NewEgg)
                    ret++;

            });
            return ret;
        }
    }

    private int numberOfEmptySlot
    {
        get
        {
            var ret = 0;
            slots.ForEach(x =>
            {
                if (x.status == EggStatus.Invalid)
                    ret++;

            });
            return ret;
        }
    }

    /// <summary>
    /// Call this before reading statuses. A Hatching slot only becomes Hatched here, once the local
    /// clock is past endTime; for example, 5 seconds past gives a positive duration and the slot
    /// flips.
    /// </summary>
    public void ReCalculateHatchTime()
    {
        slots.ForEach(x =>
        {
            if (x.status == EggStatus.Hatching)
            {
                var durationFromEndTime = (System.DateTime.Now - x.endTime).TotalSeconds;
                if (durationFromEndTime > 0)
                {
                    x.status = EggStatus.Hatched;
                }
            }
        });
    }

    /// <summary>
    /// The index runs from 0 to 3, and anything outside that range throws from the list indexer.
    /// The hatching limit is not checked here; canHatchEgg reports it. The cast to EggInfo throws
    /// if the slot's item info is not an EggInfo.
    /// </summary>
    public void HatchEgg(int index)
    {
        var slot = slots[index];
        if (slot.status == EggStatus.NewEgg)
        {
            slot.status = EggStatus.Hatching;
            slot.endTime = System.DateTime.Now.AddSeconds(((EggInfo)GameInformation.instance.GetItemInfo(slot.egg)).hatchTime);
        }
    }
}


[System.Serializable]
public class EggSlotData
{
    /// <summary>
    /// Write-only: setting it converts a remaining number of seconds into an absolute endTime
    /// measured from now.
    /// </summary>
    public float timeLeft
    {
        set
        {
            endTime = System.DateTime.Now.AddSeconds(value);
        }
    }
   public EggStatus status;
   public ItemInfo.ItemID egg;
   public IMountInfo.MountType mountType = IMountInfo.MountType.Quadevia_00;
   public System.DateTime endTime;
}





/// <summary>
/// Passed to the ExtendEquipmentSlot callback; error is filled only when the status is
/// ErrorFromServer.
/// </summary>
public class ExtendEquipmentSlotResult
{
	public enum Status
	{
		Unknown,
		Successful,
		NotEnoughGold,
		NotEnoughDiamond,
		MaximumSlot,
		ErrorFromServer
	}

	public Status status;
	public WSError error;

	public ExtendEquipmentSlotResult()
	{
	}

	public void Init(Status _status, WSError _error = null)
	{
		status = _status;
		error = _error;
	}
}
