// A stand-in for the game's server: the egg shop, the soul stone shop and the cash shop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

internal static class ShopApi
{
    // ItemInfo.ItemID of each shop egg and its price.
    static readonly Dictionary<int, Price> eggPrices = new Dictionary<int, Price>
    {
        { Item.PetEgg1, new Price(Currency.Gold, 1000) },
        { Item.PetEgg2, new Price(Currency.Diamond, 100) },
        { Item.EquipmentEgg1, new Price(Currency.Gold, 1000) },
        { Item.EquipmentEgg2, new Price(Currency.Diamond, 100) },
    };
    public const int SoulStonePrice = 500;
    public const int SoulStoneOffers = 3;
    public const int SoulStonesPerOffer = 10;
    public const int SoulStoneShopHours = 24;
    static readonly Price soulStoneShopResetPrice = new Price(Currency.Diamond, 20);
    // Store packages (the product ids the client buys): diamonds and VIP points each gives.
    static readonly string[] diamondPacks = { "co.drasato.quadevia.pack1", "co.drasato.quadevia.pack2", "co.drasato.quadevia.pack3", "co.drasato.quadevia.pack4", "co.drasato.quadevia.pack5", "co.drasato.quadevia.pack6" };
    static readonly int[] packDiamonds = { 60, 300, 650, 1400, 3000, 8000 };
    static readonly int[] packVipPoints = { 1, 5, 10, 20, 50, 100 };
    // Starter packs (sold once) and weekly packs (sold again once their week is over): ItemInfo.ItemID and quantity of
    // each reward. The real server's offers are not known here: a starter pack is offered until it is bought, its
    // currencies and VIP points come at once and its other rewards by mail; a weekly pack's diamonds come by mail, one
    // mail a day, of which the stand-in sends the first day's.
    static readonly Dictionary<string, int[][]> offerPacks = new Dictionary<string, int[][]>
    {
        { "co.drasato.quadevia.starterpack1", new[] { new[] { Item.Diamond, 100 }, new[] { Item.Gold, 5000 }, new[] { Item.FirstSoulStone, 10 }, new[] { Item.VipPoint, 2 } } },
        { "co.drasato.quadevia.starterpack2", new[] { new[] { Item.Diamond, 300 }, new[] { Item.Gold, 20000 }, new[] { Item.FirstSoulStone, 20 }, new[] { Item.VipPoint, 5 } } },
        { "co.drasato.quadevia.starterpack3", new[] { new[] { Item.Diamond, 800 }, new[] { Item.Gold, 60000 }, new[] { Item.FirstSoulStone, 40 }, new[] { Item.VipPoint, 10 } } },
        { "co.drasato.quadevia.weeklypack1", new[] { new[] { Item.Diamond, 50 }, new[] { Item.VipPoint, 5 } } },
        { "co.drasato.quadevia.weeklypack2", new[] { new[] { Item.Diamond, 150 }, new[] { Item.VipPoint, 15 } } },
    };
    public const int StarterOfferDays = 7;
    public const int WeeklyPackDays = 7;
    // Diamonds -> gold and diamonds -> stamina ("wings"), by package index.
    static readonly int[][] goldPacks = { new[] { 10, 1000 }, new[] { 50, 5500 }, new[] { 100, 12000 } };
    static readonly int[][] wingPacks = { new[] { 10, 5 }, new[] { 20, 12 }, new[] { 40, 26 } };

    public static void Register(Router router)
    {
        router.Add("/shop/list", call => new { shopData = ShopData(call.player) });
        router.Add("/shop/buy", BuyEgg);
        router.Add("/shop/soulStone", BuySoulStone);
        router.Add("/shop/soulStoneRefresh", RefreshSoulStones);
        router.Add("/shop/resetSoulStoneShop", ResetSoulStoneShop);
        router.Add("/shop/specialpack", CashShop);
        router.Add("/purchase/android", BuyDiamond);
        router.Add("/purchase/gold", ExchangeGold);
        router.Add("/purchase/wing", ExchangeWing);
    }

