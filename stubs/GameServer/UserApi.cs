// A stand-in for the game's server: version check, log-in, account and tutorial.
using System;
using System.Linq;

namespace GameServerStandIn;

internal static class UserApi
{
    public const string GiftCode = "WELCOME";
    public const int GiftCodeGold = 500;
    public const int EggHatchSeconds = 3600;
    // StepByStepTutorialStage: _01, GamePlay (the tutorial's game), _18 and End; None (0) means the tutorial is over.
    const int TutorialFirst = 1;
    const int TutorialGamePlay = 17;
    const int TutorialSecond = 18;
    const int TutorialEnd = 23;
    // The tutorials' gifts: IPetInfo.PetType Pet_00 and Pet_01, a jewel's EquipmentItemStatId.IncreaseMountCriticalRate.
    const int TutorialEggPet = 1;
    const int TutorialShopPet = 2;
    const int CriticalRateStat = 4;
    const float CriticalRateValue = 5;

    public static void Register(Router router)
    {
        router.Add("/game/version", CheckVersion, false);
        router.Add("/user/login", Login, false);
        router.Add("/user/name", ChooseName);
        router.Add("/user/tutorial", FinishTutorial);
        router.Add("/user/merge", Merge);
        router.Add("/user/delete", Delete);
        router.Add("/user/deactive", Logout);
        router.Add("/user/giftcode", SubmitGiftCode);
        router.Add("/user/invite", call => new { });
    }

    // Any version is current; the api is this server itself.
    static object CheckVersion(Call call)
    {
        return new { link = "", forceUpdate = false, api = call.baseUrl, chatSocket = GameServer.ChatSocketUrl };
    }

    // kind "guest": loginToken "guest" makes a player (or finds the one made on this device before), any other is a guestToken given earlier.
    // kind "fb"/"xct": the token names the account; its first log-in makes it.
    static object Login(Call call)
    {
        string kind = call.Str("kind");
        string loginToken = call.Str("loginToken");
        string deviceId = call.Str("deviceId");
        if (string.IsNullOrEmpty(kind) || string.IsNullOrEmpty(loginToken)) return Errors.Missing();
        Player player;
        if (kind == "guest")
        {
            if (loginToken == "guest")
            {
                player = string.IsNullOrEmpty(deviceId) ? null : call.players.Find(p => p.deviceId == deviceId && p.fbId == null);
                if (player == null)
                {
                    player = call.players.Create();
                    player.deviceId = deviceId;
                }
            }
            else
            {
                player = call.players.Find(p => p.guestToken == loginToken);
                if (player == null) return new Failure(Errors.Unauthorized, Errors.LoginFailed);
            }
        }
        else if (kind == "fb" || kind == "xct")
        {
            player = call.players.Find(p => p.fbId == loginToken);
            if (player == null)
            {
                player = call.players.Create();
                player.fbId = loginToken;
                player.deviceId = deviceId;
            }
        }
        else
        {
            return new Failure(Errors.BadRequest, Errors.LoginFailed);
        }
        call.players.NewSession(player);
        return new
        {
            accessToken = player.accessToken,
            guestToken = player.guestToken,
            timezoneOffset = 0,
            serverTime = DateTime.UtcNow.ToString("o"),
            stepByStepTutorialStage = player.tutorialStage,
            mountData = player.MountData(),
            petData = player.PetData(),
            playerData = player.PlayerData(),
            missionData = GameApi.MissionData(player),
            shopData = ShopApi.ShopData(player),
            inventoryData = player.InventoryData(),
            consumableItemData = player.ConsumableItemData(),
            treasureHuntData = TreasureHuntApi.Data(player),
            listEventData = EventApi.List(player),
            gameInfo = new
            {
                eggInfos = new[] { new { eggId = Item.SilverEgg, hatchTime = EggHatchSeconds } },
                soulStoneShopInfos = ShopApi.SoulStoneShopInfo()
            },
            luckyWheelData = new { numberOfFreeRoll = player.freeRolls, numberOfAdsWatched = player.adsWatched }
        };
    }

