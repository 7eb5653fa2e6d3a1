/*
 * One serializable row of SkillEagleEyesInfo.levelInfo: the critical bonus at that level.
 */
using System;

[Serializable]
public class SkillEagleEyesValueLevelDetail
{
    public float criticalBonus;
}
