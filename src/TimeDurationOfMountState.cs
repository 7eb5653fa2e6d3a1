/// <summary>
/// Serializable mount-state timings, with defaults of 10, 10 and 5.
/// </summary>
[System.Serializable]
public class TimeDurationOfMountState
{
    public float basicTimeShotSuperGun = 10f;
    public float basicTimeUseDoubleScore = 10f;
    public float timeShotSlowly = 5f;
}
