// A stand-in for the game's server: mailbox, leaderboards, the league's week and dungeon events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn;

internal static class SocialApi
{
    public const int LeaderboardSize = 100;
    public const int MailDays = 30;

    public static void Register(Router router)
    {
        router.Add("/mail/box", MailBox);
        router.Add("/mail/claim", ClaimMail);
        router.Add("/leaderboard/global", call => new { leaderboard = Board(call.players.All.Where(p => p.name != null)), timeLeft = SecondsToWeekEnd() });
        router.Add("/leaderboard/friend", call => new { leaderboard = Board(new[] { call.player }) });
        // Only the events that the host starts run here (EventApi).
        EventApi.Register(router);
    }

    static object Reward(MailState mail)
    {
        return Rewards.Stack(mail.rewardItem, mail.rewardQuantity);
    }

    // Reading the box marks its mails seen.
    static object MailBox(Call call)
    {
        var mails = call.player.mails.Select(m => new
        {
            id = m.id, name = m.name, kind = m.kind, avatar = "", reward = Reward(m), hasSeen = m.hasSeen,
            timeLeft = MailDays * 24 * 3600, friendName = ""
        }).ToList();
        call.player.mails.ForEach(m => m.hasSeen = true);
        return new { mails };
    }

    static object ClaimMail(Call call)
    {
        Player player = call.player;
        MailState mail = player.mails.Find(m => m.id == call.Str("mailId"));
        if (mail == null) return Errors.Unknown();
        player.mails.Remove(mail);
        Rewards.Give(player, mail.rewardItem, mail.rewardQuantity);
        return new { gold = player.gold, diamond = player.diamond, reward = Reward(mail) };
    }

    static List<object> Board(IEnumerable<Player> players)
    {
        return players.OrderByDescending(p => p.highScore).Take(LeaderboardSize).Select((p, i) =>
        {
            MountState mount = p.Mount(p.currentMount);
            return (object)new
            {
                playerId = p.userId, name = p.name ?? "", avatar = "", score = p.highScore, level = p.level, vipLevel = p.vipLevel,
                fbId = p.fbId, rank = i + 1, canReceiveStamina = false, canRequestHelp = false,
                quadeviaType = mount != null ? mount.mountType : -1,
                quadeviaLevel = mount != null ? mount.level : -1,
                quadeviaLevelEvolution = mount != null ? mount.levelEvolution : -1
            };
        }).ToList();
    }

    // The weekly board ends on Monday 00:00 UTC (the host may move the end to end a week sooner).
    public static DateTime WeekEnd = NextWeekEnd(DateTime.UtcNow);

    static DateTime NextWeekEnd(DateTime now)
    {
        int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
        return now.Date.AddDays(days == 0 ? 7 : days);
    }

    static int SecondsToWeekEnd()
    {
        return Math.Max(0, (int)(WeekEnd - DateTime.UtcNow).TotalSeconds);
    }

    // The first home request after the week's end ranks the league's board, mails each player who scored the prize that
    // the game's own prize table (GlobalPrizes, shipped with it) gives the rank, as the client reads that table, and
    // starts the next week from zero; each player is answered the result once.
    public static object LastWeekResult(Call call)
    {
        if (DateTime.UtcNow >= WeekEnd)
        {
            WeekEnd = NextWeekEnd(DateTime.UtcNow);
            List<Player> ranked = call.players.All.Where(p => p.name != null).OrderByDescending(p => p.highScore).Take(LeaderboardSize).ToList();
            List<object> board = Board(ranked);
            JToken prizes = Missions.Read("Data/EndlessMode/GlobalPrizes")["prizeInfos"];
            for (int i = 0; i < ranked.Count && ranked[i].highScore > 0; i++)
            {
                JToken prize = prizes.FirstOrDefault(p => Wins(p, i + 1, (i + 1f) / ranked.Count, ranked[i].highScore));
                if (prize != null)
                    foreach (JToken reward in prize["rewards"])
                    {
                        int item = Item.Names[(string)Missions.Read((string)reward["reward"]["$asset"])["id"]];
                        ranked[i].mails.Add(new MailState { id = Players.NewToken(), name = "League", kind = 1, rewardItem = item, rewardQuantity = (int)reward["quantity"] });
                    }
                ranked[i].lastWeekResult = new { top3 = board.Take(3), rankMe = i + 1, me = board[i], prize = prize != null ? (int)prize["prize"] : 0 };
            }
            foreach (Player player in call.players.All) player.highScore = 0;
        }
        object result = call.player.lastWeekResult;
        call.player.lastWeekResult = null;
        return result;
    }

    static bool Wins(JToken prize, int rank, float percentage, int score)
    {
        int absoluteRank = (int?)prize["absoluteRank"] ?? 0;
        float percentageRank = (float?)prize["percentageRank"] ?? 0;
        return (absoluteRank <= 0 || rank <= absoluteRank) && (percentageRank <= 0 || percentage <= percentageRank) && score >= ((int?)prize["minimumScore"] ?? 0);
    }
}
