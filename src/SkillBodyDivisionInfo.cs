/*
 * Body division skill data. Each level entry holds an attack speed and a percentDamageFromHost
 * value, and the level cap equals the number of entries. The display lookups report only the
 * attack speed, shown as a percent.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBodyDivisionInfo : IPassiveSkillInfo {
    public List<SkillBodyDivisionValueLevelDetail> levelInfo;

    public override Type myType {
        get {
            return Type.BodyDivision;
        }
    }

    public override int levelMax {
        get {
            return levelInfo.Count;
        }
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill, MountDetail _mountDetail ) {
        return GetMainValueDetail ( _levelSkill );
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill, PetDetail _petDetail ) {
        return GetMainValueDetail ( _levelSkill );
    }

    public override PassiveSkillValueDetailInfo GetMainValueDetail ( int _levelSkill ) {
        if ( GameSetting.gameMode == GameSetting.GameMode.test ) {
            Debug.Log ( "Skill Body Division Lv " + _levelSkill );
        }

        float mainValue = 0;
        if ( levelInfo != null && _levelSkill > 0 && _levelSkill <= levelInfo.Count ) {
            // Level 1 reads the first entry. A null list or a level outside 1 to the entry count
            // reports 0, and percentDamageFromHost never appears in the displayed value.
            mainValue = levelInfo[ _levelSkill - 1 ].atkSpeed;
        } else {
            mainValue = 0;
        }

        PassiveSkillValueDetailInfo mainValueDetail = new PassiveSkillValueDetailInfo ( PassiveSkillValueDetailInfo.TypeNameValue.ATK_Speed, PassiveSkillValueDetailInfo.TypeValue.Percent, mainValue );
        return mainValueDetail;
    }
}

[System.Serializable]
public class SkillBodyDivisionValueLevelDetail {
    public float atkSpeed;
    public float percentDamageFromHost;
}
