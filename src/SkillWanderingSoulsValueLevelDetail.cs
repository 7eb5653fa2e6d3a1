/*
 * One level's damage as a percentage of the host's attack power.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillWanderingSoulsValueLevelDetail
{
    public float percentDamageBaseOnHost;
}
