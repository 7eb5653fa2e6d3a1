/// <summary>
/// Serializable pair of floats for a min/max range; the parameterless constructor leaves both
/// values at 0.
/// </summary>
[System.Serializable]
public class RandomValue
{
    public float min;
    public float max;

    public RandomValue()
    {
    }

    public RandomValue(float _min, float _max)
    {
        min = _min;
        max = _max;
    }
}
