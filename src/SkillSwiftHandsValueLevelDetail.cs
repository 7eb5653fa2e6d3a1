/*
 * One level's attack speed bonus, read as a percent by the skill.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillSwiftHandsValueLevelDetail
{
    public float percentAtkSpeedBonus;
}
