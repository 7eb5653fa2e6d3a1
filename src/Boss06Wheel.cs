/*
 * Holds a boss wheel's sprites and the position holders that units attach to. StartReset zeroes
 * the wheel and gear rotations, and StartRotate turns them once by the given angle in opposite
 * directions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss06Wheel : MonoBehaviour
{
    public SpriteRenderer rendererWheel;
    public SpriteRenderer rendererGem;
    public SpriteRenderer rendererGear;
    public List<SpriteRenderer> listRenderer;
    public List<Transform> listPositionHolder;

    // ---------------------------------------------

    public void StartReset()
    {
        rendererWheel.transform.localRotation = Quaternion.identity;
        rendererGear.transform.localRotation = Quaternion.identity;
    }

    public void StartRotate(float deltaAngle)
    {
        rendererWheel.transform.Rotate(new Vector3(0, 0, deltaAngle), Space.Self);
        rendererGear.transform.Rotate(new Vector3(0, 0, -deltaAngle), Space.Self);
    }
}
