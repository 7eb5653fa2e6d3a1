// A stand-in for the game's server: the players' state, kept in memory (and in a file when one is named), and the shapes the client reads it in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServerStandIn;

internal static class NewPlayer
{
    public const int Gold = 1000;
    public const int Diamond = 50;
    public const int SocialPoint = 0;
    public const int Stamina = 20;
    public const int MaxStamina = 20;
    public const int SecondsPerStamina = 300;
    public const int StaminaPacks = 0;
    public const int PetSlots = 30;
    public const int EquipmentSlots = 30;
    // Lucky wheel rolls; the stand-in does not start new days, so these last for as long as it runs.
    public const int FreeRolls = 1;
    public const int MaxAds = 5;
    public const int WelcomeMailDiamond = 50;
    // The tutorial begins at its first stage (StepByStepTutorialStage._01); None means it is done.
    public const int TutorialStage = 1;
    // Mounts are IMountInfo.MountType Quadevia_00 (1) .. Quadevia_09 (10); each has 5 skill levels (active and passive).
    public const int FirstMount = 1;
    public const int LastMount = 10;
    public const int MountSkills = 5;
    public const int EggSlots = 4;
    public const int TreasureLands = 3;
}

internal static class Currency
{
    public const int Gold = 0;
    public const int Diamond = 1;
    public const int SocialPoint = 2;
}

internal static class Item
{
    public const int None = -1;
    public const int Gold = 0;
    public const int Diamond = 1;
    public const int Exp = 3;
    public const int SocialPoint = 4;
    public const int Stamina = 5;
    public const int VipPoint = 6;
    public const int FirstSoulStone = 10;
    public const int LastSoulStone = 19;
    public const int OriginalMountSoulStone = 99;
    public const int PetEgg1 = 1000;
    public const int PetEgg2 = 1001;
    public const int EquipmentEgg1 = 1002;
    public const int EquipmentEgg2 = 1003;
    public const int SilverEgg = 1010;
    public const int FirstWeapon = 100;
    public const int FirstHat = 200;
    public const int FirstJewel = 300;
    // ItemInfo.ItemID's names for these, as the client's data assets name their items.
    public static readonly Dictionary<string, int> Names = new Dictionary<string, int>
    {
        { "gold", Gold }, { "diamond", Diamond }, { "exp", Exp }, { "socialPoint", SocialPoint }, { "stamina", Stamina },
        { "vipPoint", VipPoint }, { "originalMountSoulStone", OriginalMountSoulStone }, { "petEgg1", PetEgg1 }, { "petEgg2", PetEgg2 },
        { "equipmentEgg1", EquipmentEgg1 }, { "equipmentEgg2", EquipmentEgg2 }, { "silverEgg", SilverEgg }
    };
}

// EggStatus is not in src: an empty slot must be its first member (a new EggSlotData is empty); the rest follow the order the client checks them in.
internal static class EggStatus
{
    public const int Invalid = 0;
    public const int NewEgg = 1;
    public const int Hatching = 2;
    public const int Hatched = 3;
}

internal class Price
{
    public int currency;
    public int price;

    public Price(int currency, int price)
    {
        this.currency = currency;
        this.price = price;
    }
}

internal class MountState
{
    public int level = 1;
    public int levelEvolution = 1;
    public int exp;
    public int mountType;
    public List<int> levelSkills = Enumerable.Repeat(1, NewPlayer.MountSkills).ToList();
    public int soulStone;
    public bool hasSummoned;
    public string weaponId;
    public string hatId;
    public string jewelId;
}

internal class SkillState
{
    public int type;
    public int level;
}

internal class PetState
{
    public string id;
    public int petType;
    public int exp;
    public int level = 1;
    public int levelEvolution = 1;
    public bool isLocked;
    public List<SkillState> passiveSkills = new List<SkillState>();
}

internal class StatState
{
    public int id;
    public float value;
}

internal class EquipmentState
{
    public string id;
    public int infoId;
    public int rarity;
    public StatState primaryStat = new StatState();
    public List<StatState> substats = new List<StatState>();
}

