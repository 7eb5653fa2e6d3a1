// A stand-in for the game's server: the dungeon events. None runs by itself; the host starts one with Start.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

internal class EventState
{
    public string id;
    public int type;
    public string name, description, slogan;
    public int maxKeys, secondsPerKey, restoreDiamond;
    public List<int> reviveDiamonds;
    public DateTime start, expire;
    // An in-game event's settings (the WSEventInGame_*_Data shape); dungeon events have none.
    public object data;
    // By player id: keys left and when the last one was counted, best score, the game being played, its revives.
    public readonly Dictionary<string, int> keys = new Dictionary<string, int>();
    public readonly Dictionary<string, DateTime> keysSince = new Dictionary<string, DateTime>();
    public readonly Dictionary<string, int> scores = new Dictionary<string, int>();
    public readonly Dictionary<string, string> games = new Dictionary<string, string>();
    public readonly Dictionary<string, int> revives = new Dictionary<string, int>();
    // An in-game word hunt's letters collected, by player id.
    public readonly Dictionary<string, string> words = new Dictionary<string, string>();
    // A dungeon event's items collected in its games, by player id.
    public readonly Dictionary<string, int> items = new Dictionary<string, int>();
    // The players who have opened the event's board, and once it has ended and been ranked, each scorer's result.
    public readonly HashSet<string> seen = new HashSet<string>();
    public readonly Dictionary<string, object> results = new Dictionary<string, object>();
    public bool ranked;

    // A key comes back every secondsPerKey up to maxKeys.
    public int Keys(Player player)
    {
        int have;
        if (!keys.TryGetValue(player.userId, out have)) have = maxKeys;
        DateTime since;
        if (have < maxKeys && keysSince.TryGetValue(player.userId, out since))
        {
            int gained = (int)((DateTime.UtcNow - since).TotalSeconds / secondsPerKey);
            if (gained > 0)
            {
                have = Math.Min(maxKeys, have + gained);
                keysSince[player.userId] = since.AddSeconds(gained * secondsPerKey);
            }
        }
        keys[player.userId] = have;
        return have;
    }

    public void SetKeys(Player player, int value)
    {
        if (Keys(player) >= maxKeys && value < maxKeys) keysSince[player.userId] = DateTime.UtcNow;
        keys[player.userId] = value;
    }

    public int SecondsToNextKey(Player player)
    {
        DateTime since;
        if (Keys(player) >= maxKeys || !keysSince.TryGetValue(player.userId, out since)) return 0;
        return Math.Max(0, secondsPerKey - (int)(DateTime.UtcNow - since).TotalSeconds);
    }
}

internal static class EventApi
{
    public static readonly List<EventState> Running = new List<EventState>();
    const int FirstDungeonEvent = 201;

    // The plainest prize board: the first place wins 100 diamonds, any other score 1000 gold.
    class Prize
    {
        public int absoluteRank, minimumScore, item, quantity;
    }

    static readonly Prize[] prizes =
    {
        new Prize { absoluteRank = 1, minimumScore = 1, item = Item.Diamond, quantity = 100 },
        new Prize { absoluteRank = 0, minimumScore = 1, item = Item.Gold, quantity = 1000 }
    };

    // Starts an event lasting the given days, by default a survival dodging one (DungeonEvent_00; 202 is the interchange one).
    public static EventState Start(string name, int keys = 3, int secondsPerKey = 1800, int restoreDiamond = 20, int days = 7, int type = 201)
    {
        var ev = new EventState
        {
            id = "event" + (Running.Count + 1) + Players.NewToken().Substring(0, 6), type = type, name = name, description = name, slogan = name,
            maxKeys = keys, secondsPerKey = secondsPerKey, restoreDiamond = restoreDiamond, reviveDiamonds = new List<int> { 10, 20, 40 },
            start = DateTime.UtcNow.AddMinutes(-1), expire = DateTime.UtcNow.AddDays(days)
        };
        lock (Running) Running.Add(ev);
        return ev;
    }

