using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// EquipmentItemStatData keeps this id in a serializable field, and .NET and Unity serialization
/// store enums as numbers. Add new ids at the end, because reordering changes the stat of stored
/// items.
/// </summary>
public enum EquipmentItemStatId
{
	#region NEW
	Immune,//Gain immunity from all types of effects monsters emit( 5%/10%)
	IncreaseGold,//Get additional gold (5% 10%)
	IncreaseScore,//Get additional score (5% 10%)
	IncreaseMountAttack,//Increase mount's attack by 5% or 10%
	IncreaseMountCriticalRate,//Increase mount's critical rate by 5% or 10%
	IncreaseMountAttackSpeed,//Increase mount's attacking speed by 5% or 10%
	IncreaseMountCriticalRateVSBoss,//Increase mount's critical rate vs boss by 10% or 20%
	IncreaseMountDamageVSBoss,////Increase mount's damage vs boss by 20% or 30%
	IncreaseMountFlatAttack,//Increase mount's damage by +5 or 10
	IncreasePetExp,//Increase Pet's EXP gain by 5% or 10%
	IncreasePetAttack,//Increase pet's attacking damage by 5% or 10%
	IncreasePetCriticalRate,//Increase pet's shooting critical rate by 5% or 10%
	IncreasePetAttackSpeed,// Increase pet's attacking speed by 5% or 10% 
	ShootDancingSabre,//10% chance to shoot dancing sabre that fire 5 swords (5 or 10% damage each) 
	ShootMagicalBolts,//8% chance to shoot 5 magical bolts (5 or 10% damage each)
	ShootPiercingSword,//3% chance to shoot piercing sword that pierces all monsters in 1 line (50% or 100% damage)
	IncreaseDamageVsFireMonster,//Increase mount's damage vs Fire monsters by 5% or 10% 
	IncreaseDamageVsWaterMonster,//Increase mount's damage vs Water monsters by 5% or 10% 
	IncreaseDamageVsWoodMonster,//Increase mount's damage vs Wood monsters by 5% or 10% 
	IncreaseCriticalRateVsFireMonster,//Increase mount's critical rate vs Fire monsters by 5% or 10%
	IncreaseCriticalRateVsWaterMonster,//Increase mount's critical rate vs Water monsters by 5% or 10%
	IncreaseCriticalRateVsWoodMonster,//Increase mount's critical rate vs Wood monsters by 5% or 10%
	SlowEnemyWhenAttack,//5 or 10% chance to slow enemy's speed by 50% ( only works with Water mounts) 
	BurnEnemyWhenAttack,//5 or 10% chance to burn enemy, making it receives 20% more damage ( only works with Fire mounts) 
	PoisonEnemyWhenAttack,//5 or 10% chance to poison enemy, for 10s, deal 1% damage per sec (only works with Wood mounts)
	DropEggEarlier,//Increase the chance of the mount to drop egg in battle earlier ( 25% or 50% drop rate)
	DecreaseMagicalChestCountdown,// Decrease "drop treasure box" countdown by 5% or 10%
	MonsterNumberIncrease,
	IncreaseChangeToDropSpecialSkill, //(add 10 % - 20% chance to gain Special Skills)
	IncreasePercentTimeUseDoubleScore, // (Add 10 % - 15%  time to Giant score)
	IncreasePercentTimeUseDoubleGun,// (Add 10 % - 15%  Time to Double Gun)
	IncreasePercentDamageBonusWhenUseSpecialSkill, // (Add 10% - 20% Damage of Special Skill)
	IncreaseMiningPowerOnEveryLand,
	IncreaseMiningPowerOnFireLand,
	IncreaseMiningPowerOnWaterLand,
	IncreaseMiningPowerOnWoodLand,
	DecreaseMiningTimeByMinune,
	DecreaseMiningTimeByPercent,
	#endregion

}


//Define information of mount gears ( just imagine it is Jewelry, Clothes or Weapons, etc. )
[System.Serializable]
public class EquipmentItemData : ItemData
{
	public bool isNew;//is it a new item send to player via treasure box?,shop?,etc.?
	public string	id; //game id of item, it should have like Guid.NewGuid().ToString();
	public Rarity	rarity;
	public EquipmentItemStatData primaryStat; //Lv1, has icon, is not removable
	public List<EquipmentItemStatData> substats; //Can get additional EquipmentItemStatData from Treasure Box. Which they can remove

	/// <summary>
	/// A new item starts flagged as new, with a non-null primary stat and an empty substat list.
	/// </summary>
	public EquipmentItemData()
	{
		isNew = true;
		primaryStat = new EquipmentItemStatData();
		substats = new List<EquipmentItemStatData>();
	}

