// A stand-in for Lean Touch: fingers read each frame from the engine stand-in's Input touches, raised as events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    /// <summary>
    /// Each frame, touches are matched to fingers by fingerId, and the down, set, drag and up
    /// events are raised in that order. A finger whose touch ended or is no longer reported is
    /// dropped. Only touches are read, so the mouse never makes a finger, unlike Lean Touch, which
    /// can simulate one from the mouse.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        public static List<LeanFinger> Fingers = new List<LeanFinger>();

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerDrag;
        public static event Action<LeanFinger> OnFingerUp;

        void Update()
        {
            var down = new List<LeanFinger>();
            var up = new List<LeanFinger>();
            var seen = new HashSet<LeanFinger>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                LeanFinger finger = Fingers.Find(f => f.Index == touch.fingerId);
                if (finger == null)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) continue;
                    finger = new LeanFinger { Index = touch.fingerId, ScreenPosition = touch.position, LastScreenPosition = touch.position };
                    Fingers.Add(finger);
                    down.Add(finger);
                }
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.ScreenPosition = touch.position;
                seen.Add(finger);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) up.Add(finger);
            }
            foreach (LeanFinger finger in Fingers)
            {
                if (!seen.Contains(finger)) { finger.LastScreenPosition = finger.ScreenPosition; up.Add(finger); }
            }

            foreach (LeanFinger finger in Fingers.ToArray())
            {
                if (down.Contains(finger) && OnFingerDown != null) OnFingerDown(finger);
                if (up.Contains(finger)) continue;
                if (OnFingerSet != null) OnFingerSet(finger);
                if (finger.DeltaScreenPosition != Vector2.zero && OnFingerDrag != null) OnFingerDrag(finger);
            }
            foreach (LeanFinger finger in up)
            {
                if (OnFingerUp != null) OnFingerUp(finger);
                Fingers.Remove(finger);
            }
        }

        void OnDisable() { Fingers.Clear(); }
    }

    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
        public Vector2 LastScreenPosition;

        public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }

        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            if (camera == null) return default(Vector3);
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }
    }
}
