/*
 * Plain data classes hold replies from the game's web service and the game data nested inside
 * them. Every class whose name ends in Response derives from WSBaseDataResponse, either directly
 * or through WSBaseLeaderboardResponse, and most members are bare public fields. A few members do
 * work: WSLeaderBoardItem parses an updatedAt string into a DateTime and compares its playerId
 * with the local user. WSSpecialPack turns a seconds count into a local expiry moment, and the
 * mission details look up their target in GameInformation.instance.
 * DataManager.Instance.playerData must exist before isMe is called or either slot-extension class
 * is constructed; GameInformation.instance must exist before IsCompleted is called.
 */
namespace MonsterTrainer
{
    [System.Serializable]
    public class WSCheckVersionResponse : WSBaseDataResponse
    {
        /// <summary>
        /// These are auto-properties with both getter and setter, unlike the plain fields used by
        /// the other response classes here.
        /// </summary>
        public string link { set; get; }
        public bool forceUpdate { set; get; }
        public string api { set; get; }
        public string chatSocket { set; get; }
        public string server { set; get; }
    }

    public class WSLoginResponse : WSBaseDataResponse
    {
        public string accessToken;
        public string guestToken;
        public float timezoneOffset;
        public string serverTime;

        /// <summary>
        /// The tutorial stage sits next to the full player snapshot, so a single reply carries
        /// both.
        /// </summary>
        public StepByStepTutorialStage stepByStepTutorialStage;

        public WSMountData mountData;
        public WSPetData petData;
        public PlayerData playerData;
        public MissionData missionData;
        public ShopData shopData;
        public InventoryData inventoryData;
        public ConsumableItemData consumableItemData;
        public TreasureHuntData treasureHuntData;
        /// <summary>
        /// The same event list type also appears on WSHomeScreenResponse, so events can arrive
        /// either at login or on the home screen.
        /// </summary>
        public System.Collections.Generic.List<WSEventData> listEventData;
        public WSGameInfo gameInfo;
        public WSLuckyWheelData luckyWheelData;
    }
    public class WSLuckyWheelData
    {
        /// <summary>
        /// These are per-player counters; the matching per-day caps (numberOfFreeRollPerDay,
        /// maxAdsPerDay) are held in WSLuckyWheelInfo, not here.
        /// </summary>
        public int numberOfFreeRoll;
        public int numberOfAdsWatched;
    }
    public class WSGameInfo
    {
        public System.Collections.Generic.List<WSVipLevelInfo> vipInfos;
        /// <summary>
        /// The field is named soulStoneShopInfos (capital S in Stone), while its type is
        /// SoulstoneShopInfo; the spelling matters to anything that matches fields by name.
        /// </summary>
        public SoulstoneShopInfo soulStoneShopInfos;
        public WSMountInfos mountInfos;
        public System.Collections.Generic.List<WSEggInfo> eggInfos;
        public SellPriceInfo salePriceInfo;
        public WSLuckyWheelInfo luckyWheelInfo;
    }
    public class WSLuckyWheelInfo
    {
        public int numberOfFreeRollPerDay;
        public int maxAdsPerDay;
        /// <summary>
        /// delayBetweenAds has no unit stated here, unlike the stamina and key timers, which also
        /// carry no unit in their names.
        /// </summary>
        public int delayBetweenAds;
        public System.Collections.Generic.List<StackableItemData> rewards;
    }
    [System.Serializable]
    public class SellPriceInfo
    {
        public System.Collections.Generic.List<int> pets;
        public System.Collections.Generic.List<int> equipments;
    }
    public class WSEggInfo
    {
        public ItemInfo.ItemID eggId;
        public int hatchTime;
    }
    public class WSMountInfos
    {
        public System.Collections.Generic.List<int> levelUpExps;
        public System.Collections.Generic.List<int> levelUpGolds;
        public EvolveInfos evolveInfos;
        public UpgradeSkillInfos upgradeSkillInfos;
    }