	/// <summary>
	/// This applies the primary stat and every substat to the host. It runs only in the GamePlay or
	/// GamePlay_Tutorial scene with a live GamePlayManager, and does nothing elsewhere. Most stats
	/// add onto the bonus, so installing the same item twice on one bonus object counts it twice.
	/// </summary>
	public void InstallToHost(CharactorParameterBonus _parameterBonus, IMountController _host)
	{
		// Scene names are compared exactly, so renaming a battle scene turns off every equipment
		// stat.
		if (!SceneManager.GetActiveScene().name.Equals("GamePlay") 
			&& !SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial"))
		{
			return;
		}
		// Stats such as DropEggEarlier read GamePlayManager.instance, so nothing is installed
		// without it.
		if (GamePlayManager.instance == null)
		{
			return;
		}

		if (primaryStat != null)
		{
			primaryStat.InstallToHost(_parameterBonus, _host);
		}
		
		if (substats != null)
		{
			for (int i = 0; i < substats.Count; i++)
			{
				// Null substat entries are skipped.
				if (substats[i] != null)
				{
					substats[i].InstallToHost(_parameterBonus, _host);
				}
			}
		}
	}

    private int salePriceDefault = 100;
    /// <summary>
    /// The price table is indexed by the numeric rarity, so its order must follow the Rarity enum.
    /// If the table is missing or too short, the price is 100; for example, a 3-entry table prices
    /// rarity value 3 at 100.
    /// </summary>
    public int GetSalePrice()
    {
        if (GameInformation.instance.salePriceInfo == null || GameInformation.instance.salePriceInfo.equipments == null ||
            GameInformation.instance.salePriceInfo.equipments.Count <= (int)rarity)
        {
            return salePriceDefault;
        }
        int salePrice = GameInformation.instance.salePriceInfo.equipments[(int)rarity];
        return salePrice;
    }
	
}

[System.Serializable]
public class EquipmentItemStatData
{
	public	EquipmentItemStatId	id;
	public float value;

