/*
 * Passes Unity's 2D trigger and collision callbacks, plus particle collisions, to UnityEvents set
 * in the inspector. Other objects can then react to hits on this object without their own physics
 * scripts. Each callback is skipped when its event field is null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class EventCollisionTrigger : MonoBehaviour
{
    /// <summary>
    /// Non-generic subclasses of UnityEvent, so each event can be serialized and edited in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class OnCollisionEnterEvent : UnityEvent<Collision2D> { }

    [Serializable]
    public class OnTriggerEnterEvent : UnityEvent<Collider2D> { }

    [Serializable]
    public class OnTriggerExitEvent : UnityEvent<Collider2D> { }

    [Serializable]
    public class OnParticleCollisionEvent : UnityEvent<GameObject, GameObject> { }

    public OnCollisionEnterEvent myCollisionEvent;
    public OnTriggerEnterEvent myTriggerEnterEvent;
    public OnTriggerExitEvent myTriggerExitEvent;
    public OnParticleCollisionEvent myParticleCollisionEvent;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (myTriggerEnterEvent != null)
        {
            myTriggerEnterEvent.Invoke(other);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (myTriggerExitEvent != null)
        {
            myTriggerExitEvent.Invoke(other);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (myCollisionEvent != null)
        {
            myCollisionEvent.Invoke(other);
        }
    }

    void OnParticleCollision(GameObject other)
    {
        if (myParticleCollisionEvent != null)
        {
            // Sends this object as the first argument and the colliding object as the second, so
            // listeners can tell the receiver from the source.
            myParticleCollisionEvent.Invoke(gameObject, other);
        }
    }
}
