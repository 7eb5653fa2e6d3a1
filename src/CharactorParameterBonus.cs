/// <summary>
/// Collects the bonuses a character carries: flat values, percentages, and nested combo strike,
/// berserk and status effect settings. ActiveSkillDetail.InstallToHost reads
/// percentDamageSpecialSkillBonus and percentCooldownDescrease as percentages. ResetData returns
/// every value to zero or to a new default object.
/// </summary>
[System.Serializable]
public class CharactorParameterBonus
{
    public float damageBonus;
    public float percentDamageBonus;
    public float percentDamageBonusFromPowerUp;
    public float atkSpeedBonus;
    public float percentAtkSpeedBonus;
    public float criticalChanceBonus;

    public float percentStatusEffectAppearBonus;
    public float percentStatusEffectTimeBonus;
    public float percentStatusEffectAppearBonusWhenMissBefore;

    public float criticalChanceBonusWhenShootMiss;
    public float criticalChanceBonusWhenFightBoss;
    public float percentDamageBonusWhenFightBoss;
    public float criticalBonusWhenMountStandStill;

    public float percentDamageBonusWhenEnemyHasElementalAbuse;
    public float percentDamageBonusWhenEnemyIsUnbenefitcal;
    public float percentDamageBonusWhenEnemyIsWeak;
    public float percentDamageBonusWhenEnemyClose;

    public float percentDamageBonusVsFireMonster;
    public float percentDamageBonusVsWaterMonster;
    public float percentDamageBonusVsWoodMonster;
    public float criticalChanceBonusVsFireMonster;
    public float criticalChanceBonusVsWaterMonster;
    public float criticalChanceBonusVsWoodMonster;

    /// <summary>
    /// Created with the instance, so they are not null on a new object. ResetData recreates them
    /// only when null and then resets them in place.
    /// </summary>
    public ComboStrikeValueDetail comboStrikeValueDetail = new ComboStrikeValueDetail();
    public BerserkValueDetail berserkValueDetail = new BerserkValueDetail();

    /// <summary>
    /// ResetData replaces these three with new objects instead of resetting them, so a reference to
    /// an earlier object is not changed by it.
    /// </summary>
    public FreezeStatusEffectInfo freezeStatusEffectBonus = new FreezeStatusEffectInfo();
    public PoisonStatusEffectInfo poisonStatusEffectBonus = new PoisonStatusEffectInfo();
    public BurnStatusEffectInfo burnStatusEffectBonus = new BurnStatusEffectInfo();

    // Buff to the pets of the team
    public float percentDamageBonusBuffToPet;
    public float percentAtkSpeedBonusBuffToPet;
    public float criticalChanceBonusBuffToPet;
    public float percentExpBonusToPet;

    // Skills and power ups
    public float percentCooldownDescrease;
    /// <summary>
    /// Read by InstallToHost, where a value of 20 raises an active skill's damage per hit from 100
    /// to 120.
    /// </summary>
    public float percentDamageSpecialSkillBonus;
    public float percentIncreaseChangeToDropSpecialSkillPowerUp;
    public float percentTimeUseSuperGunBonus;
    public float percentTimeUseDoubleScoreBonus;

    // Collecting
    public float percentGoldCollectedBonus;
    public float percentScoreCollectedBonus;
    public float percentDecreaseMagicalChestCountdown;
    public float percentValueDropEggEarly;

    public void ResetData()
    {
        damageBonus = 0;
        percentDamageBonus = 0;
        percentDamageBonusFromPowerUp = 0;
        atkSpeedBonus = 0;
        percentAtkSpeedBonus = 0;
        criticalChanceBonus = 0;

        percentStatusEffectAppearBonus = 0;
        percentStatusEffectTimeBonus = 0;
        percentStatusEffectAppearBonusWhenMissBefore = 0;

        criticalChanceBonusWhenShootMiss = 0;
        criticalChanceBonusWhenFightBoss = 0;
        percentDamageBonusWhenFightBoss = 0;
        criticalBonusWhenMountStandStill = 0;

        percentDamageBonusWhenEnemyHasElementalAbuse = 0;
        percentDamageBonusWhenEnemyIsUnbenefitcal = 0;
        percentDamageBonusWhenEnemyIsWeak = 0;
        percentDamageBonusWhenEnemyClose = 0;

        percentDamageBonusVsFireMonster = 0;
        percentDamageBonusVsWaterMonster = 0;
        percentDamageBonusVsWoodMonster = 0;
        criticalChanceBonusVsFireMonster = 0;
        criticalChanceBonusVsWaterMonster = 0;
        criticalChanceBonusVsWoodMonster = 0;

        // Guards against a null detail so that its ResetData call cannot fail.
        if (comboStrikeValueDetail == null)
        {
            comboStrikeValueDetail = new ComboStrikeValueDetail();
        }
        comboStrikeValueDetail.ResetData();

        if (berserkValueDetail == null)
        {
            berserkValueDetail = new BerserkValueDetail();
        }
        berserkValueDetail.ResetData();

        freezeStatusEffectBonus = new FreezeStatusEffectInfo();
        poisonStatusEffectBonus = new PoisonStatusEffectInfo();
        burnStatusEffectBonus = new BurnStatusEffectInfo();

        percentDamageBonusBuffToPet = 0;
        percentAtkSpeedBonusBuffToPet = 0;
        criticalChanceBonusBuffToPet = 0;
        percentExpBonusToPet = 0;

        percentCooldownDescrease = 0;
        percentDamageSpecialSkillBonus = 0;
        percentIncreaseChangeToDropSpecialSkillPowerUp = 0;
        percentTimeUseSuperGunBonus = 0;
        percentTimeUseDoubleScoreBonus = 0;

        percentGoldCollectedBonus = 0;
        percentScoreCollectedBonus = 0;
        percentDecreaseMagicalChestCountdown = 0;
        percentValueDropEggEarly = 0;
    }
}
