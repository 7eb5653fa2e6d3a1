/*
 * One serializable row of SkillElementalAbuseInfo.levelInfo: its percent damage bonus.
 */
using System;

[Serializable]
public class SkillElementalAbuseValueLevelDetail
{
    public float percentDamageBonus;
}