internal class EggSlot
{
    public int status = EggStatus.Invalid;
    public int egg = Item.None;
    public int mountType;
    public DateTime end;
}

internal class LandState
{
    public string id;
    public bool isUnlocked = true;
    public int status;
    public int type;
    public List<int> rewards = new List<int> { Item.Gold };
    public int miningPower;
    public int mountType;
    public DateTime end;
}

internal class MailState
{
    public string id;
    public string name;
    public int kind;
    public int rewardItem;
    public int rewardQuantity;
    public bool hasSeen;
}

[JsonObject(MemberSerialization.Fields)]
internal class Player
{
    public string userId;
    public string accessToken;
    public string guestToken;
    public string deviceId;
    public string fbId;
    public string name;
    public int gold = NewPlayer.Gold;
    public int diamond = NewPlayer.Diamond;
    public int socialPoint = NewPlayer.SocialPoint;
    public int level = 1;
    public int exp;
    public int staminaPackCount = NewPlayer.StaminaPacks;
    public int vipLevel;
    public int vipPoint;
    public int tutorialStage = NewPlayer.TutorialStage;
    public int currentMount;
    public int originalMount;
    public List<MountState> mounts = new List<MountState>();
    public List<PetState> pets = new List<PetState>();
    public HashSet<int> petTypesSeen = new HashSet<int>();
    public string petOnLeftId = "-1";
    public string petOnRightId = "-1";
    public int petSlots = NewPlayer.PetSlots;
    public List<EquipmentState> equipments = new List<EquipmentState>();
    public int equipmentSlots = NewPlayer.EquipmentSlots;
    public EggSlot[] eggs = new EggSlot[NewPlayer.EggSlots];
    public Dictionary<int, int> consumables = new Dictionary<int, int>();
    public Dictionary<int, int> items = new Dictionary<int, int>();
    public List<LandState> lands = new List<LandState>();
    public int landCount;
    public List<MailState> mails = new List<MailState>();
    public HashSet<string> claimedMissions = new HashSet<string>();
    public HashSet<string> usedGiftCodes = new HashSet<string>();
    public HashSet<string> transactions = new HashSet<string>();
    // Starter packs bought (when) and weekly packs running (until when), by package id.
    public Dictionary<string, DateTime> packEnds = new Dictionary<string, DateTime>();
    public int freeRolls = NewPlayer.FreeRolls;
    public int adsWatched;
    public string gameId;
    public int revives;
    public int highScore;
    // The league's last week's result, until a home request has answered it.
    public object lastWeekResult;
    public List<SoulStoneOffer> soulStoneShop = new List<SoulStoneOffer>();
    public DateTime soulStoneShopRefresh;

    int stamina = NewPlayer.Stamina;
    DateTime staminaSince = DateTime.UtcNow;

    public Player()
    {
        for (int type = NewPlayer.FirstMount; type <= NewPlayer.LastMount; type++) mounts.Add(new MountState { mountType = type });
        for (int i = 0; i < eggs.Length; i++) eggs[i] = new EggSlot();
        // ConsumableItemInfo.Type: SpecialSkillPotion, EnergyDrink, SwiftAttack, PettomonExpBoost.
        for (int type = 0; type < 4; type++) consumables[type] = 0;
        for (int i = 0; i < NewPlayer.TreasureLands; i++) lands.Add(NewLand(i < NewPlayer.TreasureLands - 1));
        mails.Add(new MailState { id = "welcome", name = "Welcome", kind = 1, rewardItem = Item.Diamond, rewardQuantity = NewPlayer.WelcomeMailDiamond });
        ShopApi.FillSoulStoneShop(this);
    }

