/// <summary>
/// Bundle of gun bonuses: flat and percent damage, attack speed, critical chance, status-effect
/// chance and time, bonuses named for battle conditions and enemy elements, combo and berserk
/// details, and three status-effect bonus objects. Serialized fields hold configured values, and
/// the _tmp fields are runtime totals that Unity does not save. Copy mirrors another instance.
/// ResetData returns everything to zero or to fresh defaults and recreates any missing detail
/// object.
/// </summary>
[System.Serializable]
public class GunParameterBonus
{
    /// <summary>
    /// Every float here is copied by Copy and zeroed by ResetData. A float added to this class must
    /// be added to both, or a reset will keep it and a copy will drop it.
    /// </summary>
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

    /// <summary>
    /// Damage and critical chance bonuses for each of fire, water and wood monsters.
    /// </summary>
    public float percentDamageBonusVsFireMonster;
    public float percentDamageBonusVsWaterMonster;
    public float percentDamageBonusVsWoodMonster;
    public float criticalChanceBonusVsFireMonster;
    public float criticalChanceBonusVsWaterMonster;
    public float criticalChanceBonusVsWoodMonster;

    /// <summary>
    /// Created here so that a fresh instance already has both details; Copy writes into them and
    /// fails if either is null.
    /// </summary>
    public ComboStrikeValueDetail comboStrikeValueDetail = new ComboStrikeValueDetail();
    public BerserkValueDetail berserkValueDetail = new BerserkValueDetail();

    /// <summary>
    /// ResetData replaces these with new default instances instead of clearing them in place.
    /// </summary>
    public FreezeStatusEffectInfo freezeStatusEffectBonus = new FreezeStatusEffectInfo();
    public PoisonStatusEffectInfo poisonStatusEffectBonus = new PoisonStatusEffectInfo();
    public BurnStatusEffectInfo burnStatusEffectBonus = new BurnStatusEffectInfo();

    /// <summary>
    /// NonSerialized, so they start at zero after load and are never saved. Copy still carries them
    /// over, so a copy continues from the source's current totals.
    /// </summary>
    [System.NonSerialized] public float _tmpTotalCriticalChanceBonusWhenShootMiss;
    [System.NonSerialized] public float _tmpTotalCriticalChanceBonusWhenFightBoss;
    [System.NonSerialized] public float _tmpTotalDamageBonusWhenFightBoss;
    [System.NonSerialized] public float _tmpTotalCriticalBonusWhenMountStandStill;
    [System.NonSerialized] public float _tmpTotalPercentStatusEffectAppearBonusWhenMissBefore;
    [System.NonSerialized] public float _tmpTotalAtkSpeedBonusWhenHpMountIsOne;

    public void Copy(GunParameterBonus _other)
    {
        // A null source leaves this instance unchanged.
        if (_other == null)
        {
            return;
        }

        damageBonus = _other.damageBonus;
        percentDamageBonus = _other.percentDamageBonus;
        percentDamageBonusFromPowerUp = _other.percentDamageBonusFromPowerUp;
        atkSpeedBonus = _other.atkSpeedBonus;
        percentAtkSpeedBonus = _other.percentAtkSpeedBonus;
        criticalChanceBonus = _other.criticalChanceBonus;

        percentStatusEffectAppearBonus = _other.percentStatusEffectAppearBonus;
        percentStatusEffectTimeBonus = _other.percentStatusEffectTimeBonus;
        percentStatusEffectAppearBonusWhenMissBefore = _other.percentStatusEffectAppearBonusWhenMissBefore;

        criticalChanceBonusWhenShootMiss = _other.criticalChanceBonusWhenShootMiss;
        criticalChanceBonusWhenFightBoss = _other.criticalChanceBonusWhenFightBoss;
        percentDamageBonusWhenFightBoss = _other.percentDamageBonusWhenFightBoss;
        criticalBonusWhenMountStandStill = _other.criticalBonusWhenMountStandStill;

        percentDamageBonusWhenEnemyHasElementalAbuse = _other.percentDamageBonusWhenEnemyHasElementalAbuse;
        percentDamageBonusWhenEnemyIsUnbenefitcal = _other.percentDamageBonusWhenEnemyIsUnbenefitcal;
        percentDamageBonusWhenEnemyIsWeak = _other.percentDamageBonusWhenEnemyIsWeak;
        percentDamageBonusWhenEnemyClose = _other.percentDamageBonusWhenEnemyClose;

        percentDamageBonusVsFireMonster = _other.percentDamageBonusVsFireMonster;
        percentDamageBonusVsWaterMonster = _other.percentDamageBonusVsWaterMonster;
        percentDamageBonusVsWoodMonster = _other.percentDamageBonusVsWoodMonster;
        criticalChanceBonusVsFireMonster = _other.criticalChanceBonusVsFireMonster;
        criticalChanceBonusVsWaterMonster = _other.criticalChanceBonusVsWaterMonster;
        criticalChanceBonusVsWoodMonster = _other.criticalChanceBonusVsWoodMonster;

        // Copied through each object's own Copy into the instances already held here. The source's
        // combo detail must also be non-null, because its Copy reads the source's fields directly.
        comboStrikeValueDetail.Copy(_other.comboStrikeValueDetail);
        berserkValueDetail.Copy(_other.berserkValueDetail);

        // Unlike the two details above, these are assigned directly instead of being copied field
        // by field.
        freezeStatusEffectBonus = _other.freezeStatusEffectBonus;
        poisonStatusEffectBonus = _other.poisonStatusEffectBonus;
        burnStatusEffectBonus = _other.burnStatusEffectBonus;

        _tmpTotalCriticalChanceBonusWhenShootMiss = _other._tmpTotalCriticalChanceBonusWhenShootMiss;
        _tmpTotalCriticalChanceBonusWhenFightBoss = _other._tmpTotalCriticalChanceBonusWhenFightBoss;
        _tmpTotalDamageBonusWhenFightBoss = _other._tmpTotalDamageBonusWhenFightBoss;
        _tmpTotalCriticalBonusWhenMountStandStill = _other._tmpTotalCriticalBonusWhenMountStandStill;
        _tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = _other._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore;
        _tmpTotalAtkSpeedBonusWhenHpMountIsOne = _other._tmpTotalAtkSpeedBonusWhenHpMountIsOne;
    }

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

        // Recreates a detail that was set to null, so that a later Copy finds it present.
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

        // Fresh instances reset each status-effect bonus to its constructor defaults.
        freezeStatusEffectBonus = new FreezeStatusEffectInfo();
        poisonStatusEffectBonus = new PoisonStatusEffectInfo();
        burnStatusEffectBonus = new BurnStatusEffectInfo();

        _tmpTotalCriticalChanceBonusWhenShootMiss = 0;
        _tmpTotalCriticalChanceBonusWhenFightBoss = 0;
        _tmpTotalDamageBonusWhenFightBoss = 0;
        _tmpTotalCriticalBonusWhenMountStandStill = 0;
        _tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
        _tmpTotalAtkSpeedBonusWhenHpMountIsOne = 0;
    }
}
