/// <summary>
/// Wave kinds Normal, Shot and Tank, valued 0 to 2.
/// </summary>
public enum WaveType
{
    Normal,
    Shot,
    Tank
}
