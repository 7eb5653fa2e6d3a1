/*
 * Relays two parameterless calls to serialized UnityEvents set in the Inspector, skipping a call
 * when the events container or that event is unassigned, so unwired events are harmless.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationOfEventMonster01Controller : MonoBehaviour {
    [System.Serializable]
    public class Events {
        public UnityEvent onAttack = null;
        public UnityEvent onSwitchHand = null;
    }
    public Events events = null;

    public void OnAttack () {
        if (events != null && events.onAttack != null) {
            events.onAttack.Invoke();
        }
    }

    public void OnSwitchHand () {
        if (events != null && events.onSwitchHand != null) {
            events.onSwitchHand.Invoke();
        }
    }
}