    // Stamina comes back one point every SecondsPerStamina up to MaxStamina.
    public int Stamina
    {
        get
        {
            if (stamina >= NewPlayer.MaxStamina) return stamina;
            int gained = (int)((DateTime.UtcNow - staminaSince).TotalSeconds / NewPlayer.SecondsPerStamina);
            if (gained > 0)
            {
                stamina = Math.Min(NewPlayer.MaxStamina, stamina + gained);
                staminaSince = staminaSince.AddSeconds(gained * NewPlayer.SecondsPerStamina);
            }
            return stamina;
        }
        set
        {
            if (Stamina >= NewPlayer.MaxStamina && value < NewPlayer.MaxStamina) staminaSince = DateTime.UtcNow;
            stamina = value;
        }
    }

    public MountState Mount(int type)
    {
        return mounts.Find(m => m.mountType == type);
    }

    public PetState Pet(string id)
    {
        return id == null ? null : pets.Find(p => p.id == id);
    }

    public EquipmentState Equipment(string id)
    {
        return id == null ? null : equipments.Find(e => e.id == id);
    }

    public LandState NewLand(bool unlocked = true)
    {
        landCount++;
        return new LandState { id = landCount.ToString(), isUnlocked = unlocked };
    }

    public int Balance(int currency)
    {
        return currency == Currency.Gold ? gold : currency == Currency.Diamond ? diamond : socialPoint;
    }

    // Takes the price, or answers which currency is short.
    public Failure Pay(int currency, int amount)
    {
        if (Balance(currency) < amount)
            return Errors.Short(currency == Currency.Gold ? Errors.NotEnoughGold : currency == Currency.Diamond ? Errors.NotEnoughDiamond : Errors.NotEnoughItem);
        if (currency == Currency.Gold) gold -= amount;
        else if (currency == Currency.Diamond) diamond -= amount;
        else socialPoint -= amount;
        return null;
    }

    public Failure Pay(Price price)
    {
        return Pay(price.currency, price.price);
    }

    public bool PetSlotsFull { get { return pets.Count >= petSlots; } }
    public bool EquipmentSlotsFull { get { return equipments.Count >= equipmentSlots; } }

    public object StaminaInfo()
    {
        int now = Stamina;
        int next = now >= NewPlayer.MaxStamina ? 0 : NewPlayer.SecondsPerStamina - (int)(DateTime.UtcNow - staminaSince).TotalSeconds;
        return new { stamina = now, timeForNextStamina = Math.Max(0, next), timeForOneStamina = NewPlayer.SecondsPerStamina };
    }

    public object VipData()
    {
        return new { vipLevel, vipPoint };
    }

    public object PlayerData()
    {
        return new
        {
            userId, fbId, gold, diamond, socialPoint, name, avatarUrl = "", level, exp, staminaPackCount,
            staminaInfo = StaminaInfo(),
            vipData = VipData()
        };
    }

    public object MountData()
    {
        return new { listMountDetail = mounts, currentMountType = currentMount, originalMountType = originalMount };
    }

    public object PetData()
    {
        return new { listPetDetail = pets, basicSlotPetInfo = PetSlotInfo(), petOnLeftId, petOnRightId };
    }

    public object PetSlotInfo()
    {
        return new { priceInfoNeedToExtend = PetApi.ExtendPrice, currentSlot = petSlots };
    }

    public object EquipmentSlotInfo()
    {
        return new { priceInfoNeedToExtend = InventoryApi.ExtendPrice, currentSlot = equipmentSlots };
    }

    public object InventoryData()
    {
        return new
        {
            equipments,
            basicSlotEquipmentInfo = EquipmentSlotInfo(),
            eggStoreData = new { slot1 = EggData(0), slot2 = EggData(1), slot3 = EggData(2), slot4 = EggData(3) }
        };
    }

    object EggData(int index)
    {
        EggSlot slot = eggs[index];
        return new { status = slot.status, egg = slot.egg, mountType = slot.mountType, timeLeft = Math.Max(0, (slot.end - DateTime.UtcNow).TotalSeconds) };
    }

    public object ConsumableItemData()
    {
        return new { listConsumableItemDetail = consumables.Select(c => new { type = c.Key, quantity = c.Value }).ToList() };
    }

    public object Resources()
    {
        return new { gold, diamond, vipData = VipData() };
    }
}

internal class SoulStoneOffer
{
    public int soulstone;
    public int quantity;
}

