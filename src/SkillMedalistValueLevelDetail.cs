/*
 * One serializable level entry: a float percent bonus to collected score.
 */
using System;

[Serializable]
public class SkillMedalistValueLevelDetail
{
    public float percentScoreCollectedBonus;
}
