// A stand-in for the game's server: pets (pettomon).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

internal static class PetApi
{
    public static readonly Price ExtendPrice = new Price(Currency.Diamond, 50);
    public const int ExtendSlots = 5;
    public const int SellGold = 100;
    // Leveling as the client's own estimate (PetDetail.CheckLeveling): a food pet gives 500 per evolution and half the exp
    // it has earned; level L needs expToLevel[L], a pet stops at its evolution's cap; the gold is a tenth of the exp.
    static readonly int[] expToLevel = Enumerable.Range(0, 50).Select(l => l * 200).ToArray();
    // Gold by current evolution / skill level, and pets eaten to evolve, as the client's own tables (PetData).
    static readonly int[] evolveGold = { 0, 1000, 3000, 9000, 27000 };
    static readonly int[] evolveFoods = { 0, 1, 2, 3, 4 };
    static readonly int[] skillGold = { 0, 1000, 3000, 9000, 27000 };

    public static void Register(Router router)
    {
        router.Add("/pettomon/leveling", Leveling);
        router.Add("/pettomon/evolve", Evolve);
        router.Add("/pettomon/upgrade", UpgradeSkill);
        router.Add("/pettomon/equip", Equip);
        router.Add("/pettomon/unequip", Unequip);
        router.Add("/pettomon/sell", Sell);
        router.Add("/pettomon/lock", Lock);
        router.Add("/pettomon/widen", Widen);
        router.Add("/pettomon/dex", call => new { pettodex = call.player.petTypesSeen.OrderBy(t => t).ToList() });
    }

    static bool InUse(Player player, PetState pet)
    {
        return pet.isLocked || player.petOnLeftId == pet.id || player.petOnRightId == pet.id;
    }

    // The pets to eat: all owned, none of them the fed pet, locked or riding along.
    static Failure Foods(Player player, PetState pet, List<string> ids, out List<PetState> foods)
    {
        foods = new List<PetState>();
        if (ids == null || ids.Count != ids.Distinct().Count()) return Errors.Missing();
        foreach (string id in ids)
        {
            PetState food = player.Pet(id);
            if (food == null || food == pet) return Errors.Unknown();
            if (InUse(player, food)) return Errors.State();
            foods.Add(food);
        }
        return null;
    }

    static object Leveling(Call call)
    {
        Player player = call.player;
        PetState pet = player.Pet(call.Str("petId"));
        if (pet == null) return Errors.Unknown();
        List<PetState> foods;
        Failure failure = Foods(player, pet, call.StrList("foods"), out foods);
        if (failure != null) return failure;
        if (foods.Count == 0) return Errors.Missing();
        int cap = pet.levelEvolution >= evolveGold.Length ? expToLevel.Length : pet.levelEvolution * 10;
        if (pet.level >= cap) return Errors.Max();
        int exp = foods.Sum(f => f.levelEvolution * 500 + (Enumerable.Range(1, Math.Max(0, f.level - 1)).Sum(l => expToLevel[l]) + f.exp) / 2);
        failure = player.Pay(Currency.Gold, exp / 10);
        if (failure != null) return failure;
        foods.ForEach(f => player.pets.Remove(f));
        pet.exp += exp;
        while (pet.level < cap && pet.exp >= expToLevel[pet.level])
        {
            pet.exp -= expToLevel[pet.level];
            pet.level++;
        }
        if (pet.level >= cap) pet.exp = 0;
        return new { level = pet.level, exp = pet.exp, gold = player.gold };
    }

    // Which passive skill an evolution unlocks is the real server's roll: here the first pet skill
    // (IPassiveSkillInfo.Type from GreatAmmunition on) that the pet does not hold yet, at level 1.
    // The pet starts again at level 1 of its new evolution, as the client's estimate (PetDetail.CheckEvolve) shows.
    const int FirstPetSkill = 10;

