using UnityEngine;

[System.Serializable]
public class IStatusEffectInfo
{
    // T?ng lo?i status effect
    public enum TypeStatusEffect { poison, burn, freeze }

    // c?p hi?n t?i c?a hi?u ?ng
    protected int level = 1;
    public virtual TypeStatusEffect type { get; set; }

    /// <summary>
    /// Call this before reading current* values.
    /// </summary>
    public void Init(int _level)
    {
        level = _level;
    }

    public virtual void ResetData() { }
    public virtual string ShowValueDetail(int _level) { return string.Empty; }
}
