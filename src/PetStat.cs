/*
 * Serializable pet stat entry that pairs a Resources sprite path and a localized name term with a
 * damage value rising linearly by level; value holds text filled in by the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class PetStat
{
    public string spritePath;
    public string myNameTerm = "PetInfo/Stat_AtkPower";

    public float basicDamage;
    public float additionalDamage;

    public Sprite sprite
    {
        get
        {
            if (this.spritePath.Equals(string.Empty))
                return null;
            return Resources.Load<Sprite>(spritePath);
        }
    }

    public string myName
    {
        get
        {
            return I2.Loc.LocalizationManager.GetTermTranslation(this.myNameTerm);
        }
    }

    public float GetValue(int _level)
    {
        // Level 1 yields basicDamage alone; basicDamage 1 and additionalDamage 5 at level 0 give
        // -4, which is clamped to 0.
        float result = this.basicDamage + this.additionalDamage * (_level - 1);
        if (result < 0f)
            result = 0f;

        return result;
    }

    public string value { get; set; }
}
