using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionRewardInfo
{
	public ItemInfo rewardItem;
	public int numberOfRewardItem;
}

/// <summary>
/// One mission definition. Display text comes from localization terms, not stored strings.
/// </summary>
public class MissionInfomation : DataObject<MissionInfomation>
{
	public int id;
	public string nameTerm;
	public string descriptionTerm;
	public MissionValueType type;
	public int valueTarget;
	public List<MissionRewardInfo> rewards;

	/// <summary>
	/// Members are numbered from 1, then restart at 10000, and each later member adds one.
	/// Inserting or reordering members shifts every later value, so any value stored as a number
	/// would change meaning.
	/// </summary>
	public enum MissionValueType
	{
        FeedQuadeviaTillUpLevel = 1,
        EvolveQuadevia,
        SummonQuadevia,
        UpgrageSkillQuadevia,
        BuyPet,
        InviteFriend,
        SendEnergy,
        FeedPet,
        EvolvePet,
        UpgradeSkillPet,
        BuyEquipment,
		PlayEndless, //Play n games in endless mode

        UseSpecialSkill, //Use n special percent in game(s)
        CollectGold, //Pick up n golds
        CollectPowerUp,
		CollectSpecialSkill,
        CollectTeamPowerUp, //Pick up n team power ups
        CollectDualShotPowerUp, //Pick up n dual shot power ups
        CollectDoubleScorePowerUp,
        OpenGameChest, //Open n game chests
        OpenEgg,
        BuyConsumableItem, //Buy n consumable items
		KillMonster,
        KillBoss, //Kill n bosses
        GetHighScore, //Get maximum high score
        HatchEgg, //Hatch n eggs
        StartTreasureHunt, //Start n treasure hunts
        UseFriendHelp,//Use friends' help n times in game

        /// <summary>
        /// Starts the second block: PlayEvent is 10001, CollectCoin10 is 10002, and so on.
        /// </summary>
        GetEnergy = 10000,
        PlayEvent,

		CollectCoin10,
		CollectCoin20,
		CollectCoin30,
		CollectCoin50,
		DailyLogin,
		ContinuouslyDailyLogin,


        OpenSilverEgg,
        OpenGoldEgg,
        OpenMagicalEgg,
        OpenSuperMagicalEgg,
        CompleteTreasureHunt,
        CompleteTreasureHuntFire,
        CompleteTreasureHuntIce,
        CompleteTreasureHuntWood,

		KillBlueGhost,
		KillBossBee,
		KillBossOwl,
		KillBossCat,

		UpLeagueRank,
        Top10League,
        Top3League,
        Top1League,



        CollectPowerUpIn1Game,
		KillMonsterIn1Game,
        KillBossIn1Game,//kill n boss in a game
        UseSpecialSkillIn1Game,
        BuyEgg,
    }

	/// <summary>
	/// Translated on every read; nothing is cached.
	/// </summary>
	public string myName
	{
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(nameTerm);
        }
	}

    public string description
	{
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(descriptionTerm);
        }
	}

	public void GenLocalizeTerm()
    {
        // Keys follow the enum name. For example, KillBoss gives "MissionDesc/KillBoss" and
        // "MissionDesc/KillBossdesc", so renaming a member changes its keys.
        nameTerm = "MissionDesc/" + type.ToString();
        descriptionTerm = nameTerm + "desc";
    }
}
