/*
 * Merges the in-game events that are currently running into one flat set of bonus values. The
 * constructor walks a list of IEventData and keeps only events that have started and not yet
 * expired. It copies each one's parsed fields into the member matching its type.
 * haveEventCollectWord and haveEventSummonSpecialMonster then read those members, and InitForTest
 * fills them with fixed sample values instead.
 */
using System.Collections.Generic;
using MonsterTrainer;

[System.Serializable]
public class EventInGameData
{
	public List<TypeSpecialEnemyAppearDetail>		listTypeSpecialEnemyAppear;
	public List<IEnemyController.TypeEnemy> 		listTypeEnemyCheckToAddEventCurrency;
	public float 									percentTimePartnerActiveBonus;
	public float 									percentPetExpBonus;
	public string 									wordEvent;
	public float 									percentDropRateWordEventFromMagicChest;
	public float 									percentDropRateWordEventFromBoss;
	public WeightDropPowerUpData 					weightDropPowerUpInfoOfMagicChest;
	public float 									percentNumGoldItemDropBonusFromBoss;

	public EventInGameData()
	{
	}
	/// <summary>
	/// Every entry whose myType is one of the handled EventInGame types must be an instance of the
	/// matching EventInGame_NN_Data class; otherwise the as cast yields null and reading its field
	/// throws. When two running events share a type, the later one in the list wins, and members
	/// with no running event keep null or 0.
	/// </summary>
	public EventInGameData(List<IEventData> _listEventInGame)
	{
		for (int i = 0; i < _listEventInGame.Count; i++)
		{
			if (_listEventInGame [i].isStillActive && _listEventInGame [i].hasStarted)
			{
				switch (_listEventInGame [i].myType)
				{
				case IEventData.Type.EventInGame_00:
					listTypeSpecialEnemyAppear = (_listEventInGame [i] as EventInGame_00_Data).listTypeSpecialEnemyAppear;
					break;
				case IEventData.Type.EventInGame_01:
					listTypeEnemyCheckToAddEventCurrency = (_listEventInGame [i] as EventInGame_01_Data).listTypeEnemyCheckToAddEventCurrency;
					break;
				case IEventData.Type.EventInGame_02:
					percentTimePartnerActiveBonus = (_listEventInGame [i] as EventInGame_02_Data).percentTimePartnerActiveBonus;
					break;
				case IEventData.Type.EventInGame_03:
					percentPetExpBonus = (_listEventInGame [i] as EventInGame_03_Data).percentPetExpBonus;
					break;
				case IEventData.Type.EventInGame_04:
					wordEvent = (_listEventInGame [i] as EventInGame_04_Data).wordEvent;
					percentDropRateWordEventFromMagicChest = (_listEventInGame [i] as EventInGame_04_Data).percentDropRateFromMagicChest;
					percentDropRateWordEventFromBoss = (_listEventInGame [i] as EventInGame_04_Data).percentDropRateFromBoss;
					break;
				// EventInGame_05 carries no values, so a running event of that type changes
				// nothing; types from EventInGame_08 up, meta events and dungeon events match no
				// case and are ignored too.
				case IEventData.Type.EventInGame_05:
					break;
				case IEventData.Type.EventInGame_06:
					percentNumGoldItemDropBonusFromBoss = (_listEventInGame [i] as EventInGame_06_Data).percentNumGoldItemDropBonusFromBoss;
					break;
				case IEventData.Type.EventInGame_07:
					weightDropPowerUpInfoOfMagicChest = (_listEventInGame [i] as EventInGame_07_Data).weightDropPowerUpInfoOfMagicChest;
					break;
				}
			}
		}
	}

	public bool haveEventCollectWord
	{
		get
		{
			if (string.IsNullOrEmpty (wordEvent))
				return false;
			return true;
		}
	}
	public bool haveEventSummonSpecialMonster
	{
		get
		{
			if (listTypeSpecialEnemyAppear == null || listTypeSpecialEnemyAppear.Count == 0)
				return false;
			return true;
		}
	}

	/// <summary>
	/// Leaves percentPetExpBonus and percentNumGoldItemDropBonusFromBoss untouched, and gives
	/// DoubleGun all of the power-up weight.
	/// </summary>
	public void InitForTest()
	{
		listTypeSpecialEnemyAppear = new List<TypeSpecialEnemyAppearDetail> ();
		TypeSpecialEnemyAppearDetail newTypeSpecialEnemyAppearDetail = new TypeSpecialEnemyAppearDetail ();
		newTypeSpecialEnemyAppearDetail.typeEnemy = IEnemyController.TypeEnemy.EventMonster_01;
		newTypeSpecialEnemyAppearDetail.summonRate = 100;
		listTypeSpecialEnemyAppear.Add (newTypeSpecialEnemyAppearDetail);

		listTypeEnemyCheckToAddEventCurrency = new List<IEnemyController.TypeEnemy> ();
		listTypeEnemyCheckToAddEventCurrency.Add (IEnemyController.TypeEnemy.Monster_01);

		percentTimePartnerActiveBonus = 50f;

		wordEvent = "Thomas";
		percentDropRateWordEventFromMagicChest = 10f;
		percentDropRateWordEventFromBoss = 10f;

		weightDropPowerUpInfoOfMagicChest = new WeightDropPowerUpData ();
		weightDropPowerUpInfoOfMagicChest.weightDropPowerUp_DoubleGun = 100f;
		weightDropPowerUpInfoOfMagicChest.weightDropPowerUp_DoubleScore = 0f;
		weightDropPowerUpInfoOfMagicChest.weightDropPowerUp_LevelUp = 0f;
		weightDropPowerUpInfoOfMagicChest.weightDropPowerUp_SpecialSkill = 0f;
	}
}
