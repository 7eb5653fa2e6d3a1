// A stand-in for UnityMainThreadDispatcher: work queued from any thread runs on the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> executionQueue = new Queue<Action>();
    static UnityMainThreadDispatcher instance;

    // The scene normally holds the dispatcher; one is made when it does not.
    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
        {
            var go = new GameObject("UnityMainThreadDispatcher");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityMainThreadDispatcher>();
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Update()
    {
        lock (executionQueue)
        {
            while (executionQueue.Count > 0) executionQueue.Dequeue().Invoke();
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(() => StartCoroutine(action));
        }
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
