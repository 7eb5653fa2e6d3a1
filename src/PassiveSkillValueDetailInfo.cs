/*
 * Describes one displayable skill value: what it measures, the unit it is shown in, and the number
 * itself, as built by the GetMainValueDetail overrides. The Serializable attribute lets Unity
 * store it.
 */
using UnityEngine;

[System.Serializable]
public class PassiveSkillValueDetailInfo {
    public TypeNameValue typeNameValue;
    public TypeValue typeValue;
    public enum TypeNameValue {
        NONE,

        ATK_Damage,
        ATK_Speed,
        ATK_DamageBonus,
        ATK_SpeedBonus,
        ATK_DamageBonusToPet,
        CRIT_Bonus,
        ATK_DamageLimit,

        ExpBonusToPet,

        GoldBonus,
        ScoreBonus,

        Rate,
        RateBonus,

        Duration,
        DurationBonus,

        Cooldown
    }
    public enum TypeValue {
        NONE,

        Unit,
        Percent,
        Second
    }


    public float value;

    public PassiveSkillValueDetailInfo ( TypeNameValue _typeNameValue, TypeValue _typeValue, float _value ) {
        typeNameValue = _typeNameValue;
        typeValue = _typeValue;
        value = _value;
    }
}
