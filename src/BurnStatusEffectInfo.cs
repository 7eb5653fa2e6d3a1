using UnityEngine;

[System.Serializable]
public class BurnStatusEffectInfo : IStatusEffectInfo
{
    [Header("Basic Detail")]
    // chance spear will be burning when it has been shot
    public float basicBurnChance;

    // time spear will be burning
    public float basicTimeBurn;

    public float basicPercentDamageBonusWhenBurn;



    [Header("Value Level Detail")]
    // additional chance spear will be burning when level up
    public float additionalBurnChance;

    // additional time spear will be burning when level up
    public float additionalTimeBurn;

    public float additionalPercentDamageBonusWhenBurn;

    /// <summary>
    /// Level 1 gives the basic value. For example, basic 0.2, additional 0.05 and level 3 give 0.2
    /// + 2 * 0.05 = 0.3. Nothing caps the result.
    /// </summary>
    public float currentBurnChance
    {
        get { return basicBurnChance + (level - 1) * additionalBurnChance; }
    }

    public float currentTimeBurn
    {
        get { return basicTimeBurn + (level - 1) * additionalTimeBurn; }
    }

    public float currentPercentDamageBonusWhenBurn
    {
        get { return basicPercentDamageBonusWhenBurn + (level - 1) * additionalPercentDamageBonusWhenBurn; }
    }

    public override IStatusEffectInfo.TypeStatusEffect type { get { return IStatusEffectInfo.TypeStatusEffect.burn; } }

    /// <summary>
    /// This adds nothing, so the detail text is the base's empty string.
    /// </summary>
    public override string ShowValueDetail(int _level)
    {
        return base.ShowValueDetail(_level);
    }
}
