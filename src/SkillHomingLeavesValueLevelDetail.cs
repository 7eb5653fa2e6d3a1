/*
 * One serializable row of SkillHomingLeavesInfo.levelInfo: damage percent of host and attack
 * speed.
 */
using System;

[Serializable]
public class SkillHomingLeavesValueLevelDetail
{
    public float percentDamageFromHost;
    public float atkSpeed;
}
