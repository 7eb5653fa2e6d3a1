/*
 * One serializable row of SkillGreatAmmunitionInfo.levelInfo: its percent damage bonus.
 */
using System;

[Serializable]
public class SkillGreatAmmunitionValueLevelDetail
{
    public float percentDamageBonus;
}
