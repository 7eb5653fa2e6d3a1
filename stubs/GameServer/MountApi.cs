// A stand-in for the game's server: mounts (quadevia).

namespace GameServerStandIn;
internal static class MountApi
{
    // One feed's worth, as the client feeds (UIMountDetailController.Feed, MountDetail.Feed): a quarter of the exp level L
    // needs, for the gold that exp is worth at level L; the exp and gold by level are the client's own tables (MountData).
    public const int MaxLevel = 50;
    static readonly int[] expToLevel =
    {
        0, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1200, 1400, 1600, 1800, 2000, 2200, 2400, 2600, 2800,
        3000, 3400, 3800, 4200, 4600, 5000, 5400, 5800, 6200, 6600, 7000, 7600, 8200, 8800, 9400, 10000, 10600, 11200, 11800, 12400,
        13000, 14000, 15000, 16000, 17000, 18000, 19000, 20000, 21000, 22000
    };
    static readonly int[] goldToLevel =
    {
        0, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1200, 1400, 1600, 1800, 2000, 2200, 2400, 2600, 2800,
        3000, 3400, 3800, 4200, 4600, 5000, 5400, 5800, 6200, 6600, 7000, 7800, 8600, 9400, 10200, 11000, 11800, 12600, 13400, 14200,
        15000, 16600, 18200, 19800, 21400, 23000, 24600, 26200, 27800, 29400
    };
    // Costs by current evolution / skill level, as the client's own tables (MountData).
    static readonly int[] evolveSoulStones = { 10, 30, 90, 270, 810 };
    static readonly int[] evolveGold = { 5000, 10000, 20000, 40000, 80000 };
    static readonly int[] skillSoulStones = { 0, 30, 90, 270, 810 };
    static readonly int[] skillGold = { 0, 1000, 3000, 9000, 27000 };

    public static void Register(Router router)
    {
        router.Add("/quadevia/select", Select);
        router.Add("/quadevia/summon", Summon);
        router.Add("/quadevia/feed", Feed);
        router.Add("/quadevia/feedrefresh", FeedRefresh);
        router.Add("/quadevia/evolve", Evolve);
        router.Add("/quadevia/upgrade", UpgradeSkill);
    }

    static MountState Owned(Call call)
    {
        MountState mount = call.player.Mount(call.Int("mount"));
        return mount != null && mount.hasSummoned ? mount : null;
    }

    static Failure Pay(Player player, MountState mount, int soulStones, int gold)
    {
        if (mount.soulStone < soulStones) return Errors.Short(Errors.NotEnoughSoulStone);
        Failure failure = player.Pay(Currency.Gold, gold);
        if (failure != null) return failure;
        mount.soulStone -= soulStones;
        return null;
    }

    static object Select(Call call)
    {
        MountState mount = Owned(call);
        if (mount == null) return Errors.Unknown();
        call.player.currentMount = mount.mountType;
        return new { };
    }

    // Summoning costs what evolving up to the mount's evolution would.
    static object Summon(Call call)
    {
        MountState mount = call.player.Mount(call.Int("mount"));
        if (mount == null) return Errors.Unknown();
        if (mount.hasSummoned) return Errors.State();
        int soulStones = 0, gold = 0;
        for (int i = 0; i < mount.levelEvolution; i++)
        {
            soulStones += evolveSoulStones[i];
            gold += evolveGold[i];
        }
        Failure failure = Pay(call.player, mount, soulStones, gold);
        if (failure != null) return failure;
        mount.hasSummoned = true;
        return new { soulStone = mount.soulStone, gold = call.player.gold };
    }

    static object Feed(Call call)
    {
        MountState mount = Owned(call);
        if (mount == null) return Errors.Unknown();
        if (mount.level >= MaxLevel) return Errors.Max();
        int exp = expToLevel[mount.level] / 4;
        Failure failure = call.player.Pay(Currency.Gold, (int)(exp / ((float)expToLevel[mount.level] / goldToLevel[mount.level])));
        if (failure != null) return failure;
        while (exp > 0 && mount.level < MaxLevel)
        {
            if (mount.exp + exp >= expToLevel[mount.level])
            {
                exp -= expToLevel[mount.level] - mount.exp;
                mount.level++;
                mount.exp = 0;
            }
            else
            {
                mount.exp += exp;
                exp = 0;
            }
        }
        return new { };
    }

    static object FeedRefresh(Call call)
    {
        MountState mount = Owned(call);
        if (mount == null) return Errors.Unknown();
        return new { level = mount.level, exp = mount.exp, gold = call.player.gold };
    }

    static object Evolve(Call call)
    {
        MountState mount = Owned(call);
        if (mount == null) return Errors.Unknown();
        if (mount.levelEvolution >= evolveGold.Length) return Errors.Max();
        Failure failure = Pay(call.player, mount, evolveSoulStones[mount.levelEvolution], evolveGold[mount.levelEvolution]);
        if (failure != null) return failure;
        mount.levelEvolution++;
        return new { levelEvolution = mount.levelEvolution, gold = call.player.gold, soulStone = mount.soulStone };
    }

    static object UpgradeSkill(Call call)
    {
        MountState mount = Owned(call);
        int index = call.Int("skillIndex");
        if (mount == null || index < 0 || index >= mount.levelSkills.Count) return Errors.Unknown();
        int level = mount.levelSkills[index];
        if (level >= skillGold.Length) return Errors.Max();
        Failure failure = Pay(call.player, mount, skillSoulStones[level], skillGold[level]);
        if (failure != null) return failure;
        mount.levelSkills[index]++;
        return new { soulStone = mount.soulStone, levelSkills = mount.levelSkills, gold = call.player.gold };
    }
}
