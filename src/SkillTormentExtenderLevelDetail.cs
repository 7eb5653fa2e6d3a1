/*
 * One level's duration bonus, reported by the skill as a percent.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillTormentExtenderLevelDetail
{
    public float percentTimeDurationBonus;
}
