/*
 * Passive skill whose per-level cooldown comes from an inspector-edited list. Its mount and pet
 * overloads ignore the extra argument and delegate to the level-only overload. That overload
 * returns the cooldown as a plain unit value rather than a percent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillTheGoldenFleeceInfo : IPassiveSkillInfo
{
    public List<SkillTheGoldenFleeceValueLevelDetail> levelInfo;

    public override IPassiveSkillInfo.Type myType
    {
        get
        {
            return IPassiveSkillInfo.Type.TheGoldenFleece;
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
            Debug.Log("Skill The Golden Fleece Lv " + _levelSkill);
        }
        float value = 0f;
        // Levels are 1-based: level 1 reads index 0, while level 0, a level above the count or a
        // null list yield 0.
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count)
        {
            // The integer cooldown is widened to float to fit the value detail constructor.
            value = (float)this.levelInfo[_levelSkill - 1].cooldown;
        }
        else
        {
            value = 0f;
        }
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.Cooldown, PassiveSkillValueDetailInfo.TypeValue.Unit, value);
        return result;
    }
}
