using UnityEngine;

[System.Serializable]
public class PoisonStatusEffectInfo : IStatusEffectInfo
{
    // ki?u d?c d?a vo tr??ng (dmg c? d?nh or dmg ph?n tr?m current health c?a tr??ng)
    public enum TypeDamaged { constantDamage, percentDamageOfHost }

    [Header("Basic Detail")]
    //type damaged
    public TypeDamaged typeDamaged;

    // chance spear will be poison when it has been shot
    public float basicPoisonChance;

    // time spear will be poison
    public float basicTimePoison;

    // damage spear will be make per time
    public float basicDamagePoison;



    [Header("Value Level Detail")]
    // additional chance spear will be poison when level up
    public float additionalPoisonChance;

    // additional time spear will be poison when level up
    public float additionalTimePoison;

    // additional damage when level up
    public float additionalDamagePoison;



    /// <summary>
    /// Same scaling as the other effects. For example, basic 10, additional 5 and level 4 give 10 +
    /// 3 * 5 = 25.
    /// </summary>
    public float currentPoisonChance
    {
        get { return basicPoisonChance + (level - 1) * additionalPoisonChance; }
    }

    public float currentTimePoison
    {
        get { return basicTimePoison + (level - 1) * additionalTimePoison; }
    }

    /// <summary>
    /// No code here reads typeDamaged, so this value means the same for both damage types as far as
    /// this class goes.
    /// </summary>
    public float currentDamagePoison
    {
        get { return basicDamagePoison + (level - 1) * additionalDamagePoison; }
    }
    /// <summary>
    /// This is fixed to poison.
    /// </summary>
    public override TypeStatusEffect type { get { return TypeStatusEffect.poison; } }

    public override string ShowValueDetail(int _level)
    {
        return base.ShowValueDetail(_level);
    }

}
