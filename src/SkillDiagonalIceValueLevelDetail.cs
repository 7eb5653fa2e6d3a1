/*
 * One serializable row of SkillDiagonalIceInfo.levelInfo: damage percent of host and attack speed.
 */
using System;

[Serializable]
public class SkillDiagonalIceValueLevelDetail
{
    public float percentDamageFromHost;
    public float atkSpeed;
}
