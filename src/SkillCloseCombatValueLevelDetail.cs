/*
 * One serializable row of SkillCloseCombatInfo.levelInfo: its percent damage bonus.
 */
using System;

[Serializable]
public class SkillCloseCombatValueLevelDetail
{
    public float percentDamageBonus;
}
