// A stand-in for Unity UI Extensions: a horizontal scroll view that snaps its content to whole pages.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    // Asked before the view moves to a page; a page it refuses is not shown.
    public interface HorizontalScrollSnapDelegate
    {
        bool ShouldMoveToPage(int pageNumber);
    }

    public class HorizontalScrollSnap : MonoBehaviour
    {
        [NonSerialized] public HorizontalScrollSnapDelegate del;
        // Raised when a drag or the paging buttons change the page; the stand-in has no drag or paging buttons.
        [NonSerialized] public Action<int> OnScreenChangedByDragging;
        [NonSerialized] public Action<int> OnScreenChangedByButton;

        RectTransform container;
        readonly List<Vector3> positions = new List<Vector3>();
        bool lerp;
        Vector3 lerpTarget;

        // Lays the content's children out side by side, one page wide each, and notes where each page shows.
        public void Init()
        {
            container = GetComponent<ScrollRect>().content;
            positions.Clear();
            if (container == null) return;
            Vector2 size = ((RectTransform)transform).rect.size;
            Vector3 start = container.localPosition;
            for (int i = 0; i < container.childCount; i++)
            {
                var child = container.GetChild(i) as RectTransform;
                if (child != null)
                {
                    child.anchoredPosition = new Vector2(i * size.x, 0f);
                    child.sizeDelta = size;
                }
                positions.Add(start - new Vector3(i * size.x, 0f, 0f));
            }
            lerp = false;
        }

        public void GoToScreen(int screenIndex, bool animated = true)
        {
            if (screenIndex < 0 || screenIndex >= positions.Count) return;
            if (del != null && !del.ShouldMoveToPage(screenIndex)) return;
            lerpTarget = positions[screenIndex];
            lerp = animated;
            if (!animated) container.localPosition = lerpTarget;
        }

        void Update()
        {
            if (!lerp || container == null) return;
            container.localPosition = Vector3.Lerp(container.localPosition, lerpTarget, 7.5f * Time.deltaTime);
            if (Vector3.Distance(container.localPosition, lerpTarget) < 0.005f)
            {
                container.localPosition = lerpTarget;
                lerp = false;
            }
        }
    }
}
