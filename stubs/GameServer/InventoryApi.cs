// A stand-in for the game's server: equipment and the egg slots.
using System;
using System.Linq;

namespace GameServerStandIn;

internal static class InventoryApi
{
    public static readonly Price ExtendPrice = new Price(Currency.Diamond, 50);
    public const int ExtendSlots = 5;
    public const int SellGold = 100;
    // Waiting time is bought by the diamond, as the client prices it (GameInformation.timeFor1Diamond seconds each).
    public const int SecondsPerDiamond = 600;

    public static void Register(Router router)
    {
        router.Add("/equipment/equip", Equip);
        router.Add("/equipment/unequip", Unequip);
        router.Add("/equipment/sell", Sell);
        router.Add("/equipment/extend", Extend);
        router.Add("/egg/hatch", Hatch);
        router.Add("/egg/open", call => Open(call, false));
        router.Add("/egg/openNow", call => Open(call, true));
    }

    // Weapons are ItemIDs 100.., clothes (hats) 200.., jewels 300...
    static void Wear(MountState mount, EquipmentState equipment, string id)
    {
        if (equipment.infoId < Item.FirstHat) mount.weaponId = id;
        else if (equipment.infoId < Item.FirstJewel) mount.hatId = id;
        else mount.jewelId = id;
    }

    static void TakeOffEverywhere(Player player, EquipmentState equipment)
    {
        foreach (MountState mount in player.mounts)
        {
            if (mount.weaponId == equipment.id) mount.weaponId = null;
            if (mount.hatId == equipment.id) mount.hatId = null;
            if (mount.jewelId == equipment.id) mount.jewelId = null;
        }
    }

    static object Equip(Call call)
    {
        Player player = call.player;
        EquipmentState equipment = player.Equipment(call.Str("equipmentId"));
        MountState mount = player.Mount(call.Int("mount"));
        if (equipment == null || mount == null || !mount.hasSummoned) return Errors.Unknown();
        TakeOffEverywhere(player, equipment);
        Wear(mount, equipment, equipment.id);
        return new { };
    }

    static object Unequip(Call call)
    {
        Player player = call.player;
        EquipmentState equipment = player.Equipment(call.Str("equipmentId"));
        MountState mount = player.Mount(call.Int("mount"));
        if (equipment == null || mount == null) return Errors.Unknown();
        if (mount.weaponId != equipment.id && mount.hatId != equipment.id && mount.jewelId != equipment.id) return Errors.State();
        Wear(mount, equipment, null);
        return new { };
    }

    static object Sell(Call call)
    {
        Player player = call.player;
        EquipmentState equipment = player.Equipment(call.Str("equipmentId"));
        if (equipment == null) return Errors.Unknown();
        TakeOffEverywhere(player, equipment);
        player.equipments.Remove(equipment);
        player.gold += SellGold;
        return new { gold = player.gold };
    }

    static object Extend(Call call)
    {
        Player player = call.player;
        Failure failure = player.Pay(ExtendPrice);
        if (failure != null) return failure;
        player.equipmentSlots += ExtendSlots;
        return new { basicSlotEquipmentInfo = player.EquipmentSlotInfo(), gold = player.gold, diamond = player.diamond };
    }

    public static int DiamondsFor(double seconds)
    {
        return (int)Math.Ceiling(Math.Max(0, seconds) / SecondsPerDiamond);
    }

    static EggSlot Slot(Call call)
    {
        int index = call.Int("slotIndex");
        return index >= 0 && index < call.player.eggs.Length ? call.player.eggs[index] : null;
    }

    // One egg hatches at a time.
    static object Hatch(Call call)
    {
        EggSlot slot = Slot(call);
        if (slot == null || slot.status == EggStatus.Invalid) return Errors.Unknown();
        if (slot.status != EggStatus.NewEgg || call.player.eggs.Any(s => s.status == EggStatus.Hatching && s.end > DateTime.UtcNow)) return Errors.State();
        slot.status = EggStatus.Hatching;
        slot.end = DateTime.UtcNow.AddSeconds(UserApi.EggHatchSeconds);
        return new { };
    }

    // What hatches is the real server's roll: here the plainest pet (Rewards.NewPet).
    static object Open(Call call, bool now)
    {
        Player player = call.player;
        EggSlot slot = Slot(call);
        if (slot == null || slot.status == EggStatus.Invalid) return Errors.Unknown();
        bool ready = slot.status == EggStatus.Hatched || (slot.status == EggStatus.Hatching && slot.end <= DateTime.UtcNow);
        if (!ready && !now) return Errors.State();
        if (player.PetSlotsFull) return Errors.Full();
        if (!ready)
        {
            double wait = slot.status == EggStatus.Hatching ? (slot.end - DateTime.UtcNow).TotalSeconds : UserApi.EggHatchSeconds;
            Failure failure = player.Pay(Currency.Diamond, DiamondsFor(wait));
            if (failure != null) return failure;
        }
        slot.status = EggStatus.Invalid;
        slot.egg = Item.None;
        PetState pet = Rewards.NewPet(player);
        return new { diamond = player.diamond, rewards = new[] { new { pet } } };
    }
}
