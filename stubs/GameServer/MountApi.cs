// A stand-in for the game's server: mounts (quadevia).

namespace GameServerStandIn;
internal static class MountApi
{
    // One feed's worth: the request does not say how much, so each feed gives FeedExp for FeedGold; level L needs ExpPerLevel * L.
    public const int FeedExp = 100;
    public const int FeedGold = 100;
    public const int ExpPerLevel = 100;
    public const int MaxLevel = 50;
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
        Failure failure = call.player.Pay(Currency.Gold, FeedGold);
        if (failure != null) return failure;
        mount.exp += FeedExp;
        while (mount.level < MaxLevel && mount.exp >= ExpPerLevel * mount.level)
        {
            mount.exp -= ExpPerLevel * mount.level;
            mount.level++;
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