    // Sets the nickname; the first time it also gives the chosen mount, summoned and ridden.
    static object ChooseName(Call call)
    {
        Player player = call.player;
        string name = (call.Str("name") ?? "").Trim();
        if (name.Length == 0) return Errors.Missing();
        if (call.players.Find(p => p != player && p.name == name) != null) return new Failure(Errors.Conflict, Errors.NameTaken);
        if (player.originalMount == 0)
        {
            MountState mount = player.Mount(call.Int("mountType"));
            if (mount == null) return Errors.Unknown();
            mount.hasSummoned = true;
            player.currentMount = player.originalMount = mount.mountType;
        }
        player.name = name;
        return new { accessToken = player.accessToken };
    }

    // Records the stage as done and stores the one the client goes on to: _01 -> GamePlay -> _18 -> None (skipping all
    // goes one by one, End -> None). The tutorials' gifts are what the client shows: _01 the shop's pet (Pet_01) on the
    // left; the tutorial's game a silver egg; _18 that egg opened into a Pet_00 on the right and the equipment egg's jewel
    // (common, +5 mount critical rate) on the ridden mount. The answer carries the pet and the jewel's id.
    static object FinishTutorial(Call call)
    {
        int stage = call.Int("sbsStage");
        if (stage < TutorialFirst || stage > TutorialEnd) return Errors.Missing();
        Player player = call.player;
        if (stage == TutorialFirst) player.tutorialStage = TutorialGamePlay;
        else if (stage == TutorialSecond || stage == TutorialEnd) player.tutorialStage = 0;
        else player.tutorialStage = stage + 1;
        EggSlot slot = player.eggs.FirstOrDefault(s => s.status == EggStatus.Invalid);
        if (stage == TutorialGamePlay && slot != null)
        {
            slot.status = EggStatus.NewEgg;
            slot.egg = Item.SilverEgg;
            slot.mountType = player.currentMount;
        }
        PetState pet = null;
        EquipmentState jewel = null;
        if (stage == TutorialFirst)
        {
            pet = TutorialPet(player, TutorialShopPet);
            player.petOnLeftId = pet.id;
        }
        else if (stage == TutorialSecond)
        {
            player.eggs[0] = new EggSlot();
            pet = TutorialPet(player, TutorialEggPet);
            player.petOnRightId = pet.id;
            jewel = new EquipmentState { id = Players.NewToken(), infoId = Item.FirstJewel };
            jewel.primaryStat = new StatState { id = CriticalRateStat, value = CriticalRateValue };
            player.equipments.Add(jewel);
            player.Mount(player.currentMount).jewelId = jewel.id;
        }
        return new { id = jewel == null ? null : jewel.id, pet };
    }

    static PetState TutorialPet(Player player, int petType)
    {
        PetState pet = new PetState { id = Players.NewToken(), petType = petType };
        player.pets.Add(pet);
        player.petTypesSeen.Add(petType);
        return pet;
    }

    // Facebook is not reachable from here: the access token itself names the account.
    static object Merge(Call call)
    {
        string token = call.Str("fbAccesstoken");
        if (string.IsNullOrEmpty(token)) return Errors.Missing();
        if (call.players.Find(p => p != call.player && p.fbId == token) != null) return new Failure(Errors.Conflict, Errors.NameTaken);
        call.player.fbId = token;
        return new { };
    }

    static object Delete(Call call)
    {
        call.players.Remove(call.player);
        return new { };
    }

    static object Logout(Call call)
    {
        call.players.EndSession(call.player);
        return new { };
    }

    // One code is known here (GiftCode), good once per player.
    static object SubmitGiftCode(Call call)
    {
        string code = (call.Str("code") ?? "").Trim();
        if (code.Length == 0) return Errors.Missing();
        if (!string.Equals(code, GiftCode, StringComparison.OrdinalIgnoreCase) || call.player.usedGiftCodes.Contains(GiftCode))
            return new Failure(Errors.NotFound, Errors.InvalidGiftCode);
        call.player.usedGiftCodes.Add(GiftCode);
        Rewards.Give(call.player, Item.Gold, GiftCodeGold);
        return new { rewards = new[] { Rewards.Stack(Item.Gold, GiftCodeGold) }, gold = call.player.gold, diamond = call.player.diamond };
    }
}
