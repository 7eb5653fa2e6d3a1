using UnityEngine;

[System.Serializable]
public class FreezeStatusEffectInfo : IStatusEffectInfo
{
    [Header("Basic Detail")]
    // chance spear will be freezing when it has been shot
    public float basicFreezingChance;

    // time spear will be freezing
    public float basicTimeFreezing;

    // chance spear will be slow when it has been shot
    public float basicSlowChance;

    // time spear will be slow
    public float basicTimeSlow;

    // speed will be slow change
    public float basicPercentSpeedSlow;



    [Header("Value Level Detail")]
    // additional chance spear will be freezing when level up
    public float additionalFreezingChance;

    // additional time spear will be freezing when level up
    public float additionalTimeFreezing;

    // additional chance spear will be slow when level up
    public float additionalSlowChance;

    // additional time spear will be slow when level up
    public float additionalTimeSlow;

    // additional speed when level up
    public float additionalPercentSpeedSlow;

    /// <summary>
    /// Every current value grows linearly from its basic value by one additional step per level
    /// above 1. For example, basic 1.5 s, additional 0.5 s and level 4 give 1.5 + 3 * 0.5 = 3.
    /// </summary>
    public float currentFreezingChance
    {
        get { return basicFreezingChance + (level - 1) * additionalFreezingChance; }
    }

    public float currentTimeFreezing
    {
        get { return basicTimeFreezing + (level - 1) * additionalTimeFreezing; }
    }

    public float currentSlowChance
    {
        get { return basicSlowChance + (level - 1) * additionalSlowChance; }
    }

    public float currentTimeSlow
    {
        get { return basicTimeSlow + (level - 1) * additionalTimeSlow; }
    }

    /// <summary>
    /// Nothing clamps this, so large levels or additional values can push the slow percent past any
    /// intended limit.
    /// </summary>
    public float currentPercentSpeedSlow
    {
        get { return basicPercentSpeedSlow + (level - 1) * additionalPercentSpeedSlow; }
    }



    /// <summary>
    /// This is fixed to freeze whatever was set through the base setter.
    /// </summary>
    public override IStatusEffectInfo.TypeStatusEffect type { get { return IStatusEffectInfo.TypeStatusEffect.freeze; } }

    public override string ShowValueDetail(int _level)
    {
        return base.ShowValueDetail(_level);
    }
}
