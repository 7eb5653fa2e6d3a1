/*
 * Holds a percentage damage bonus and its limit as saved settings, plus a last target and a
 * running total that exist only at runtime. Copy takes every field from another instance, and
 * ResetData zeroes all of them and clears the target.
 */
using UnityEngine;

[System.Serializable]
public class ComboStrikeValueDetail
{
    public float percentDamageBonus;
    public float limitPercentDamageBonus;

    [System.NonSerialized] public GameObject lastTarget;
    [System.NonSerialized] public float totalPercentDamageBonus;

    public void Copy(ComboStrikeValueDetail _other)
    {
        percentDamageBonus = _other.percentDamageBonus;
        limitPercentDamageBonus = _other.limitPercentDamageBonus;
        lastTarget = _other.lastTarget;
        totalPercentDamageBonus = _other.totalPercentDamageBonus;
    }

    public void ResetData()
    {
        percentDamageBonus = 0;
        limitPercentDamageBonus = 0;
        lastTarget = null;
        totalPercentDamageBonus = 0;
    }
}
