// A stand-in for the game's server: the treasure hunt.
using System;
using System.Linq;

namespace GameServerStandIn;

internal static class TreasureHuntApi
{
    // TreasureLandData.Status
    const int New = 0;
    const int Hunting = 1;

    public const int HuntSeconds = 3600;
    public const int RefreshDiamond = 20;
    public const int UnlockDiamond = 50;
    // Each reward a land holds (the plainest land holds gold) is worth HuntGold; the real server's amounts are not known here.
    public const int HuntGold = 200;

    public static void Register(Router router)
    {
        router.Add("/treasureHunt/list", call => new { treasureHuntData = Data(call.player) });
        router.Add("/treasureHunt/refresh", Refresh);
        router.Add("/treasureHunt/hunt", Hunt);
        router.Add("/treasureHunt/unlock", Unlock);
        router.Add("/treasureHunt/finish", call => Claim(call, true));
        router.Add("/treasureHunt/receive", call => Claim(call, false));
    }

    static object Land(LandState land)
    {
        return new
        {
            id = land.id, isUnlocked = land.isUnlocked, status = land.status, type = land.type, rewards = land.rewards,
            miningPower = land.miningPower, mountType = land.mountType, timeLeft = Math.Max(0, (land.end - DateTime.UtcNow).TotalSeconds)
        };
    }

    public static object Data(Player player)
    {
        return new
        {
            idCount = player.landCount,
            refreshPrice = new Price(Currency.Diamond, RefreshDiamond),
            refreshTimeLeft = SecondsToNextDay(),
            treasureLandDatas = player.lands.Select(Land).ToList()
        };
    }

    // The lands' free refresh is due with the new day (UTC); when it comes the stand-in keeps the lands as they are.
    static int SecondsToNextDay()
    {
        return (int)Math.Ceiling((DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds);
    }

    // New lands in place of every unlocked land nobody hunts on.
    static object Refresh(Call call)
    {
        Player player = call.player;
        Failure failure = player.Pay(Currency.Diamond, RefreshDiamond);
        if (failure != null) return failure;
        for (int i = 0; i < player.lands.Count; i++)
        {
            if (player.lands[i].isUnlocked && player.lands[i].status == New) player.lands[i] = player.NewLand();
        }
        return new { diamond = player.diamond, treasureHuntData = Data(player) };
    }

    static object Hunt(Call call)
    {
        Player player = call.player;
        LandState land = player.lands.Find(l => l.id == call.Str("landId"));
        MountState mount = player.Mount(call.Int("mount"));
        if (land == null || mount == null || !mount.hasSummoned) return Errors.Unknown();
        if (!land.isUnlocked || land.status != New || player.lands.Any(l => l.status == Hunting && l.mountType == mount.mountType)) return Errors.State();
        land.status = Hunting;
        land.mountType = mount.mountType;
        land.end = DateTime.UtcNow.AddSeconds(HuntSeconds);
        return new { timeLeft = HuntSeconds };
    }

    static object Unlock(Call call)
    {
        Player player = call.player;
        int index = call.Int("index");
        if (index < 0 || index >= player.lands.Count) return Errors.Unknown();
        if (player.lands[index].isUnlocked) return Errors.State();
        Failure failure = player.Pay(Currency.Diamond, UnlockDiamond);
        if (failure != null) return failure;
        player.lands[index].isUnlocked = true;
        return new { gold = player.gold, diamond = player.diamond };
    }

    // A finished hunt gives its land's rewards and a new land takes its place; "now" pays for the time left to end it early.
    static object Claim(Call call, bool now)
    {
        Player player = call.player;
        int index = player.lands.FindIndex(l => l.id == call.Str("landId"));
        if (index < 0) return Errors.Unknown();
        LandState land = player.lands[index];
        if (land.status != Hunting) return Errors.State();
        bool done = land.end <= DateTime.UtcNow;
        if (!done && !now) return Errors.State();
        if (!done)
        {
            Failure failure = player.Pay(Currency.Diamond, InventoryApi.DiamondsFor((land.end - DateTime.UtcNow).TotalSeconds));
            if (failure != null) return failure;
        }
        var rewards = land.rewards.Select(id => Rewards.Stack(id, HuntGold)).ToList();
        land.rewards.ForEach(id => Rewards.Give(player, id, HuntGold));
        LandState next = player.NewLand();
        player.lands[index] = next;
        return new { diamond = player.diamond, gold = player.gold, rewards, newLand = Land(next) };
    }
}
