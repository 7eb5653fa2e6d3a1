// A stand-in for the Unity engine: Input, fed by the host through its public setters (SetTouches, SetMouseButton,
// SetKey, mousePosition). A value set between frames is "down" during the next frame; a touch that began or moved
// turns Stationary after that frame, and one that ended or was canceled is gone after it. With
// simulateMouseWithTouches (the default), the first touch also acts as mouse button 0 at the touch's position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Key, button and touch state lives in static fields that only the host setters change; each
    /// getter works out "down" or the touch phase from the frame number stored with the last
    /// change.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        static Touch[] touchList = new Touch[0];
        static int touchesSetAt = int.MinValue;
        static Vector3 mouse;
        static readonly bool[] mouseHeld = new bool[3];
        static readonly int[] mouseChangedAt = { int.MinValue, int.MinValue, int.MinValue };
        static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
        static readonly Dictionary<KeyCode, int> keysChangedAt = new Dictionary<KeyCode, int>();

        public static bool touchPressureSupported { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;

        // ---- the host's API ----
        public static void SetTouches(params Touch[] touches)
        {
            touchList = touches ?? new Touch[0];
            touchesSetAt = Time.frameCount;
        }
        public static void SetMouseButton(int button, bool held)
        {
            if (mouseHeld[button] == held) return;
            mouseHeld[button] = held;
            mouseChangedAt[button] = Time.frameCount;
        }
        public static void SetKey(KeyCode key, bool held)
        {
            if (GetKey(key) == held) return;
            keys[key] = held;
            keysChangedAt[key] = Time.frameCount;
        }

        // ---- touches ----
        public static Touch[] touches
        {
            get
            {
                if (Time.frameCount <= touchesSetAt + 1) return (Touch[])touchList.Clone();
                var list = new List<Touch>();
                foreach (Touch t in touchList)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    Touch s = t;
                    s.phase = TouchPhase.Stationary;
                    s.deltaPosition = Vector2.zero;
                    list.Add(s);
                }
                return list.ToArray();
            }
        }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // ---- mouse ----
        public static Vector3 mousePosition
        {
            get
            {
                if (simulateMouseWithTouches && !mouseHeld[0] && touchCount > 0) { Vector2 p = GetTouch(0).position; return new Vector3(p.x, p.y, 0f); }
                return mouse;
            }
            set { mouse = value; }
        }
        public static bool GetMouseButton(int button)
        {
            if (mouseHeld[button]) return true;
            if (button != 0 || !simulateMouseWithTouches) return false;
            Touch[] t = touches;
            return t.Length > 0 && t[0].phase != TouchPhase.Ended && t[0].phase != TouchPhase.Canceled;
        }
        public static bool GetMouseButtonDown(int button)
        {
            if (mouseHeld[button] && Time.frameCount == mouseChangedAt[button] + 1) return true;
            if (button != 0 || !simulateMouseWithTouches) return false;
            Touch[] t = touches;
            return t.Length > 0 && t[0].phase == TouchPhase.Began;
        }

        // ---- keys and buttons ----
        public static bool GetKey(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return GetMouseButton(key - KeyCode.Mouse0);
            bool v; return keys.TryGetValue(key, out v) && v;
        }
        public static bool GetKeyDown(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return GetMouseButtonDown(key - KeyCode.Mouse0);
            int at; return GetKey(key) && keysChangedAt.TryGetValue(key, out at) && Time.frameCount == at + 1;
        }

        // The default virtual buttons: Fire1/2/3 are the mouse buttons, Submit is Return, Cancel is Escape, Jump is Space.
        public static bool GetButtonDown(string buttonName) { KeyCode k = ButtonKey(buttonName); return k != KeyCode.None && GetKeyDown(k); }
        /// <summary>
        /// Each virtual button maps to one key here, whereas Unity's default input settings also
        /// bind a second key or joystick button to most of these names, such as left Ctrl for
        /// Fire1.
        /// </summary>
        static KeyCode ButtonKey(string name)
        {
            switch (name)
            {
                case "Fire1": return KeyCode.Mouse0;
                case "Fire2": return KeyCode.Mouse1;
                case "Fire3": return KeyCode.Mouse2;
                case "Submit": return KeyCode.Return;
                case "Cancel": return KeyCode.Escape;
                case "Jump": return KeyCode.Space;
                default: throw new ArgumentException("Input Button " + name + " is not setup.");
            }
        }
    }
}
