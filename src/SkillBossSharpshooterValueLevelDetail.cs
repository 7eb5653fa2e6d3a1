/*
 * One serializable row of SkillBossSharpshooterInfo.levelInfo: the critical bonus at that level.
 */
using System;

[Serializable]
public class SkillBossSharpshooterValueLevelDetail
{
    public float criticalBonus;
}
