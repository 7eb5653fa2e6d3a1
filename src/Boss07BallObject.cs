/*
 * Wraps the ball's animator and collider. It forwards trigger contacts to callbackOnTriggerEnter2D
 * when one is set, and drives animation through an Idle state and a Warn bool.
 */
using UnityEngine;
using System;

public class Boss07BallObject : MonoBehaviour
{
    public CircleCollider2D collider2d;
    public Animator animator;

    public string boolWarn = "Warn";

    public System.Action<Collider2D> callbackOnTriggerEnter2D;

    // ---------------------------------------------

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (callbackOnTriggerEnter2D != null)
        {
            callbackOnTriggerEnter2D(other);
        }
    }

    public void StartInit()
    {
        animator.Play("Idle", 0);
        // Update(0) applies the Idle state at once instead of on the next frame.
        animator.Update(0);
    }

    public void StartWarn()
    {
        animator.SetBool(boolWarn, true);
    }

    public void StartIdle()
    {
        animator.SetBool(boolWarn, false);
    }
}
