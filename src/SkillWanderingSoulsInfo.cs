/*
 * Passive skill whose damage scales with its host mount's attack power. A percentage is read from
 * an inspector-edited per-level list. The mount overload turns that percentage into a flat damage
 * value. The level-only overload has no host to scale from and reports zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillWanderingSoulsInfo : IPassiveSkillInfo
{
    public List<SkillWanderingSoulsValueLevelDetail> levelInfo;

    public override IPassiveSkillInfo.Type myType
    {
        get
        {
            return IPassiveSkillInfo.Type.WanderingSouls;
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
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Skill Wandering Souls Rush Lv " + _levelSkill);
        }
        float value = 0f;
        // Levels are 1-based, and an out-of-range level or a null list yields 0 damage without
        // reading _mountDetail.
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count)
        {
            float currentAtkPower = _mountDetail.currentAtkPower;
            float percentDamageBaseOnHost = this.levelInfo[_levelSkill - 1].percentDamageBaseOnHost;
            // Converts the percentage into flat damage: attack power 200 at 15 percent gives 200 *
            // 15 / 100 = 30.
            value = currentAtkPower * percentDamageBaseOnHost / 100f;
        }
        else
        {
            value = 0f;
        }
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.ATK_Damage, PassiveSkillValueDetailInfo.TypeValue.Unit, value);
        return result;
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill)
    {
        // Always zero damage, whatever the level, since there is no host attack power to scale.
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.ATK_Damage, PassiveSkillValueDetailInfo.TypeValue.Unit, 0f);
        return result;
    }
}
