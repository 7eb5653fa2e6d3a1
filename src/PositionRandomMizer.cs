/*
 * Each time the object is enabled, it can replace the x and/or y of its position with a random
 * float between the given range's x and y.
 */
using UnityEngine;

public class PositionRandomMizer : MonoBehaviour
{
    public bool randomX;
    public bool randomY;

    public Vector2 xRange;
    public Vector2 yRange;

    void OnEnable()
    {
        Vector3 pos = transform.position;
        if (randomX)
        {
            pos.x = Random.Range(xRange.x, xRange.y);
        }
        if (randomY)
        {
            pos.y = Random.Range(yRange.x, yRange.y);
        }
        transform.position = pos;
    }
}