    public static void Register(Router router)
    {
        router.Add("/leaderboard/event", Leaderboard);
        router.Add("/event/startGame", StartGame);
        router.Add("/event/endGame", EndGame);
        router.Add("/event/revive", Revive);
        router.Add("/event/restore", Restore);
        router.Add("/event/dungeonprizeboard", PrizeBoard);
    }

    static EventState Find(string id)
    {
        lock (Running) return Running.FirstOrDefault(e => e.id == id && e.expire > DateTime.UtcNow);
    }

    // A game's posted letters go to the player on each running event of that type.
    public static void AddWords(Player player, int type, string letters)
    {
        lock (Running)
            foreach (EventState e in Running.Where(e => e.type == type && e.start <= DateTime.UtcNow && e.expire > DateTime.UtcNow))
            {
                string have;
                e.words.TryGetValue(player.userId, out have);
                e.words[player.userId] = have + letters;
            }
    }

    // The home screen's list: each running event with this player's keys.
    public static List<object> List(Player player)
    {
        lock (Running)
            return Running.Where(e => e.expire > DateTime.UtcNow).Select(e => (object)new
            {
                eventType = e.type, eventId = e.id, timeStart = e.start.ToString("o"), timeExpire = e.expire.ToString("o"),
                data = Newtonsoft.Json.JsonConvert.SerializeObject(e.data ?? new
                {
                    myName = e.name, myDescription = e.description, mySlogan = e.slogan, currentKey = e.Keys(player), maxCurrentKey = e.maxKeys,
                    timeFor1Key = e.secondsPerKey, timeForNextKey = e.SecondsToNextKey(player), diamondNeedToRestoreFullKey = e.restoreDiamond,
                    diamondForRevive = e.reviveDiamonds
                })
            }).ToList();
    }

    static object Closed(Call call)
    {
        if (string.IsNullOrEmpty(call.Str("eventId"))) return Errors.Missing();
        return new Failure(Errors.NotFound, Errors.EventClosed);
    }

    static object StartGame(Call call)
    {
        EventState ev = Find(call.Str("eventId"));
        if (ev == null) return Closed(call);
        int keys = ev.Keys(call.player);
        if (keys <= 0) return Errors.Short(Errors.NotEnoughItem);
        ev.SetKeys(call.player, keys - 1);
        string gameId = Players.NewToken();
        ev.games[call.player.userId] = gameId;
        ev.revives[call.player.userId] = 0;
        return new { gameId };
    }

    // Credits the gold; the answer's high score is the one before this game.
    static object EndGame(Call call)
    {
        EventState ev = Find(call.Str("eventId"));
        if (ev == null) return Closed(call);
        string gameId = call.Str("gameId"), playing;
        if (!ev.games.TryGetValue(call.player.userId, out playing) || playing != gameId) return Errors.Unknown();
        int score = call.Int("score", 0), gold = call.Int("gold", 0);
        if (call.Str("checksum") != GameApi.Md5(gameId + ev.id + score + gold + "MonsterTrainer") || score < 0 || gold < 0) return Errors.Missing();
        ev.games.Remove(call.player.userId);
        call.player.gold += gold;
        int highScore;
        ev.scores.TryGetValue(call.player.userId, out highScore);
        ev.scores[call.player.userId] = Math.Max(highScore, score);
        int items;
        ev.items.TryGetValue(call.player.userId, out items);
        ev.items[call.player.userId] = items + call.Int("itemEvent", 0);
        return new { highScore };
    }

    static object Revive(Call call)
    {
        EventState ev = Find(call.Str("eventId"));
        if (ev == null) return Closed(call);
        string playing;
        if (!ev.games.TryGetValue(call.player.userId, out playing) || playing != call.Str("gameId")) return Errors.Unknown();
        int n = ev.revives[call.player.userId];
        Failure short_ = call.player.Pay(Currency.Diamond, ev.reviveDiamonds[Math.Min(n, ev.reviveDiamonds.Count - 1)]);
        if (short_ != null) return short_;
        ev.revives[call.player.userId] = n + 1;
        return new { diamond = call.player.diamond };
    }

