/*
 * One serializable level entry: a float percent power-up damage bonus.
 */
using System;

[Serializable]
public class SkillQuickLearnerValueLevelDetail
{
    public float percentDamageFromPowerUpBonus;
}
