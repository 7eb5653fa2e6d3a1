/*
 * Forwards calls from animation clip events to UnityEvents wired in the inspector, so boss attacks
 * can be timed on the animation; the int variants pass their index through unchanged.
 */
using UnityEngine;

public class Boss01AnimationEvent : MonoBehaviour
{
    [System.Serializable]
    public class Events
    {
        [System.Serializable]
        public class EventSummon : UnityEngine.Events.UnityEvent<int> { };

        public EventSummon onSummon;
        public EventSummon onGather;
        public EventSummon onShootMiniBee;
        public UnityEngine.Events.UnityEvent onSummonBeehive;
        public UnityEngine.Events.UnityEvent onShootSting;
    }

    public Events events;

    public void OnSummon(int index)
    {
        events.onSummon.Invoke(index);
    }

    public void OnGather(int index)
    {
        events.onGather.Invoke(index);
    }

    public void OnShootMiniBee(int index)
    {
        events.onShootMiniBee.Invoke(index);
    }

    public void OnSummonBeehive()
    {
        events.onSummonBeehive.Invoke();
    }

    public void OnShootSting()
    {
        events.onShootSting.Invoke();
    }
}
