/*
 * Forwards each 2D trigger entry to callbackOnTriggerEnter2D and does nothing when no callback is
 * set.
 */
using System;
using UnityEngine;

public class Boss07MiniBunnyObject : MonoBehaviour
{
    public Action<Collider2D> callbackOnTriggerEnter2D;

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (callbackOnTriggerEnter2D != null)
        {
            callbackOnTriggerEnter2D(other);
        }
    }
}
