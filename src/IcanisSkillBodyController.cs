/*
 * Turns the body's up axis toward a destination, moves it there at speed, and calls onFinished
 * when the tween ends.
 */
using UnityEngine;
using System;

public class IcanisSkillBodyController : MonoBehaviour
{
    public Action onFinished;

    public Vector3 lookAtTarget;
    public float speed = 3f;

    public void RotateToAndMove(Vector3 des)
    {
        
        Vector2 sub = new Vector2(des.x, des.y) - new Vector2(transform.position.x, transform.position.y);
        // Vector2.Angle is unsigned, so the sign is flipped for targets to the left; a target
        // straight to the right gives 90 and a z rotation of -90.
        float angle = Vector2.Angle(sub, Vector2.up);
        if (sub.x < 0)
        {
            angle = -angle;
        }

        transform.eulerAngles = new Vector3(0, 0, -angle);

        var time = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), des) / speed;
        LeanTween.moveLocal(gameObject, des, time).setOnComplete(this.onFinished);
    }
}
