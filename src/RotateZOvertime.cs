/*
 * Swings this object's Z rotation back and forth between range.x and range.y at speed degrees per
 * second, in local or world space. Each frame it steps the angle, clamps it, and reverses
 * direction when a limit is hit.
 */
using UnityEngine;

public class RotateZOvertime : MonoBehaviour
{
    public bool isLocal;
    public Vector2 range;
    public float speed;

    private float currentSpeed;
    private Transform myTransform;
    private void Awake()
    {
        // The working speed starts positive or negative as set in speed, and only its sign flips
        // afterward.
        currentSpeed = speed;

        myTransform = transform;
        Vector3 _localEulerAngles = transform.eulerAngles;
        _localEulerAngles.z = range.x;
    }
    // Update is called once per frame
    private void Update()
    {
        Vector3 _localEulerAngles = isLocal ? transform.localEulerAngles : transform.eulerAngles;

        float _z = _localEulerAngles.z;
        // Unity reports angles in 0 to 360, so values over 180 become negative to compare with
        // ranges such as (-30, 30); e.g. 350 becomes -10.
        if (_z > 180)
        {
            _z -= 360;
        }
        _z = _z + currentSpeed * Time.deltaTime;
        _z = Mathf.Clamp(_z, range.x, range.y);

        // Clamping lands exactly on a limit, so equality is reliable; e.g. range (-30, 30), speed
        // 60, z 29 and deltaTime 0.05 give 32, clamped to 30, and speed becomes -60.
        if (_z == range.x || _z == range.y)
        {
            currentSpeed = -currentSpeed;
        }
        _localEulerAngles.z = _z;
        if (isLocal)
        {
            transform.localEulerAngles = _localEulerAngles;
        }
        else
        {
            transform.eulerAngles = _localEulerAngles;
        }
    }
}
