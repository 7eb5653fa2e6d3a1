// A stand-in for the game's server: home screen, playing a game, stamina, lucky wheel, consumables and missions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn;

internal static class GameApi
{
    public const int StaminaPerGame = 1;
    public const int FreeRevivesPerGame = 1;
    public const int ReviveDiamond = 10;
    public const int WheelGold = 100;
    public const int WheelDiamond = 10;
    public const int SocialPointPerStamina = 1;
    // The "egg" an ended game brings (when it collected one and a slot is free): the plainest egg, the silver one.
    public const int GameEgg = Item.SilverEgg;
    // The announcements the game's operators post (the host adds them; lock the list to change it while serving).
    public static readonly List<Announcement> Announcements = new List<Announcement>();

    public static void Register(Router router)
    {
        router.Add("/game/home", Home);
        router.Add("/game/start", StartGame);
        router.Add("/game/end", PostScore);
        router.Add("/game/revive", Revive);
        router.Add("/game/luckyWheel", RollWheel);
        router.Add("/announcement", call => { lock (Announcements) return new { announcement = Announcements.ToArray() }; }, false);
        router.Add("/sendstamina", SendStamina);
        router.Add("/log/error", LogError, false);
        router.Add("/refill", Refill);
        router.Add("/resource/refresh", call => call.player.Resources());
        router.Add("/consumableItem/buy", BuyConsumable);
        router.Add("/purchase/mission", ClaimMission);
    }

    // The league's last week and the events' results once they have ended (the mail counts include the prizes they
    // mail); the events are those the host started (EventApi).
    static object Home(Call call)
    {
        Player player = call.player;
        return new
        {
            eventCount = EventApi.List(player).Count,
            unSeenEventCount = EventApi.Unseen(player),
            isSpecialPackAvailable = ShopApi.SpecialPackAvailable(player),
            date = DateTime.UtcNow.ToString("o"),
            lastWeekResultGlobal = SocialApi.LastWeekResult(call),
            listEventResult = EventApi.Results(call),
            mailBoxCount = player.mails.Count,
            newMailCount = player.mails.Count(m => !m.hasSeen),
            listEventData = EventApi.List(player),
            resourceData = player.Resources()
        };
    }

    static object StartGame(Call call)
    {
        Player player = call.player;
        if (player.Stamina < StaminaPerGame) return Errors.Short(Errors.NotEnoughStamina);
        player.Stamina -= StaminaPerGame;
        player.gameId = Players.NewToken();
        player.revives = 0;
        return new { gameId = player.gameId, staminaInfo = player.StaminaInfo(), gold = player.gold, kosa = false };
    }

    // Credits the gold the game collected, takes the consumables it used, gives its pets' exp to the pets riding along and
    // counts its in-game events' letters.
    // The used consumables come from the stock first; the units beyond it were bought in play, where the client took
    // their price, and are charged at that price (the real server's order is not known here). A post that cannot pay
    // for them is refused as a purchase is.
    // The answer's high score is the one before this game (the client compares against it). The endless mode's
    // chest (rewardData) is the real server's rule: it answers no progress and no rewards.
    static object PostScore(Call call)
    {
        Player player = call.player;
        string gameId = call.Str("gameId");
        if (string.IsNullOrEmpty(gameId) || gameId != player.gameId) return Errors.Unknown();
        int score = call.Int("score", 0), gold = call.Int("gold", 0), monster = call.Int("monster", 0);
        int egg = call.Int("egg", 0), petExpGain = call.Int("petExpGain", 0);
        string sum = Md5(gameId + score + egg + gold + monster + petExpGain + "MonsterTrainer");
        if (call.Str("checksum") != sum || score < 0 || gold < 0) return Errors.Missing();
        List<JToken> used = ParseArray(call.Str("consumableItems")).Where(i => player.consumables.ContainsKey((int)i["type"])).ToList();
        int[] bought = new int[Currencies.Length];
        foreach (JToken item in used)
        {
            Price price = ConsumablePrice((int)item["type"]);
            bought[price.currency] += Math.Max(0, (int)item["quantity"] - player.consumables[(int)item["type"]]) * price.price;
        }
        for (int currency = 0; currency < bought.Length; currency++)
            if (player.Balance(currency) < bought[currency]) return player.Pay(currency, bought[currency]);
        for (int currency = 0; currency < bought.Length; currency++) player.Pay(currency, bought[currency]);
        foreach (JToken item in used) player.consumables[(int)item["type"]] = Math.Max(0, player.consumables[(int)item["type"]] - (int)item["quantity"]);
        player.gameId = null;
        player.gold += gold;
        foreach (string id in new[] { player.petOnLeftId, player.petOnRightId })
        {
            PetState pet = player.Pet(id);
            if (pet != null) pet.exp += petExpGain;
        }
        // The in-game events' counts the game sends: the word hunt's letters collected.
        foreach (JToken ev in ParseArray(call.Str("eventData")))
            if (ev["data"].Type == JTokenType.Object) EventApi.AddWords(player, (int)ev["eventType"], (string)ev["data"]["value"]);
        int eggGiven = Item.None;
        EggSlot slot = player.eggs.FirstOrDefault(s => s.status == EggStatus.Invalid);
        if (egg > 0 && slot != null)
        {
            eggGiven = GameEgg;
            slot.status = EggStatus.NewEgg;
            slot.egg = GameEgg;
            slot.mountType = player.currentMount;
        }
        int highScore = player.highScore;
        player.highScore = Math.Max(player.highScore, score);
        return new
        {
            highScore,
            egg = eggGiven,
            rewardData = new { limitPoint = 0, startPoint = 0, endPoint = 0, canGetMoreReward = false, canGetCurrentReward = false, rewardAvailableTimeLeft = 0, rewards = new object[0] }
        };
    }