    static object Evolve(Call call)
    {
        Player player = call.player;
        PetState pet = player.Pet(call.Str("petId"));
        if (pet == null) return Errors.Unknown();
        if (pet.levelEvolution >= evolveGold.Length) return Errors.Max();
        if (pet.level != pet.levelEvolution * 10) return Errors.State();
        List<PetState> foods;
        Failure failure = Foods(player, pet, call.StrList("foods"), out foods);
        if (failure != null) return failure;
        if (foods.Count < evolveFoods[pet.levelEvolution]) return Errors.Short(Errors.NotEnoughItem);
        failure = player.Pay(Currency.Gold, evolveGold[pet.levelEvolution]);
        if (failure != null) return failure;
        foods.ForEach(f => player.pets.Remove(f));
        pet.levelEvolution++;
        pet.level = 1;
        pet.exp = 0;
        SkillState skill = new SkillState { type = FirstPetSkill, level = 1 };
        while (pet.passiveSkills.Exists(s => s.type == skill.type)) skill.type++;
        pet.passiveSkills.Add(skill);
        return new { level = pet.level, levelEvolution = pet.levelEvolution, gold = player.gold, newPassiveSkill = skill };
    }

    static object UpgradeSkill(Call call)
    {
        Player player = call.player;
        PetState pet = player.Pet(call.Str("petId"));
        int index = call.Int("passiveSkillIndex");
        if (pet == null || index < 0 || index >= pet.passiveSkills.Count) return Errors.Unknown();
        SkillState skill = pet.passiveSkills[index];
        if (skill.level >= skillGold.Length) return Errors.Max();
        List<PetState> foods;
        Failure failure = Foods(player, pet, new List<string> { call.Str("foodId") }, out foods);
        if (failure != null) return failure;
        failure = player.Pay(Currency.Gold, skillGold[skill.level]);
        if (failure != null) return failure;
        player.pets.Remove(foods[0]);
        skill.level++;
        return new { level = skill.level, gold = player.gold };
    }

    static object Equip(Call call)
    {
        Player player = call.player;
        PetState pet = player.Pet(call.Str("petId"));
        int pos = call.Int("pos");
        if (pet == null) return Errors.Unknown();
        if (pos != 0 && pos != 1) return Errors.Missing();
        if (pos == 0)
        {
            if (player.petOnRightId == pet.id) player.petOnRightId = "-1";
            player.petOnLeftId = pet.id;
        }
        else
        {
            if (player.petOnLeftId == pet.id) player.petOnLeftId = "-1";
            player.petOnRightId = pet.id;
        }
        return new { };
    }

    static object Unequip(Call call)
    {
        Player player = call.player;
        string petId = call.Str("petId");
        int pos = call.Int("pos");
        if (pos == 0 && player.petOnLeftId == petId && petId != "-1") player.petOnLeftId = "-1";
        else if (pos == 1 && player.petOnRightId == petId && petId != "-1") player.petOnRightId = "-1";
        else return Errors.Unknown();
        return new { };
    }

    static object Sell(Call call)
    {
        Player player = call.player;
        PetState pet = player.Pet(call.Str("petId"));
        if (pet == null) return Errors.Unknown();
        if (InUse(player, pet)) return Errors.State();
        player.pets.Remove(pet);
        player.gold += SellGold;
        return new { gold = player.gold };
    }

    static object Lock(Call call)
    {
        PetState pet = call.player.Pet(call.Str("petId"));
        if (pet == null) return Errors.Unknown();
        pet.isLocked = !pet.isLocked;
        return new { isLocked = pet.isLocked };
    }

    static object Widen(Call call)
    {
        Player player = call.player;
        Failure failure = player.Pay(ExtendPrice);
        if (failure != null) return failure;
        player.petSlots += ExtendSlots;
        return new { basicSlotPetInfo = player.PetSlotInfo(), gold = player.gold, diamond = player.diamond };
    }
}