    public static void FillSoulStoneShop(Player player)
    {
        player.soulStoneShop = Enumerable.Range(Item.FirstSoulStone, SoulStoneOffers).Select(id => new SoulStoneOffer { soulstone = id, quantity = SoulStonesPerOffer }).ToList();
        player.soulStoneShopRefresh = DateTime.UtcNow.AddHours(SoulStoneShopHours);
    }

    // One price for every soul stone, sent with the log-in so that the client's own price check agrees.
    public static object SoulStoneShopInfo()
    {
        return new
        {
            maxQuantity = SoulStonesPerOffer,
            soulStoneShopPriceInfos = new[]
            {
                new { mountTypes = Enumerable.Range(NewPlayer.FirstMount, NewPlayer.LastMount - NewPlayer.FirstMount + 1).ToList(), prices = new[] { new Price(Currency.Gold, SoulStonePrice) } }
            }
        };
    }

    static object EggLog(int chestId)
    {
        return new { chestId, price = eggPrices[chestId], freeChestTimeLeft = -1 };
    }

    static object SoulStoneShopData(Player player)
    {
        return new { items = player.soulStoneShop, refreshPrice = soulStoneShopResetPrice, refreshTimeLeft = Math.Max(0, (player.soulStoneShopRefresh - DateTime.UtcNow).TotalSeconds) };
    }

    public static object ShopData(Player player)
    {
        return new
        {
            petEggLogs = new[] { EggLog(Item.PetEgg1), EggLog(Item.PetEgg2) },
            equipmentEggLogs = new[] { EggLog(Item.EquipmentEgg1), EggLog(Item.EquipmentEgg2) },
            soulstoneShop = SoulStoneShopData(player)
        };
    }

    // What an egg holds is the real server's roll: a pet egg gives the plainest pet, an equipment egg the plainest equipment.
    static object BuyEgg(Call call)
    {
        Player player = call.player;
        int id = call.Int("id");
        Price price;
        if (!eggPrices.TryGetValue(id, out price)) return Errors.Unknown();
        bool petEgg = id == Item.PetEgg1 || id == Item.PetEgg2;
        if (petEgg ? player.PetSlotsFull : player.EquipmentSlotsFull) return Errors.Full();
        Failure failure = player.Pay(price);
        if (failure != null) return failure;
        object reward = petEgg ? (object)new { pet = Rewards.NewPet(player) } : new { equipment = Rewards.NewEquipment(player) };
        return new { gold = player.gold, diamond = player.diamond, socialPoint = player.socialPoint, rewards = new[] { reward }, eggLog = EggLog(id) };
    }

    // One soul stone per purchase.
    static object BuySoulStone(Call call)
    {
        Player player = call.player;
        SoulStoneOffer offer = player.soulStoneShop.Find(o => o.soulstone == call.Int("id"));
        if (offer == null) return Errors.Unknown();
        if (offer.quantity <= 0) return Errors.Short(Errors.NotEnoughItem);
        Failure failure = player.Pay(Currency.Gold, SoulStonePrice);
        if (failure != null) return failure;
        offer.quantity--;
        Rewards.Give(player, offer.soulstone, 1);
        return new { };
    }

    // The free refill once the shop's time is up; before that the offers stay as they are.
    static object RefreshSoulStones(Call call)
    {
        Player player = call.player;
        if (DateTime.UtcNow >= player.soulStoneShopRefresh) FillSoulStoneShop(player);
        return new { gold = player.gold, items = player.soulStoneShop };
    }

    static object ResetSoulStoneShop(Call call)
    {
        Player player = call.player;
        Failure failure = player.Pay(soulStoneShopResetPrice);
        if (failure != null) return failure;
        FillSoulStoneShop(player);
        return new { diamond = player.diamond, soulStoneShopData = SoulStoneShopData(player) };
    }

    static object CashShop(Call call)
    {
        return new
        {
            specialPacks = diamondPacks.Select((id, i) => new
            {
                packageId = id,
                rewards = new[] { new { infoId = Item.Diamond, quantity = packDiamonds[i] }, new { infoId = Item.VipPoint, quantity = packVipPoints[i] } },
                duration = 0,
                timeLeft = 0,
                backgroundUrl = ""
            }).Concat(offerPacks.Select(p => new
            {
                packageId = p.Key,
                rewards = p.Value.Select(r => new { infoId = r[0], quantity = r[1] }).ToArray(),
                duration = IsWeekly(p.Key) ? WeeklyPackDays * 24 * 3600 : 0,
                timeLeft = OfferTimeLeft(call.player, p.Key),
                backgroundUrl = ""
            })).ToList(),
            wingPacks = wingPacks.Select((p, i) => new { packageId = i, diamond = p[0], wing = p[1] }).ToList(),
            goldPacks = goldPacks.Select((p, i) => new { packageId = i, diamond = p[0], gold = p[1] }).ToList()
        };
    }

