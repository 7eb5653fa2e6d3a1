/*
 * A passive skill whose value is a percent damage bonus read from a per-level table; the mount and
 * pet overloads ignore their detail and return the level-only result. Levels count from 1: level n
 * reads levelInfo[n-1], and levelMax is the table length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillBossFighterInfo : IPassiveSkillInfo
{
    public List<SkillBossFighterValueLevelDetail> levelInfo;

    public override IPassiveSkillInfo.Type myType
    {
        get
        {
            return IPassiveSkillInfo.Type.BossFighter;
        }
    }

    public override int levelMax
    {
        get
        {
            return this.levelInfo.Count;
        }
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill, MountDetail _mountDetail)
    {
        return this.GetMainValueDetail(_levelSkill);
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill, PetDetail _petDetail)
    {
        return this.GetMainValueDetail(_levelSkill);
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill)
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Skill Boss Fighter Lv " + _levelSkill);
        }
        float value = 0f;
        // A missing table, a level of 0 or below, or a level above the table gives 0. With 3 rows,
        // level 3 reads index 2, and level 4 gives 0.
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count)
        {
            value = this.levelInfo[_levelSkill - 1].percentDamageBonus;
        }
        // Tagged as a percent, so the caller gets the raw table number, not damage already
        // applied.
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.ATK_DamageBonus, PassiveSkillValueDetailInfo.TypeValue.Percent, value);
        return result;
    }
}
