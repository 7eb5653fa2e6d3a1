/*
 * Invokes a list of UnityEvents in order. Each event waits for its own timeDelay before the next
 * event runs. Delays are counted in FixedUpdate steps, advance by fixedDeltaTime times speed times
 * speedScale, and do not advance while paused. Run invokes the event at the current index and
 * schedules the next one. After the last event it either stops or, with repeat set, waits for the
 * last delay and starts again at index 0. FinishCurrentEvent starts the delay for the current
 * index without invoking the event again. Only one delay runs at a time, tracked by
 * waitForNextAction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
/// <summary>
/// One scheduled step: the event to invoke and the wait that follows it.
/// </summary>
[System.Serializable]
public class EventSchedule
{
    public UnityEvent scheduledEvent;
    public float timeDelay;

    public void InvokeEvent()
    {
        if (scheduledEvent != null)
            scheduledEvent.Invoke();
    }
}
public class UnityEventScheduler : MonoBehaviour {
    public bool runOnStart = false;
    public float speed = 1;
    public bool waitUntilFinishCurrentEventCalled;
    public bool repeat;
    public List<EventSchedule> events;
    float speedScale = 1;
    /// <summary>
    /// Non-null while a delay is running; SetUpAction and FinishCurrentEvent return early while it
    /// is set.
    /// </summary>
    IEnumerator waitForNextAction;
    bool isPause = false;

    [SerializeField]
    int indexAction;

    /// <summary>
    /// Returns to index 0 and stops any pending delay. Unity also calls a method with this name
    /// when the component is reset in the editor.
    /// </summary>
    public void Reset()
    {
        indexAction = 0;
        speedScale = 1;
        isPause = false;
        waitForNextAction = null;

        CancelInvoke();
        StopAllCoroutines();
    }

    [ContextMenu("Run")]
    public void Run()
    {
        SetUpAction();
    }

    /// <summary>
    /// Starts the delay for the current index without invoking the event again. At the last index,
    /// the delay increments the index past the end, so SetUpAction does nothing.
    /// </summary>
    public void FinishCurrentEvent()
    {
        if (waitForNextAction != null)
            return;
        if (indexAction >= 0 && indexAction < events.Count)
        {
            waitForNextAction = WaitForNextAction(events[indexAction].timeDelay, delegate()
                {
                    SetUpNextAction();
                });
            StartCoroutine(waitForNextAction);
        }
    }

    void Start()
    {
        if (runOnStart)
            Run();
    }

    void SetUpAction()
    {
        if (events == null || events.Count == 0)
        {
            Debug.LogWarning("Actions is Null or actions.Length == 0!");
            return;
        }

        if (waitForNextAction != null)
            return;
        
        if (indexAction >= 0 && indexAction < events.Count)
        {
            events[indexAction].InvokeEvent();
            // When the last event has run and repeat is off, nothing is scheduled and the index
            // stays on the last event.
            if (indexAction < events.Count - 1)
            {
                waitForNextAction = WaitForNextAction(events[indexAction].timeDelay, delegate()
                    {
                        SetUpNextAction();
                    });
                StartCoroutine(waitForNextAction);
            }
            else if (repeat)
            {
                // The last event's delay is read from the index saved before the reset. The
                // callback calls SetUpAction rather than SetUpNextAction, so event 0 runs next
                // instead of event 1.
                int current = indexAction;
                indexAction = 0;
                waitForNextAction = WaitForNextAction(events[current].timeDelay, delegate()
                    {
                        SetUpAction();
                    });
                StartCoroutine(waitForNextAction);
            }   
        }
    }

    /// <summary>
    /// A delay of 0 skips the loop, so the next step runs straight away inside the same
    /// StartCoroutine call.
    /// </summary>
    IEnumerator WaitForNextAction(float _time, System.Action _onFinish)
    {
        float _tmpCountTime = 0;
        while (_tmpCountTime < _time)
        {
            yield return Yielders.FixedUpdate;
            if (!isPause)
            {
                // For example, a 2 s delay with fixedDeltaTime 0.02, speed 1 and speedScale 0.5
                // adds 0.01 per step, so it lasts 200 fixed steps.
                _tmpCountTime += Time.fixedDeltaTime * (speed * speedScale);
            }
        }
        // Cleared before the callback runs so that the SetUpAction it calls is not blocked by this
        // finished delay.
        waitForNextAction = null;
        if (_onFinish != null)
        {
            _onFinish();
        }
    }

    void SetUpNextAction()
    {
        indexAction++;
        SetUpAction();
    }

    public void Pause()
    {
        isPause = true;
    }

    public void Resume()
    {
        isPause = false;
    }

    public void SetSpeedScale(float _speedScale)
    {
        speedScale = _speedScale;
    }
}