    // As the client has it (SpecialPackController.IsSpecialPackAvailable): a starter pack is still on offer.
    public static bool SpecialPackAvailable(Player player)
    {
        return offerPacks.Keys.Any(p => !IsWeekly(p) && OfferTimeLeft(player, p) > 0);
    }

    static bool IsWeekly(string package)
    {
        return package.Contains("weeklypack");
    }

    // A starter pack's offer (while not bought), or the time left of a weekly pack bought.
    static int OfferTimeLeft(Player player, string package)
    {
        DateTime end;
        bool bought = player.packEnds.TryGetValue(package, out end);
        if (IsWeekly(package)) return bought ? (int)Math.Max(0, Math.Ceiling((end - DateTime.UtcNow).TotalSeconds)) : 0;
        return bought ? 0 : StarterOfferDays * 24 * 3600;
    }

    static void BuyOffer(Player player, string package, int[][] rewards)
    {
        bool weekly = IsWeekly(package);
        player.packEnds[package] = weekly ? DateTime.UtcNow.AddDays(WeeklyPackDays) : DateTime.UtcNow;
        foreach (int[] reward in rewards)
        {
            if (reward[0] == Item.VipPoint || (!weekly && (reward[0] == Item.Diamond || reward[0] == Item.Gold))) Rewards.Give(player, reward[0], reward[1]);
            else player.mails.Add(new MailState { id = Players.NewToken(), name = package, kind = SpecialPackMail, rewardItem = reward[0], rewardQuantity = reward[1] });
        }
    }

    // MailDetail.MailType.SpecialPack
    const int SpecialPackMail = 4;

    // No store can be asked to check a receipt here: a receipt with a transaction id the player has not used before is taken as paid.
    // VIP levels come from the real server's table: points are kept, the level stays.
    static object BuyDiamond(Call call)
    {
        Player player = call.player;
        string package = call.Str("package") ?? "";
        int pack = Array.IndexOf(diamondPacks, package);
        int[][] offer = null;
        string transaction = call.Str("transactionid");
        if (pack < 0 && !offerPacks.TryGetValue(package, out offer)) return Errors.Unknown();
        if (string.IsNullOrEmpty(call.Str("receiptdata")) || string.IsNullOrEmpty(transaction)) return Errors.Missing();
        if (offer != null && (IsWeekly(package) ? OfferTimeLeft(player, package) > 0 : OfferTimeLeft(player, package) <= 0)) return Errors.State();
        if (!player.transactions.Add(transaction)) return Errors.State();
        if (offer != null)
        {
            BuyOffer(player, package, offer);
        }
        else
        {
            player.diamond += packDiamonds[pack];
            player.vipPoint += packVipPoints[pack];
        }
        return new { gold = player.gold, diamond = player.diamond, vipData = player.VipData() };
    }

    static object ExchangeGold(Call call)
    {
        Player player = call.player;
        int pack = call.Int("package");
        if (pack < 0 || pack >= goldPacks.Length) return Errors.Unknown();
        Failure failure = player.Pay(Currency.Diamond, goldPacks[pack][0]);
        if (failure != null) return failure;
        player.gold += goldPacks[pack][1];
        return new { gold = player.gold, diamond = player.diamond };
    }

    static object ExchangeWing(Call call)
    {
        Player player = call.player;
        int pack = call.Int("package");
        if (pack < 0 || pack >= wingPacks.Length) return Errors.Unknown();
        Failure failure = player.Pay(Currency.Diamond, wingPacks[pack][0]);
        if (failure != null) return failure;
        player.Stamina += wingPacks[pack][1];
        return new { staminaInfo = player.StaminaInfo(), diamond = player.diamond };
    }
}