    public class EvolveInfos
    {
        public System.Collections.Generic.List<int> soulStones;
        public System.Collections.Generic.List<int> golds;
        /// <summary>
        /// growthValues holds floats, while the two cost lists beside it hold ints.
        /// </summary>
        public System.Collections.Generic.List<float> growthValues;
    }

    public class UpgradeSkillInfos
    {
        public System.Collections.Generic.List<int> soulStones;
        public System.Collections.Generic.List<int> golds;
    }

    public class WSVipLevelInfo
    {
        public int vipPoint;
        public int staminaLimitBonus;
        public int hatchEggSlotBonus;
        public int freeReviveBonus;
        public int maxReviveBonus;
        public int specialSkillCanBuyBonus;
        public int inventoryLimitBonus;
        public System.Collections.Generic.List<RewardInfo2> gift;
    }

    [System.Serializable]
    public class WSStaminaInfo
    {
        public int stamina;
        public int timeForNextStamina;
        public int timeForOneStamina;
    }
    public class WSHomeScreenResponse : WSBaseDataResponse
    {
        public int mailBoxCount;
        public int newMailCount;
        public int eventCount;
        public int unSeenEventCount;
        public bool isSpecialPackAvailable;
        public string date;
        public WSLastWeekResultFriend lastWeekResultFriend;
        public WSLastWeekResultGlobal lastWeekResultGlobal;
        public System.Collections.Generic.List<WSEventResult> listEventResult;
        public System.Collections.Generic.List<WSEventData> listEventData;
        /// <summary>
        /// The type is WSDiamondResponse, whose gold starts at -1, so a missing gold value here
        /// stays distinguishable from a real zero.
        /// </summary>
        public WSDiamondResponse resourceData;
    }

