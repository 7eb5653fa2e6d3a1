/*
 * Flies an object toward a target with a limited turn rate. Shoot sets the starting direction,
 * speed and acceleration, then starts RoutineMove. Each fixed step, RoutineMove adds acceleration
 * to speed, turns toward an active target and moves in world space. It stops once the object is
 * more than one unit outside the camera view.
 */
using System.Collections;
using UnityEngine;

public class HomingMissle : MonoBehaviour
{
    [Header("[Settings]")]
    [Tooltip("Toạ độ bản thân")] public Transform thisTransform;
    [Tooltip("Toạ độ mục tiêu")] public Transform targetTransform;

    [Tooltip("Hướng bay ban đầu")] public Vector2 originDirection;
    [Tooltip("Tốc độ bay")] public float originVelocity = 3f;
    [Tooltip("Gia tốc")] public float originAcceleration;
    [Tooltip("Tốc độ xoay (radian/giây)")] public float rotSpeed = 2f;

    [Header("[Variables]")]
    public float speed;
    public float acceleration;
    public Vector2 thisDirection;

    public Coroutine Shoot()
    {
        // Returns null for an inactive object, where no coroutine could be started.
        if (!gameObject.activeInHierarchy)
        {
            return null;
        }
        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        // A zero originDirection means straight down; any other value is normalized.
        thisDirection = originDirection.Equals(Vector2.zero) ? Vector2.down : originDirection.normalized;
        speed = originVelocity;
        acceleration = originAcceleration;

        return StartCoroutine(RoutineMove());
    }

    private IEnumerator RoutineMove()
    {
        // Camera position and size are read once, so later camera moves do not shift the exit
        // bounds.
        Vector3 camPos = Camera.main.transform.position;
        Vector2 sizeOfCam = Constant.SizeOfCamera();
        while (true)
        {
            yield return Yielders.FixedUpdate;

            speed += acceleration * Time.fixedDeltaTime;

            Vector2 nextDirection = thisDirection;
            if (targetTransform != null && targetTransform.gameObject.activeInHierarchy)
            {
                nextDirection = ((Vector2)(targetTransform.position - thisTransform.position)).normalized;
            }
            // The heading turns by at most rotSpeed times the step in radians: rotSpeed 2 with a
            // 0.02 s step gives 0.04 rad, about 2.3 degrees. Without an active target the heading
            // is kept.
            thisDirection = Vector3.RotateTowards(thisDirection, nextDirection, Time.fixedDeltaTime * rotSpeed, 0f);

            thisTransform.Translate(thisDirection * Time.fixedDeltaTime * speed, Space.World);

            Vector3 pos = thisTransform.position;
            // Leaving the bounds only ends the movement; the object stays where it is, still
            // active.
            if (pos.x < camPos.x - sizeOfCam.x / 2f - 1f ||
                pos.x > camPos.x + sizeOfCam.x / 2f + 1f ||
                pos.y < camPos.y - sizeOfCam.y / 2f - 1f ||
                pos.y > camPos.y + sizeOfCam.y / 2f + 1f)
            {
                yield break;
            }
        }
    }
}