    // Fills the keys for diamonds.
    static object Restore(Call call)
    {
        EventState ev = Find(call.Str("eventId"));
        if (ev == null) return Closed(call);
        Failure short_ = call.player.Pay(Currency.Diamond, ev.restoreDiamond);
        if (short_ != null) return short_;
        ev.SetKeys(call.player, ev.maxKeys);
        return new { diamond = call.player.diamond };
    }

    static object PrizeRow(Prize prize)
    {
        return new { prize = 0, prize.absoluteRank, prize.minimumScore, rewards = new[] { Rewards.Stack(prize.item, prize.quantity) } };
    }

    static object PrizeBoard(Call call)
    {
        if (Find(call.Str("eventId")) == null) return new { prizeBoard = new object[0] };
        return new { prizeBoard = prizes.Select(PrizeRow).ToList() };
    }

    // Opening an event's board marks it seen.
    static object Leaderboard(Call call)
    {
        EventState ev = Find(call.Str("eventId"));
        if (ev == null) return new { leaderboard = new object[0] };
        ev.seen.Add(call.player.userId);
        return new { leaderboard = Board(ev, Ranked(ev, call.players).Take(SocialApi.LeaderboardSize)) };
    }

    static IEnumerable<Player> Ranked(EventState ev, Players players)
    {
        return players.All.Where(p => ev.scores.ContainsKey(p.userId)).OrderByDescending(p => ev.scores[p.userId]);
    }

    static List<object> Board(EventState ev, IEnumerable<Player> players)
    {
        return players.Select((p, i) => (object)new
        {
            playerId = p.userId, name = p.name ?? "", avatar = "", score = ev.scores[p.userId], level = p.level, vipLevel = p.vipLevel,
            fbId = p.fbId, rank = i + 1, canReceiveStamina = false, canRequestHelp = false
        }).ToList();
    }

    // The home screen's red notice: the running dungeon events whose board the player has not opened (the real server's
    // rule for what is seen is not known here).
    public static int Unseen(Player player)
    {
        lock (Running)
            return Running.Count(e => e.type >= FirstDungeonEvent && e.start <= DateTime.UtcNow && e.expire > DateTime.UtcNow && !e.seen.Contains(player.userId));
    }

    // The first home request after an event's end ranks its board and mails each player who scored the prize the board
    // gives the rank, as the league's week does (SocialApi); each player is answered the result once.
    public static List<object> Results(Call call)
    {
        var answered = new List<object>();
        lock (Running)
            foreach (EventState ev in Running.Where(e => e.expire <= DateTime.UtcNow))
            {
                if (!ev.ranked) Rank(ev, call.players);
                object result;
                if (ev.results.Remove(call.player.userId, out result)) answered.Add(result);
            }
        return answered;
    }

    static void Rank(EventState ev, Players players)
    {
        ev.ranked = true;
        List<Player> ranked = Ranked(ev, players).ToList();
        List<object> board = Board(ev, ranked);
        for (int i = 0; i < ranked.Count; i++)
        {
            Prize prize = prizes.FirstOrDefault(p => (p.absoluteRank <= 0 || i + 1 <= p.absoluteRank) && ev.scores[ranked[i].userId] >= p.minimumScore);
            if (prize == null) continue;
            // MailDetail.MailType.Event
            ranked[i].mails.Add(new MailState { id = Players.NewToken(), name = ev.name, kind = 1, rewardItem = prize.item, rewardQuantity = prize.quantity });
            ev.results[ranked[i].userId] = new { eventId = ev.id, name = ev.name, top3 = board.Take(3), rankMe = i + 1, me = board[i], prize = 0, prizeInfo = PrizeRow(prize) };
        }
    }
}
