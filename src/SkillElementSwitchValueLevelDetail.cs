/*
 * One serializable row of SkillElementSwitchInfo.levelInfo: damage percent taken from host.
 */
using System;

[Serializable]
public class SkillElementSwitchValueLevelDetail
{
    public float percentDamageFromHost;
}
