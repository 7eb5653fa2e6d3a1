/*
 * One serializable level entry: a float percent damage bonus for pets.
 */
using System;

[Serializable]
public class SkillLeadershipValueLevelDetail
{
    public float percentDamageBonusToPet;
}
