/*
 * One level's status-effect appearance bonus, reported by the skill as a percent.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillTormentBoostValueLevelDetail
{
    public float percentStatusEffectAppearBonus;
}
