/// <summary>
/// Holds berserk settings: a serialized attack speed bonus and duration, plus runtime state that is
/// not serialized. Copy takes all five values and ResetData zeros them.
/// </summary>
[System.Serializable]
public class BerserkValueDetail
{
    public float percentAtkSpeedBonus;
    public float timeDuration;

    /// <summary>
    /// Runtime only: these start at their default values after deserialization.
    /// </summary>
    [System.NonSerialized] public bool isBerserk;
    [System.NonSerialized] public int totalEnemyKilled;
    [System.NonSerialized] public float totalpercentAtkSpeedBonus;

    public void Copy(BerserkValueDetail _other)
    {
        percentAtkSpeedBonus = _other.percentAtkSpeedBonus;
        timeDuration = _other.timeDuration;
        isBerserk = _other.isBerserk;
        totalEnemyKilled = _other.totalEnemyKilled;
        totalpercentAtkSpeedBonus = _other.totalpercentAtkSpeedBonus;
    }

    public void ResetData()
    {
        percentAtkSpeedBonus = 0;
        timeDuration = 0;
        isBerserk = false;
        totalEnemyKilled = 0;
        totalpercentAtkSpeedBonus = 0;
    }
}
