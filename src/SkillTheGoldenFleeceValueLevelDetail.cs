/*
 * One level's whole-number cooldown, reported by the skill as a unit value.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillTheGoldenFleeceValueLevelDetail
{
    public int cooldown;
}
