/*
 * One serializable row of SkillComboStrikeInfo.levelInfo, holding two percent damage floats.
 */
using System;

[Serializable]
public class SkillComboStrikeValueLevelDetail
{
    public float percentDamageBonus;
    public float limitPercentDamageBonus;
}
