/*
 * Component-wise helpers that return new vectors: ScaleBy multiplies each axis and MoveBy adds to
 * each, so (1,2,3).ScaleBy(2,2,0) is (2,4,0).
 */
using UnityEngine;

public static class Vector3Extension
{
    public static Vector3 ScaleBy(this Vector3 vector, float x, float y, float z)
    {
        return new Vector3(vector.x * x, vector.y * y, vector.z * z);
    }

    public static Vector3 MoveBy(this Vector3 vector, float x, float y, float z)
    {
        return new Vector3(vector.x + x, vector.y + y, vector.z + z);
    }
}
