/*
 * One serializable row of SkillHastenerInfo.levelInfo: its percent cooldown value.
 */
using System;

[Serializable]
public class SkillHastenerValueLevelDetail
{
    public float percentCooldownDescrease;
}