    // The first FreeRevivesPerGame revives of a game are free, the next cost ReviveDiamond each (the real server's
    // tables by VIP level and revive count are not known here).
    static object Revive(Call call)
    {
        Player player = call.player;
        if (call.Str("gameId") != player.gameId || player.gameId == null) return Errors.Unknown();
        if (player.revives >= FreeRevivesPerGame)
        {
            Failure short_ = player.Pay(Currency.Diamond, ReviveDiamond);
            if (short_ != null) return short_;
        }
        player.revives++;
        return new { diamond = player.diamond };
    }

    // type 0 spends a free roll or, with none left, WheelDiamond diamonds; 1 a watched video. Where the wheel stops is
    // the real server's roll: here always the first cell, worth WheelGold gold.
    static object RollWheel(Call call)
    {
        Player player = call.player;
        int type = call.Int("type");
        if (type == 0)
        {
            if (player.freeRolls > 0)
            {
                player.freeRolls--;
            }
            else
            {
                Failure short_ = player.Pay(Currency.Diamond, WheelDiamond);
                if (short_ != null) return short_;
            }
        }
        else if (type == 1)
        {
            if (player.adsWatched >= NewPlayer.MaxAds) return Errors.Short(Errors.NotEnoughItem);
            player.adsWatched++;
        }
        else
        {
            return Errors.Missing();
        }
        Rewards.Give(player, Item.Gold, WheelGold);
        return new { position = 0, reward = Rewards.Stack(Item.Gold, WheelGold), gold = player.gold, diamond = player.diamond };
    }

    // The friend (a player whose Facebook id is fbId) gets one stamina, the sender social points.
    static object SendStamina(Call call)
    {
        string fbId = call.Str("fbId");
        if (string.IsNullOrEmpty(fbId)) return Errors.Missing();
        Player friend = call.players.Find(p => p.fbId == fbId && p != call.player);
        if (friend == null) return Errors.Unknown();
        friend.Stamina += 1;
        call.player.socialPoint += SocialPointPerStamina;
        return new { socialPoint = call.player.socialPoint };
    }

    // The client's error log (loggly in the real game): written to the console.
    static object LogError(Call call)
    {
        Console.WriteLine("Error log: " + call.Str("requestUrl") + " " + call.Str("exception") + " " + call.Str("response"));
        return new { };
    }

    static object Refill(Call call)
    {
        Player player = call.player;
        if (player.staminaPackCount <= 0) return Errors.Short(Errors.NotEnoughItem);
        player.staminaPackCount--;
        player.Stamina = Math.Max(player.Stamina, NewPlayer.MaxStamina);
        return new { };
    }

    static object BuyConsumable(Call call)
    {
        Player player = call.player;
        int type = call.Int("type"), quantity = call.Int("quantity");
        if (!player.consumables.ContainsKey(type)) return Errors.Unknown();
        if (quantity <= 0) return Errors.Missing();
        Price price = ConsumablePrice(type);
        Failure short_ = player.Pay(price.currency, price.price * quantity);
        if (short_ != null) return short_;
        player.consumables[type] += quantity;
        return new { gold = player.gold, consumableItem = new { type, quantity = player.consumables[type] } };
    }

    // A consumable's price is the one the client shows: GameInformation's consumableItemInfos, found by the item's type
    // (ConsumableItemInfo.Type) and priced in the currency it names (PriceInfo.Currency).
    static readonly string[] ConsumableTypes = { "SpecialSkillPotion", "EnergyDrink", "SwiftAttack", "PettomonExpBoost" };
    static readonly string[] Currencies = { "gold", "diamond", "socialPoint" };
    static readonly Lazy<JToken> consumableInfos = new Lazy<JToken>(() => Missions.Read("GameInformation.prefab").SelectToken("$..consumableItemInfos"));

    static Price ConsumablePrice(int type)
    {
        JToken price = consumableInfos.Value.First(i => (string)i["myType"] == ConsumableTypes[type])["priceInfo"];
        return new Price(Array.IndexOf(Currencies, (string)price["currency"]), (int)price["price"]);
    }

    // The ordered missions come one after another: the current one is the first not claimed, its progress starting over
    // (progress is kept by the client); when none is left there is no current one.
    public static object MissionData(Player player)
    {
        Mission next = Missions.Ordered.Find(m => !player.claimedMissions.Contains(m.id.ToString()));
        if (next == null) return new { };
        return new { currentMission = new { missionId = next.id, currentValue = 0 } };
    }

    // Missions are kept by the client; a mission is claimed once and gives its rewards. Player level-ups are the real
    // server's rule: none here.
    static object ClaimMission(Call call)
    {
        string missionId = call.Str("missionId");
        if (string.IsNullOrEmpty(missionId)) return Errors.Missing();
        Mission mission = Missions.Find(missionId);
        if (mission == null) return Errors.Unknown();
        if (!call.player.claimedMissions.Add(missionId)) return Errors.State();
        foreach (int[] reward in mission.rewards) Rewards.Give(call.player, reward[0], reward[1]);
        return new { levelUpRewards = new object[0] };
    }

    public static JArray ParseArray(string json)
    {
        if (string.IsNullOrEmpty(json)) return new JArray();
        try
        {
            return JArray.Parse(json);
        }
        catch (Exception)
        {
            return new JArray();
        }
    }

    public static string Md5(string input)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash) sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}

internal class Announcement
{
    public string _id;
    public string message;
    public int repeat;
}
