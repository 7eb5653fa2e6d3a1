/*
 * Turns an Escape key press into a call to the most recently registered callback, treating the
 * list as a stack. Popups push an entry when they open and pop it when they close. The instance is
 * created on first use and kept across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PressBackKeyController : MonoBehaviour
{
    public bool enableCheckBackKey = true;

    private readonly List<Action> callbacks = new List<Action>();

    private static PressBackKeyController _instance;
    public static PressBackKeyController instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PressBackKeyController");
                _instance = go.AddComponent<PressBackKeyController>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public void RegisterNewCallback(Action callback)
    {
        // Null entries are accepted; they take a slot in the stack but do nothing when the key is
        // pressed.
        callbacks.Add(callback);
    }

    public void RemoveCurrentCallback()
    {
        if (callbacks.Count > 0)
        {
            callbacks.RemoveAt(callbacks.Count - 1);
        }
    }

    public void ClearAllCallback()
    {
        callbacks.Clear();
    }

    void PressBackKey()
    {
        if (!enableCheckBackKey || callbacks.Count == 0)
        {
            return;
        }
        // Only the top callback runs, and it stays registered until RemoveCurrentCallback is
        // called.
        Action callback = callbacks[callbacks.Count - 1];
        if (callback != null)
        {
            callback();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PressBackKey();
        }
    }
}
