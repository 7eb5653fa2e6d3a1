/// <summary>
/// Four float edges: left and right x, bottom and top y.
/// </summary>
[System.Serializable]
public class Bound
{
    public float xLeft;
    public float xRight;
    public float yBottom;
    public float yTop;
}