internal class Players
{
    readonly List<Player> all = new List<Player>();
    readonly Dictionary<string, Player> byToken = new Dictionary<string, Player>();
    int count;
    string file;

    class Kept
    {
        public int count;
        public List<Player> players;
    }

    static readonly JsonSerializerSettings fileSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    // Reads the players kept in the file, if it exists; later changes are written back to it.
    public void Load(string path)
    {
        file = path;
        if (file == null || !File.Exists(file)) return;
        Kept kept = JsonConvert.DeserializeObject<Kept>(File.ReadAllText(file), fileSettings);
        count = kept.count;
        all.AddRange(kept.players);
        foreach (Player player in all) if (player.accessToken != null) byToken[player.accessToken] = player;
    }

    public void Save()
    {
        if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(new Kept { count = count, players = all }, fileSettings));
    }

    public IEnumerable<Player> All { get { return all; } }

    public Player ByAccessToken(string token)
    {
        Player player;
        return token != null && byToken.TryGetValue(token, out player) ? player : null;
    }

    public Player Find(Predicate<Player> match)
    {
        return all.Find(match);
    }

    public Player Create()
    {
        count++;
        Player player = new Player();
        player.userId = "user" + count;
        player.guestToken = NewToken();
        all.Add(player);
        return player;
    }

    // Each log-in opens a new session: the player's earlier access token stops working.
    public void NewSession(Player player)
    {
        EndSession(player);
        player.accessToken = NewToken();
        byToken[player.accessToken] = player;
    }

    public void EndSession(Player player)
    {
        if (player.accessToken != null) byToken.Remove(player.accessToken);
        player.accessToken = null;
    }

    public void Remove(Player player)
    {
        EndSession(player);
        all.Remove(player);
    }

    public static string NewToken()
    {
        return Guid.NewGuid().ToString("N");
    }
}

internal static class Rewards
{
    public static object Stack(int infoId, int quantity)
    {
        return new { item = new { infoId, quantity } };
    }

    // Gives a stackable reward: currencies, exp, stamina and soul stones go where the client keeps them, anything else to the item bag.
    public static void Give(Player player, int infoId, int quantity)
    {
        if (infoId == Item.Gold) player.gold += quantity;
        else if (infoId == Item.Diamond) player.diamond += quantity;
        else if (infoId == Item.Exp) player.exp += quantity;
        else if (infoId == Item.SocialPoint) player.socialPoint += quantity;
        else if (infoId == Item.Stamina) player.Stamina += quantity;
        else if (infoId == Item.VipPoint) player.vipPoint += quantity;
        else if (infoId >= Item.FirstSoulStone && infoId <= Item.LastSoulStone) player.Mount(infoId - Item.FirstSoulStone + NewPlayer.FirstMount).soulStone += quantity;
        else if (infoId == Item.OriginalMountSoulStone && player.Mount(player.originalMount) != null) player.Mount(player.originalMount).soulStone += quantity;
        else
        {
            int have;
            player.items.TryGetValue(infoId, out have);
            player.items[infoId] = have + quantity;
        }
    }

    // The plainest pet an egg or a wheel can give: the first kind (IPetInfo.PetType.Pet_00), level 1.
    public static PetState NewPet(Player player)
    {
        PetState pet = new PetState { id = Players.NewToken(), petType = 1 };
        player.pets.Add(pet);
        player.petTypesSeen.Add(pet.petType);
        return pet;
    }

    // EquipmentItemStatId.IncreaseMountAttack, by 5 (%).
    const int AttackStat = 3;
    const float AttackStatValue = 5;

    // The plainest equipment: the first weapon, lowest rarity, a +5% attack primary stat and no substats.
    public static EquipmentState NewEquipment(Player player)
    {
        EquipmentState equipment = new EquipmentState { id = Players.NewToken(), infoId = Item.FirstWeapon };
        equipment.primaryStat = new StatState { id = AttackStat, value = AttackStatValue };
        player.equipments.Add(equipment);
        return equipment;
    }
}
