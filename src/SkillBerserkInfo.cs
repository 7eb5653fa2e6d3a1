/*
 * Berserk skill data. Each level entry holds an attack-speed bonus and a duration, and the level
 * cap equals the number of entries. The display lookups report only the duration, in seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBerserkInfo : IPassiveSkillInfo {
    public List<SkillBerserkValueLevelDetail> levelInfo;

    public override Type myType {
        get {
            return Type.Berserk;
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
            Debug.Log ( "Skill Berserk Lv " + _levelSkill );
        }

        float mainValue = 0;
        if ( levelInfo != null && _levelSkill > 0 && _levelSkill <= levelInfo.Count ) {
            // Level 1 reports levelInfo[0].timeDuration. A null list or an out-of-range level
            // reports 0.
            mainValue = levelInfo[ _levelSkill - 1 ].timeDuration;
        } else {
            mainValue = 0;
        }

        PassiveSkillValueDetailInfo mainValueDetail = new PassiveSkillValueDetailInfo ( PassiveSkillValueDetailInfo.TypeNameValue.Duration, PassiveSkillValueDetailInfo.TypeValue.Second, mainValue );
        return mainValueDetail;
    }
}


[System.Serializable]
public class SkillBerserkValueLevelDetail {
    public float percentAtkSpeedBonus;
    public float timeDuration;

    /// <summary>
    /// These auto-properties are not serialized by Unity, so only the two fields above come from
    /// the asset.
    /// </summary>
    public int totalEnemyKilled {
        get;
        set;
    }

    public float totalpercentAtkSpeedBonus {
        get;
        set;
    }

    public bool isBerserk {
        get;
        set;
    }
}
