/*
 * Passive skill whose per-level strength comes from an inspector-edited list. Its mount and pet
 * overloads ignore the extra argument and delegate to the level-only overload. That overload
 * reports the duration bonus percent for the requested level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillTormentExtenderInfo : IPassiveSkillInfo
{
    public List<SkillTormentExtenderLevelDetail> levelInfo;

    public override IPassiveSkillInfo.Type myType
    {
        get
        {
            return IPassiveSkillInfo.Type.TormentExtender;
        }
    }

    public override int levelMax
    {
        get
        {
            // The highest level equals the number of configured entries.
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
        // Logging happens only in test game mode.
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Skill Torment Extender Lv " + _levelSkill);
        }
        float percent = 0f;
        // Levels are 1-based: with five entries, level 5 reads index 4, while level 0, level 6 or
        // a null list yield 0.
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count)
        {
            percent = this.levelInfo[_levelSkill - 1].percentTimeDurationBonus;
        }
        else
        {
            percent = 0f;
        }
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.DurationBonus, PassiveSkillValueDetailInfo.TypeValue.Percent, percent);
        return result;
    }
}
