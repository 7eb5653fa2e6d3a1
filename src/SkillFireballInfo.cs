/*
 * A passive skill for mounts whose damage is a percent of the mount's current attack power, with
 * the percent taken from a per-level table. Only the mount overload computes a value; the
 * level-only overload always returns 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillFireballInfo : IPassiveSkillInfo
{
    public List<SkillFireballValueLevelDetail> levelInfo;

    public override IPassiveSkillInfo.Type myType
    {
        get
        {
            return IPassiveSkillInfo.Type.Fireball;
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
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Skill Fireball Lv " + _levelSkill);
        }
        float value = 0f;
        // Attack 200 at a level whose percentDamageFromHost is 25 gives 200 * 25 / 100 = 50; a
        // null mount, a missing table or an out-of-range level gives 0.
        if (this.levelInfo != null && _levelSkill > 0 && _levelSkill <= this.levelInfo.Count && _mountDetail != null)
        {
            value = _mountDetail.currentAtkPower * this.levelInfo[_levelSkill - 1].percentDamageFromHost / 100f;
        }
        // Unit rather than percent, because the value is already absolute damage.
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.ATK_Damage, PassiveSkillValueDetailInfo.TypeValue.Unit, value);
        return result;
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail(int _levelSkill)
    {
        PassiveSkillValueDetailInfo result = new PassiveSkillValueDetailInfo(PassiveSkillValueDetailInfo.TypeNameValue.ATK_Damage, PassiveSkillValueDetailInfo.TypeValue.Unit, 0f);
        return result;
    }
}
