/*
 * One serializable level entry: a float percent exp bonus for pets.
 */
using System;

[Serializable]
public class SkillInspiringCompanionValueLevelDetail
{
    public float percentExpBonusToPet;
}
