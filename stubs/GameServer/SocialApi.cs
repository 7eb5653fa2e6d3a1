// A stand-in for the game's server: mailbox, leaderboards and dungeon events.
using System;
using System.Collections.Generic;
using System.Linq;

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

    // The weekly board ends on Monday 00:00 UTC.
    static int SecondsToWeekEnd()
    {
        DateTime now = DateTime.UtcNow;
        int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
        if (days == 0) days = 7;
        return (int)(now.Date.AddDays(days) - now).TotalSeconds;
    }
}
