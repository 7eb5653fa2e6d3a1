/*
 * One level's critical bonus, read as a percent by the skill.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillSharpshooterValueLevelDetail
{
    public float criticalBonus;
}
