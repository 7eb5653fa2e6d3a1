/*
 * One level's appearance bonus after an earlier miss, reported as a percent.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillTormentReimburserLevelDetail
{
    public float percentStatusEffectAppearBonusWhenMissBefore;
}
