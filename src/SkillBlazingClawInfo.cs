/*
 * Gives BlazingClaw its per-level data, held as SkillBearScratchValueLevelDetail entries, and sums
 * one level into an ATK total.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBlazingClawInfo : IActiveSkillInfo
{
    /// <summary>
    /// Level n reads element n - 1; levelMax reports the count and needs the list assigned.
    /// </summary>
    public List<SkillBearScratchValueLevelDetail> levelInfo;

    public override Type myType
    {
        get
        {
            return Type.BlazingClaw;
        }
    }
    public override int levelMax
    {
        get
        {
            return this.levelInfo.Count;
        }
    }

    public override ActiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill, MountDetail _mountDetail = null)
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Skill Blazing Claw Lv " + _levelSkill);
        }
        // Stays 0 for a null list or a level outside 1 to Count, so a zero ATK value is returned,
        // never null.
        int totalDame = 0;
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count)
        {
            if (_mountDetail != null)
            {
                totalDame = this.levelInfo[_levelSkill - 1].GetTotalDamagePerHit(_mountDetail.level) * this.levelInfo[_levelSkill - 1].numShotLoop;
            }
            else
            {
                // A null mount is treated as mount level 1.
                totalDame = this.levelInfo[_levelSkill - 1].GetTotalDamagePerHit(1) * this.levelInfo[_levelSkill - 1].numShotLoop;
            }
        }

        ActiveSkillValueDetailInfo valueDetailInfo = new ActiveSkillValueDetailInfo(ActiveSkillValueDetailInfo.TypeNameValue.ATK, ActiveSkillValueDetailInfo.TypeValue.Unit, totalDame);
        return valueDetailInfo;
    }
}

[System.Serializable]
public class SkillBearScratchValueLevelDetail
{
    public float cooldown;
    public int numShotLoop;

    /// <summary>
    /// Gốc
    /// </summary>
    public float basicDamagePerHit;

    /// <summary>
    /// % Gia tăng damage ở level mount khác 1
    /// </summary>
    public float percentDamageBonus;

    public int GetTotalDamagePerHit(int _levelOfMount)
    {
        // Per-hit damage is truncated before the caller multiplies by shots: base 33, bonus 10 and
        // mount level 2 give 36.3, cut to 36, and 3 shots give 108, not 108.9.
        float myDame = basicDamagePerHit * (1 + (_levelOfMount - 1) * percentDamageBonus / 100);
        return (int)myDame;
    }
}
