/*
 * Forwards two public no-argument calls to serialized UnityEvents: OnFinished raises onFnished and
 * OnExplode raises explode, each skipped when the events block or that event is null.
 */
using UnityEngine;
using UnityEngine.Events;

public class SkillAnimationEvent : MonoBehaviour
{
    [System.Serializable]
    public class Events
    {
        public UnityEvent onFnished;
        public UnityEvent explode;
    }

    public Events events;

    public void OnFinished()
    {
        if (events != null)
        {
            if (events.onFnished != null)
            {
                events.onFnished.Invoke();
            }
        }
    }

    public void OnExplode()
    {
        if (events != null)
        {
            if (events.explode != null)
            {
                events.explode.Invoke();
            }
        }
    }
}
