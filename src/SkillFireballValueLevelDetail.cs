/*
 * Per-level row of the fireball table: percent of host attack and attack speed.
 */
using System;

[Serializable]
public class SkillFireballValueLevelDetail
{
    public float percentDamageFromHost;
    public float atkSpeed;
}
