/*
 * One level's critical bonus, read as a percent by the skill.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillSteadyAimValueLevelDetail
{
    public float criticalBonus;
}
