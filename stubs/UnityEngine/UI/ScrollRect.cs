// A stand-in for the Unity engine: ScrollRect keeps its content and moves it to the normalized position asked for.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] Vector3 m_PrevPosition;
        [NonSerialized] Rect m_PrevContentRect;
        [NonSerialized] bool m_HasPrev;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>
        /// This stub only stores velocity, and zeroes it when a normalized position is set; Unity's
        /// ScrollRect also moves the content by it each frame when inertia is on and updates it
        /// while dragging.
        /// </summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }


        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // The content's rectangle in the view's space, as Unity measures it.
        bool GetBounds(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            contentMin = contentSize = viewMin = viewSize = 0f;
            RectTransform view = viewRect;
            if (m_Content == null || view == null) return false;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (Vector3 c in corners)
            {
                float v = view.InverseTransformPoint(c)[axis];
                min = Mathf.Min(min, v);
                max = Mathf.Max(max, v);
            }
            Rect r = view.rect;
            contentMin = min;
            contentSize = max - min;
            viewMin = axis == 0 ? r.xMin : r.yMin;
            viewSize = axis == 0 ? r.width : r.height;
            return true;
        }

        float GetNormalizedPosition(int axis)
        {
            float contentMin, contentSize, viewMin, viewSize;
            if (!GetBounds(axis, out contentMin, out contentSize, out viewMin, out viewSize)) return 0f;
            float hiddenLength = contentSize - viewSize;
            if (hiddenLength <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hiddenLength;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            float contentMin, contentSize, viewMin, viewSize;
            if (!GetBounds(axis, out contentMin, out contentSize, out viewMin, out viewSize)) return;
            float hiddenLength = contentSize - viewSize;
            float contentBoundsMinPosition = viewMin - value * hiddenLength;
            Vector3 localPosition = m_Content.localPosition;
            float newLocalPosition = localPosition[axis] + contentBoundsMinPosition - contentMin;
            if (Mathf.Abs(localPosition[axis] - newLocalPosition) > 0.01f)
            {
                localPosition[axis] = newLocalPosition;
                m_Content.localPosition = localPosition;
                m_Velocity[axis] = 0f;
            }
        }

        // Reports a moved or resized content once a frame, as Unity does.
        void LateUpdate()
        {
            if (m_Content == null) return;
            Vector3 position = m_Content.localPosition;
            Rect contentRect = m_Content.rect;
            // This stub compares only the content's local position and rect; Unity's ScrollRect
            // also compares the view's bounds, and its LateUpdate also applies elasticity and
            // clamping and updates the scrollbars.
            if (m_HasPrev && (position != m_PrevPosition || contentRect != m_PrevContentRect))
                m_OnValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = position;
            m_PrevContentRect = contentRect;
            m_HasPrev = true;
        }
    }
}
