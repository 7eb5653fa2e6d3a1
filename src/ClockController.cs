/*
 * Each Tick turns the needle a quarter turn by taking 90 degrees off its local z angle.
 */
using UnityEngine;

public class ClockController : MonoBehaviour
{
    public Transform needle;

    public void Tick()
    {
		Vector3 localRotation = needle.transform.localEulerAngles;
        localRotation.z -= 90f;
        needle.transform.localEulerAngles = localRotation;
    }
}