	/// <summary>
	/// value is added unchanged into the matching bonus field, so its unit is whatever that field
	/// expects. Immune ignores value. This method does not check GamePlayManager.instance itself.
	/// </summary>
	public void InstallToHost(CharactorParameterBonus _parameterBonus, IMountController _host)
	{
		switch (id)
		{
			case EquipmentItemStatId.Immune:
				_host.SetImmune(true);
				break;
			case EquipmentItemStatId.IncreaseGold:
				_parameterBonus.percentGoldCollectedBonus += value;
				break;
			case EquipmentItemStatId.IncreaseMountAttack:
				_parameterBonus.percentDamageBonus += value;
				break;
			case EquipmentItemStatId.IncreaseMountAttackSpeed:
				_parameterBonus.percentAtkSpeedBonus += value;
				break;
			case EquipmentItemStatId.IncreaseMountCriticalRate:
				_parameterBonus.criticalChanceBonus += value;
				break;
			case EquipmentItemStatId.IncreaseMountCriticalRateVSBoss:
				_parameterBonus.criticalChanceBonusWhenFightBoss += value;
				break;
			case EquipmentItemStatId.IncreaseMountDamageVSBoss:
				_parameterBonus.percentDamageBonusWhenFightBoss += value;
				break;
			case EquipmentItemStatId.IncreaseMountFlatAttack:
				_parameterBonus.damageBonus += value;
				break;
			case EquipmentItemStatId.IncreasePetAttack:
				_parameterBonus.percentDamageBonusBuffToPet += value;
				break;
			case EquipmentItemStatId.IncreasePetAttackSpeed:
				_parameterBonus.percentAtkSpeedBonusBuffToPet += value;
				break;
			case EquipmentItemStatId.IncreasePetCriticalRate:
				_parameterBonus.criticalChanceBonusBuffToPet += value;
				break;
			case EquipmentItemStatId.IncreasePetExp:
				_parameterBonus.percentExpBonusToPet += value;
				break;
			case EquipmentItemStatId.IncreaseScore:
				_parameterBonus.percentScoreCollectedBonus += value;
				break;
			case EquipmentItemStatId.ShootDancingSabre:
				// This creates the extra weapon under the host's transform, then passes value to
				// its controller. The controller must be the matching WeaponX type, otherwise the
				// cast yields null.
				_host.additionalGunLauncher.weaponX00.Create(_host.transform);
				(_host.additionalGunLauncher.weaponX00.controller as WeaponX00Controller).InitFirst(_host, value);
				break;
			case EquipmentItemStatId.ShootMagicalBolts:
				_host.additionalGunLauncher.weaponX01.Create(_host.transform);
				(_host.additionalGunLauncher.weaponX01.controller as WeaponX01Controller).InitFirst(_host, value);
				break;
			case EquipmentItemStatId.ShootPiercingSword:
				_host.additionalGunLauncher.weaponX02.Create(_host.transform);
				(_host.additionalGunLauncher.weaponX02.controller as WeaponX02Controller).InitFirst(_host, value);
				break;
			case EquipmentItemStatId.IncreaseDamageVsFireMonster:
				_parameterBonus.percentDamageBonusVsFireMonster += value;
				break;
			case EquipmentItemStatId.IncreaseDamageVsWaterMonster:
				_parameterBonus.percentDamageBonusVsWaterMonster += value;
				break;
			case EquipmentItemStatId.IncreaseDamageVsWoodMonster:
				_parameterBonus.percentDamageBonusVsWoodMonster += value;
				break;
			case EquipmentItemStatId.IncreaseCriticalRateVsFireMonster:
				_parameterBonus.criticalChanceBonusVsFireMonster += value;
				break;
			case EquipmentItemStatId.IncreaseCriticalRateVsWaterMonster:
				_parameterBonus.criticalChanceBonusVsWaterMonster += value;
				break;
			case EquipmentItemStatId.IncreaseCriticalRateVsWoodMonster:
				_parameterBonus.criticalChanceBonusVsWoodMonster += value;
				break;
			case EquipmentItemStatId.SlowEnemyWhenAttack:
				// The element-bound effects replace the whole status info instead of adding to it,
				// so a later stat of the same kind overrides an earlier one. Hosts of other
				// elements get nothing.
				if (_host.element == ICharacterController.Element.water)
				{
					_parameterBonus.freezeStatusEffectBonus = new FreezeStatusEffectInfo(); 
  					_parameterBonus.freezeStatusEffectBonus.basicSlowChance = value;
					_parameterBonus.freezeStatusEffectBonus.basicPercentSpeedSlow = 40f;
					_parameterBonus.freezeStatusEffectBonus.basicTimeSlow = 1f;
				}
				break;
			case EquipmentItemStatId.BurnEnemyWhenAttack:
				if (_host.element == ICharacterController.Element.fire)
				{
					_parameterBonus.burnStatusEffectBonus = new BurnStatusEffectInfo();
					_parameterBonus.burnStatusEffectBonus.basicBurnChance = value;
					_parameterBonus.burnStatusEffectBonus.basicPercentDamageBonusWhenBurn = 20f;
					_parameterBonus.burnStatusEffectBonus.basicTimeBurn = 1f;
				}
				break;
			case EquipmentItemStatId.PoisonEnemyWhenAttack:
				if (_host.element == ICharacterController.Element.wood)
				{
					_parameterBonus.poisonStatusEffectBonus = new PoisonStatusEffectInfo();
					_parameterBonus.poisonStatusEffectBonus.typeDamaged = PoisonStatusEffectInfo.TypeDamaged.constantDamage;
					_parameterBonus.poisonStatusEffectBonus.basicPoisonChance = value;
					_parameterBonus.poisonStatusEffectBonus.basicTimePoison = 10f;//sec
					// Only the mount level varies here. Level 1 gives 999999 / 999 = 1001, and
					// each extra level adds 99 / 999, about 0.099.
					_parameterBonus.poisonStatusEffectBonus.basicDamagePoison = (999999f + 999999f*(99f*(_host.currentLvOfMount -1)/999999f))/999f;
				}
				break;
			case EquipmentItemStatId.DropEggEarlier:
				// return leaves the whole method, which acts like break because the switch is the
				// last statement. Stages that cannot drop eggs ignore this stat.
				if (GamePlayManager.instance.currentGamePlayInfo.canDropEgg == false)
				{
					return;
				}
				_parameterBonus.percentValueDropEggEarly += value;
				break;
			case EquipmentItemStatId.DecreaseMagicalChestCountdown:
				_parameterBonus.percentDecreaseMagicalChestCountdown += value;
				break;
			case EquipmentItemStatId.MonsterNumberIncrease:
				break;
			case EquipmentItemStatId.IncreaseChangeToDropSpecialSkill:
				_parameterBonus.percentIncreaseChangeToDropSpecialSkillPowerUp += value;
				break;
			case EquipmentItemStatId.IncreasePercentTimeUseDoubleScore:
				_parameterBonus.percentTimeUseDoubleScoreBonus += value;
				break;
			case EquipmentItemStatId.IncreasePercentTimeUseDoubleGun:
				_parameterBonus.percentTimeUseSuperGunBonus += value;
				break;
			case EquipmentItemStatId.IncreasePercentDamageBonusWhenUseSpecialSkill:
				_parameterBonus.percentDamageSpecialSkillBonus += value;
				break;
			// Ids with no case above, and MonsterNumberIncrease, change nothing here.
			default:
				break;
		}
	}
}
