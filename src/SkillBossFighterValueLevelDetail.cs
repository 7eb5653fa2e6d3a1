/*
 * Per-level row of the boss fighter table: percent damage bonus.
 */
using System;

[Serializable]
public class SkillBossFighterValueLevelDetail
{
    public float percentDamageBonus;
}