    public class WSOpenHatchedEggResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSRewardData> rewards;
    }

    public class WSOpenHatchedEggNowResponse : WSBaseDataResponse
    {
        public int diamond;
        public System.Collections.Generic.List<WSRewardData> rewards;
    }

    public class WSFinishTutorialResponse : WSBaseDataResponse
    {
        public string id;
        public WSPetDetail pet;
    }

    [System.Serializable]
    public class WSRollRouletResponse : WSBaseDataResponse
    {
        public int position;
        public WSRewardData reward;
        public int gold;
        public int diamond;
    }
    public class WSItemData
    {
        public ItemInfo.ItemID infoId;
    }
    public class WSStackableItemData : WSItemData
    {
        public int quantity;
    }
    public class WSRewardData
    {
        public StackableItemData item;
        public WSPetDetail pet;
        public EquipmentItemData equipment;
    }
    [System.Serializable]
    public class WSAnnouncementResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSAnnouncement> announcement;
    }
    [System.Serializable]
    public class WSAnnouncement
    {
        public string _id;
        public string message;
        public int repeat;
    }
    [System.Serializable]
    public class WSLeaderBoardItem : System.ICloneable
    {
        /// <summary>
        /// Set only through the updatedAt setter below; until a string parses, it holds
        /// default(DateTime), that is, DateTime.MinValue.
        /// </summary>
        public System.DateTime updatedAtTime;
        /// <summary>
        /// The property is write-only. DateTime.TryParse uses the current culture, so the same
        /// string can parse on one device and fail on another. A failed parse leaves updatedAtTime
        /// unchanged rather than throwing; for example, "abc" on a fresh item keeps
        /// DateTime.MinValue.
        /// </summary>
        public string updatedAt { set { System.DateTime d; if (System.DateTime.TryParse(value, out d)) { updatedAtTime = d; } } }
        public string name;
        public string avatar;
        public int score;
        public string playerId;
        public int level;
        public int vipLevel;
        public string fbId;
        public bool canReceiveStamina;
        public int rank;
        public bool isRankChanged;
        public int rankChangedValue;
        public bool canRequestHelp;

        /// <summary>
        /// Each of these starts at -1, so if nothing assigns it, it reads -1 instead of 0, and a
        /// reader can tell it apart from a genuine zero type, rarity or level.
        /// </summary>
        public int quadeviaType = -1;
        public int quadeviaLevelEvolution = -1;
        public int quadeviaLevel = -1;
        public int weaponType = -1;
        public int weaponRarity = -1;

        public int hatType = -1;
        public int hatRarity = -1;
        public int jewelType = -1;
        public int jewelRarity = -1;

        public int leftPetType = -1;
        public int leftPetLevelEvolution = -1;
        public int leftPetLevel = -1;

        public int rightPetType = -1;
        public int rightPetLevelEvolution = -1;
        public int rightPetLevel = -1;

        /// <summary>
        /// currentLeague follows the same -1 default as the equipment and pet fields above.
        /// </summary>
        public int currentLeague = -1;

        /// <summary>
        /// The detail strings start empty rather than null, so string calls on them work before
        /// anything is assigned.
        /// </summary>
        public string quadeviaDetail = string.Empty;
        public string leftPetDetail = string.Empty;
        public string rightPetDetail = string.Empty;
        public string weaponDetail = string.Empty;
        public string hatDetail = string.Empty;
        public string jewelDetail = string.Empty;

        /// <summary>
        /// Equals is called on the local user's id from DataManager, so DataManager.Instance and
        /// its playerData must exist first. A null playerId on this item gives false rather than
        /// throwing.
        /// </summary>
        public bool isMe()
        {
            return DataManager.Instance.playerData.userId.Equals(playerId);
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every field here is a value type or an immutable
        /// string, so the copy acts as an independent one. A reference-type field added later would
        /// be shared by both copies.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// This class derives straight from WSBaseDataResponse, not WSBaseLeaderboardResponse, so code
    /// typed against the leaderboard base cannot accept it even though it has the same leaderboard
    /// field.
    /// </summary>
    public class WSEventLeaderboardResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSLeaderBoardItem> leaderboard;
    }
    public class WSBaseLeaderboardResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSLeaderBoardItem> leaderboard;
    }
    public class WSLeaderboardResponse : WSBaseLeaderboardResponse
    {
        /// <summary>
        /// timeLeft exists only on this subclass; the friend and global variants do not carry it.
        /// </summary>
        public int timeLeft;
    }

    public class WSFriendLeaderboardResponse : WSBaseLeaderboardResponse
    {
    }

    public class WSGlobalLeaderboardResponse : WSBaseLeaderboardResponse
    {
        public int rankMe;
        /// <summary>
        /// The local player's entry is held apart from the leaderboard list, alongside its rank.
        /// </summary>
        public WSLeaderBoardItem me;
    }
    public class WSSendEnergyResponse : WSBaseDataResponse
    {
        public int socialPoint;
    }
    public class WSSelectNameResponse : WSBaseDataResponse
    {
        public string accessToken;
    }
    /// <summary>
    /// This is the shared shape for the friend, global and event results below. Each subclass
    /// declares its own prize field of a different type, so the prize cannot be reached through
    /// this base type.
    /// </summary>
    public class WSLastWeekResult
    {
        public System.Collections.Generic.List<WSLeaderBoardItem> top3;
        public int rankMe;
        public WSLeaderBoardItem me;
        public int gold;
        public int diamond;
        public int socialPoint;
    }
    public class WSLastWeekResultFriend : WSLastWeekResult
    {
        public FriendPrize prize;
    }
    public class WSLastWeekResultGlobal : WSLastWeekResult
    {
        public GlobalPrize prize;
    }
    public class WSEventResult : WSLastWeekResult
    {
        public string eventId;
        public string name;
        public EventPrize prize;
        public System.Collections.Generic.List<StackableItemData> rewards;
        /// <summary>
        /// The event result carries two prize fields: prize of type EventPrize and prizeInfo of
        /// type DungeonEventPrize. The dungeon prize type is the same one listed by
        /// WSDungeonEventPrizeResponse.
        /// </summary>
        public DungeonEventPrize prizeInfo;
    }
    public class WSDungeonEventPrizeResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<DungeonEventPrize> prizeBoard;
    }

    public class WSBuyConsumableItemResponse : WSBaseDataResponse
    {
        public int gold;
        public ConsumableItemDetail consumableItem;
    }
    public class WSStartGameResponse : WSBaseDataResponse
    {
        public string gameId;
        /// <summary>
        /// Starting a game returns the updated stamina counters in the same shape as
        /// WSExchangeDiamondToWingResponse does.
        /// </summary>
        public WSStaminaInfo staminaInfo;
        public int gold;
        public bool kosa;
    }
    public class WSPostScoreResponse : WSBaseDataResponse
    {
        public int highScore;
        public ItemInfo.ItemID egg;
        public WSEndlessModeRewardData rewardData;
        /// <summary>
        /// Two rank changes come back, one under rankChanged and one under rankChangedFriend, each
        /// with the player's entry and a fourBelow list.
        /// </summary>
        public WSRankChanged rankChanged;
        public WSRankChanged rankChangedFriend;
    }
    public class WSReviveResponse : WSBaseDataResponse
    {
        /// <summary>
        /// diamond starts at -1 instead of 0, so a reply that leaves it unset can be told apart
        /// from a real balance of zero.
        /// </summary>
        public int diamond = -1;
    }
    public class WSEndlessModeRewardData
    {
        public int limitPoint;
        public int startPoint;
        public int endPoint;
        public bool canGetMoreReward;
        public bool canGetCurrentReward;
        public int rewardAvailableTimeLeft;
        /// <summary>
        /// The reward list uses WSRewardData, in which any of item, pet or equipment may be set.
        /// </summary>
        public System.Collections.Generic.List<WSRewardData> rewards;
    }
    public class WSRankChanged
    {
        public int rankMe;
        public WSLeaderBoardItem me;
        public System.Collections.Generic.List<WSLeaderBoardItem> fourBelow;
    }
    public class WSGetTreasureHuntResponse : WSBaseDataResponse
    {
        public TreasureHuntData treasureHuntData;
    }
    public class WSRefreshTreasureHuntResponse : WSBaseDataResponse
    {
        public int diamond;
        public TreasureHuntData treasureHuntData;
    }
    public class WSFinishHuntingNowResponse : WSBaseDataResponse
    {
        public int diamond;
        public int gold;
        public System.Collections.Generic.List<WSRewardData> rewards;
        /// <summary>
        /// newLand appears on both the instant finish and the claim reply, which are otherwise
        /// identical except for their names.
        /// </summary>
        public TreasureLandData newLand;
    }
    public class WSClaimHuntingRewardResponse : WSBaseDataResponse
    {
        public int diamond;
        public int gold;
        public System.Collections.Generic.List<WSRewardData> rewards;
        public TreasureLandData newLand;
    }
    public class WSStartHuntingResponse : WSBaseDataResponse
    {
        public int timeLeft;
    }
    public class WSGetShopDataResponse : WSBaseDataResponse
    {
        public ShopData shopData;
    }
    public class WSBuyEggResponse : WSBaseDataResponse
    {
        public int gold;
        public int diamond;
        public int socialPoint;
        public System.Collections.Generic.List<WSRewardData> rewards;
        public ShopDataEggLog eggLog;
    }

    public class WSBuySoulstoneResponse : WSBaseDataResponse
    {
    }
    public class WSRefreshSoulstoneResponse : WSBaseDataResponse
    {
        public int gold;
        public System.Collections.Generic.List<SoulstoneShopItemData> items;
    }

    public class WSRefreshSoulstoneShopResponse : WSBaseDataResponse
    {
        public int diamond;
        /// <summary>
        /// This differs from WSRefreshSoulstoneResponse just above: that class returns gold and a
        /// bare item list, while this one returns diamond and a whole SoulstoneShopData.
        /// </summary>
        public SoulstoneShopData soulStoneShopData;

    }
    public class WSGetCashShopDataResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSSpecialPack> specialPacks;
        public System.Collections.Generic.List<WSWingPack> wingPacks;
        public System.Collections.Generic.List<WSGoldPack> goldPacks;
    }

    public class WSWingPack
    {
        public int packageId;
        public int diamond;
        public int wing;
    }
    public class WSGoldPack
    {
        public int packageId;
        public int diamond;
        public int gold;
    }

    public class WSSpecialPack
    {
        public string packageId;
        public System.Collections.Generic.List<StackableItemData> rewards;
        public int duration;
        /// <summary>
        /// Integer division twice truncates toward zero: a duration of 200000 gives 200000 / 3600 =
        /// 55, then 55 / 24 = 2 days, and anything under 86400 gives 0.
        /// </summary>
        public int durationInDays { get { return duration / 3600 / 24; } }
        public System.DateTime expireTime;
        /// <summary>
        /// The property is write-only: assigning a remaining-seconds value stores an absolute
        /// moment instead. DateTime.Now is local time, so assigning 90 at 12:00:00 sets expireTime
        /// to 12:01:30 local. The result depends on when the assignment runs, not on when the
        /// server sent the value.
        /// </summary>
        public float timeLeft
        {
            set
            {
                expireTime = System.DateTime.Now.AddSeconds(value);
            }
        }
        public string backgroundUrl;
    }
    public class WSGeneralCashResponse : WSBaseDataResponse
    {
        public int gold;
        public int diamond;
    }
    public class WSExchangeDiamondToWingResponse : WSBaseDataResponse
    {
        public WSStaminaInfo staminaInfo;
        public int diamond;
    }
    public class WSDiamondResponse : WSBaseDataResponse
    {
        /// <summary>
        /// gold alone starts at -1 while diamond starts at 0, so only a missing gold value is
        /// distinguishable from zero.
        /// </summary>
        public int gold = -1;
        public int diamond;
        public VipData vipData;
    }
    public class WSGoldResponse : WSBaseDataResponse
    {
        public int gold;
    }

    public class WSSubmitGiftCodeResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSRewardData> rewards;
        public int gold;
        public int diamond;
    }
    public class WSMailBoxResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSMail> mails;
    }

    public class WSMail
    {
        public string id;
        public string name;
        public MailDetail.MailType kind;
        public string avatar;
        public WSRewardData reward;
        public bool hasSeen;
        public int timeLeft;
        public string friendName;

        /// <summary>
        /// Declared explicitly because adding the parameterized constructor removes the implicit
        /// one; without it, new WSMail() would not compile.
        /// </summary>
        public WSMail()
        {

        }
        /// <summary>
        /// All eight fields are assigned. The parameter order (timeLeft before reward, friendName
        /// last) differs from the field order, so calls must follow the signature rather than the
        /// field list.
        /// </summary>
        public WSMail(string _id, string _name, MailDetail.MailType _kind, string _avatar, int _timeLeft, WSRewardData _reward, bool _hasSeen, string _friendName)
        {
            this.id = _id;
            this.name = _name;
            this.kind = _kind;
            this.avatar = _avatar;
            this.timeLeft = _timeLeft;
            this.friendName = _friendName;
            this.reward = _reward;
            this.hasSeen = _hasSeen;
        }
    }

    public class WSClaimRewardMailBoxResponse : WSBaseDataResponse
    {
        public int gold;
        public int diamond;
        public WSRewardData reward;
    }
    public class WSMissionStatistic
    {
        public int type;
        public int quantity;
    }

    public class WSConsumableItem
    {
        public int type;
        public int quantity;
    }
    public class WSClaimMissionRewardResponse : WSBaseDataResponse
    {
        /// <summary>
        /// The only payload here is the list of rewards for a level-up; nothing about the claimed
        /// mission itself comes back.
        /// </summary>
        public System.Collections.Generic.List<StackableItemData> levelUpRewards;
    }
    /// <summary>
    /// Mission progress is carried as a response type, since the class derives from
    /// WSBaseDataResponse.
    /// </summary>
    [System.Serializable]
    public class WSOrderedMissionDetail : WSBaseDataResponse
    {
        public int missionId;
        public int currentValue;
        public bool isClaimedReward;

        /// <summary>
        /// Kept alongside the id constructor because declaring that constructor removes the
        /// implicit parameterless one.
        /// </summary>
        public WSOrderedMissionDetail() { }
        /// <summary>
        /// currentValue is set to 0 even though that is already its default; isClaimedReward keeps
        /// its default of false.
        /// </summary>
        public WSOrderedMissionDetail(int _missionId)
        {
            this.missionId = _missionId;
            this.currentValue = 0;
        }

        /// <summary>
        /// This is virtual so the daily subclass can switch the lookup table; IsCompleted calls it
        /// and picks up the override through dispatch.
        /// </summary>
        public virtual MissionInfomation GetMissionInfo()
        {
            return GameInformation.instance.GetMissionInfo(missionId);
        }

        /// <summary>
        /// GetMissionInfo is called up to twice, so the lookup runs twice on the success path. A
        /// missing mission gives false. For example, with valueTarget 10, a currentValue of 10 or
        /// 12 returns true and 9 returns false.
        /// </summary>
        public bool IsCompleted()
        {
            if (GetMissionInfo() != null)
            {
                if (currentValue >= GetMissionInfo().valueTarget)
                {
                    return true;
                }
            }
            return false;
        }
    }

    [System.Serializable]
    public class WSDailyMissionDetail : WSOrderedMissionDetail
    {
        public WSDailyMissionDetail() { }
        public WSDailyMissionDetail(int _missionId) : base(_missionId) { }

        /// <summary>
        /// Same id, different table: daily missions resolve through GetDailyMissionInfo, so their
        /// completion is measured against the daily target.
        /// </summary>
        public override MissionInfomation GetMissionInfo()
        {
            return GameInformation.instance.GetDailyMissionInfo(missionId);
        }
    }
    public class WSMountData : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSMountDetail> listMountDetail;
        public IMountInfo.MountType currentMountType;
        /// <summary>
        /// Both the current and the original mount type are kept, so the two can differ within one
        /// snapshot.
        /// </summary>
        public IMountInfo.MountType originalMountType;
    }
    public class WSMountDetail : WSBaseDataResponse
    {
        public int level;
        public int levelEvolution;
        public int exp;
        public IMountInfo.MountType mountType;
        /// <summary>
        /// levelSkills is also what WSUpgradeMountSkillResponse returns, as a whole list rather
        /// than a single changed level.
        /// </summary>
        public System.Collections.Generic.List<int> levelSkills;
        public int soulStone;
        public bool hasSummoned;

        public string weaponId;
        public string hatId;
        public string jewelId;
    }
    public class WSEvolveMountResponse : WSBaseDataResponse
    {
        public int levelEvolution;
        public int gold;
        public int soulStone;
    }
    public class WSFeedMountResponse : WSBaseDataResponse
    {
    }
    public class WSFeedRefreshMountResponse : WSBaseDataResponse
    {
        public int level;
        public int exp;
        public int gold;
    }
    public class WSSummonMountResponse : WSBaseDataResponse
    {
        public int soulStone;
        public int gold;
    }
    public class WSUpgradeMountSkillResponse : WSBaseDataResponse
    {
        public int soulStone;
        public System.Collections.Generic.List<int> levelSkills;
        public int gold;
    }

    public class WSGetListPetResponse : WSBaseDataResponse
    {
        /// <summary>
        /// The list starts empty, so a fresh object can be enumerated without a null check unless
        /// something later assigns null.
        /// </summary>
        public System.Collections.Generic.List<WSPetDetail> listPetDetail = new System.Collections.Generic.List<WSPetDetail>();
    }

    public class WSGetPettoDexResponse : WSBaseDataResponse
    {
        public System.Collections.Generic.List<IPetInfo.PetType> pettodex = new System.Collections.Generic.List<IPetInfo.PetType>();
    }

    public class WSPetData : WSBaseDataResponse
    {
        public System.Collections.Generic.List<WSPetDetail> listPetDetail = new System.Collections.Generic.List<WSPetDetail>();
        public BasicSlotInfo basicSlotPetInfo;
        /// <summary>
        /// Slot ids default to the string "-1", not null or empty, so an unassigned slot reads as
        /// "-1".
        /// </summary>
        public string petOnLeftId = "-1";
        public string petOnRightId = "-1";
        public string listPetDetailStr;
    }
    public class WSPetDetail : WSBaseDataResponse
    {
        public int exp;
        public IPetInfo.PetType petType;
        public bool isLocked;
        /// <summary>
        /// A new pet starts at level 1 and evolution 1 rather than 0, with an empty id and an empty
        /// passive skill list.
        /// </summary>
        public int level = 1;
        public int levelEvolution = 1;
        public string id = string.Empty;
        public System.Collections.Generic.List<WSPassiveSkillDetail> passiveSkills = new System.Collections.Generic.List<WSPassiveSkillDetail>();
    }

    public class WSPassiveSkillDetail : WSBaseDataResponse
    {
        public IPassiveSkillInfo.Type type;
        public int level;
    }

    public class WSLevelingPetResponse : WSBaseDataResponse
    {
        public int level;
        public int exp;
        public int gold;
    }
    public class WSEvolvePetResponse : WSBaseDataResponse
    {
        public int level;
        public int levelEvolution;
        public int gold;
        public WSPassiveSkillDetail newPassiveSkill;
    }

    public class WSUpgradePassiveSkillPetResponse : WSBaseDataResponse
    {
        public int level;
        public int gold;
    }
    public class WSSellPet : WSBaseDataResponse
    {
        public int gold;
    }

    public class WSLockPet : WSBaseDataResponse
    {
        public bool isLocked;
    }
    public class WSExtendPetSlot : WSBaseDataResponse
    {
        public BasicSlotInfo basicSlotPetInfo;
        /// <summary>
        /// Field initializers run during construction, so creating this object reads
        /// DataManager.Instance.playerData at that moment and needs it to exist. If the player has
        /// 500 gold and nothing later assigns gold, the field still holds 500.
        /// </summary>
        public int gold = DataManager.Instance.playerData.gold;
        public int diamond = DataManager.Instance.playerData.diamond;
    }
    public class WSExtendEquipmentSlot : WSBaseDataResponse
    {
        public BasicSlotInfo basicSlotEquipmentInfo;
        /// <summary>
        /// This uses the same construction-time defaults as WSExtendPetSlot, taking the local gold
        /// and diamond balances.
        /// </summary>
        public int gold = DataManager.Instance.playerData.gold;
        public int diamond = DataManager.Instance.playerData.diamond;
    }

    public class WSStartDungeonEventResponse : WSBaseDataResponse
    {
        public string gameId;
    }
    public class WSPostScoreDungeonEventResponse : WSBaseDataResponse
    {
        public int highScore;
    }

    public class WSEventData : WSBaseDataResponse
    {
        public IEventData.Type eventType;
        public string eventId;
        /// <summary>
        /// data is a plain string next to the typed event fields, while the per-event payload
        /// shapes are the WSEventInGame, WSDungeonEvent and WSEventMeta classes that follow.
        /// </summary>
        public string data;
        /// <summary>
        /// Start and expiry times stay strings and default to empty, not null; no parsing happens
        /// in this class.
        /// </summary>
        public string timeExpire = string.Empty;
        public string timeStart = string.Empty;
    }

    public class WSEventInGame_00_Data //_Quadevia_Has_Chance_To_Meet_Special_Enemy
    {
        public System.Collections.Generic.List<MonsterTrainer.TypeSpecialEnemyAppearDetail> listTypeSpecialEnemyAppear;
    }
    [System.Serializable]
    public class TypeSpecialEnemyAppearDetail
    {
        public IEnemyController.TypeEnemy typeEnemy;
        /// <summary>
        /// summonRate is an int paired with each enemy type in the list above.
        /// </summary>
        public int summonRate;
    }

    public class WSEventInGame_01_Data //_Extra_Event_Currency_By_Monster_Kill
    {
        public System.Collections.Generic.List<IEnemyController.TypeEnemy> listTypeEnemyCheckToAddEventCurrency;
    }

    public class WSEventInGame_02_Data //_Increased_Defensive_Partner_Whenever_Arrive_On_Battlefield
    {
        public float percentTimePartnerActiveBonus;
    }

    public class WSEventInGame_03_Data //_Bonus_EXP_For_Team_Members
    {
        public float percentPetExpBonus;
    }

    public class WSEventInGame_04_Data //_Increased_Drop_Rate
    {
        public string wordEvent;
        public float percentDropRateFromMagicChest;
        public float percentDropRateFromBoss;
    }

    public class WSEventInGame_06_Data //_Increase_Coin_Drop_In_Boss
    {
        public float percentNumGoldItemDropBonusFromBoss;
    }

    public class WSEventInGame_07_Data //_Increase_Monster_Can_Be_Tranformed_In_Magic_Box
    {
        public WeightDropPowerUpData weightDropPowerUpInfoOfMagicChest;
    }
    /// <summary>
    /// The key counters follow the same pattern as WSStaminaInfo: a current count, a per-unit time
    /// and a time until the next unit. It also adds a cap and a diamond price for a full refill.
    /// </summary>
    public class WSDungeonEventData
    {
        public int currentKey;
        public int maxCurrentKey;
        public int timeFor1Key;
        public int timeForNextKey;
        public int diamondNeedToRestoreFullKey;
        public System.Collections.Generic.List<int> diamondForRevive;


        public string mySlogan;
        public string myDescription;
        public string myName;


    }
    /// <summary>
    /// These two add no fields; each only gives its dungeon event a separate type with the shared
    /// key and text fields.
    /// </summary>
    public class WSDungeonEvent_00_Data : WSDungeonEventData { }
    public class WSDungeonEvent_01_Data : WSDungeonEventData { }
    public class WSDungeonEvent_02_Data : WSDungeonEventData
    {
        /// <summary>
        /// Only this dungeon event adds a field of its own, the elemental land taken from
        /// DungeonEvent_02_Data.
        /// </summary>
        public DungeonEvent_02_Data.ElementLand elementalLand;
    }

    public class WSEventMeta_09_Data : WSEventMetaDataBase
    {
        public float percentEXPReceivedInLevelingIncrease;
    }

    public class WSEventMeta_13_Data : WSEventMetaDataBase
    {
        public float percentDiscount;
    }

    /// <summary>
    /// This base is empty, so the meta payloads share a common type and nothing else. C# allows it
    /// to be declared after the classes that derive from it.
    /// </summary>
    public class WSEventMetaDataBase { }
    public class WSReviveInDungeonEventResponse : WSBaseDataResponse
    {
        /// <summary>
        /// Both dungeon replies below return only the resulting diamond count.
        /// </summary>
        public int diamond;
    }

    public class WSRestoreDungeonEventKeyResponse : WSBaseDataResponse
    {
        public int diamond;
    }
}
