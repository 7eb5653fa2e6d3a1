/// <summary>
/// Serializable camera shake settings: an enable flag, a time and an intensity.
/// </summary>
[System.Serializable]
public class ShakeCameraInfo
{
    public bool canShake = true;
    public float timeShake = 0.1f;
    public float shakeIntensity = 0.1f;
}
