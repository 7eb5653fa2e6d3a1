// A stand-in for Unity UI Extensions: turns off the scroll view's items that are scrolled well out of sight.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class UI_ScrollRectOcclusion : MonoBehaviour
    {
        ScrollRect scrollRect;
        readonly List<RectTransform> items = new List<RectTransform>();

        public void Init()
        {
            scrollRect = GetComponent<ScrollRect>();
            if (scrollRect == null || scrollRect.content == null) return;
            items.Clear();
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                var item = scrollRect.content.GetChild(i) as RectTransform;
                if (item != null) items.Add(item);
            }
            scrollRect.onValueChanged.AddListener(OnScroll);
        }

        // An item stays on while it is within one item's size of the view.
        void OnScroll(Vector2 position)
        {
            Rect view = ((RectTransform)scrollRect.transform).rect;
            foreach (RectTransform item in items)
            {
                if (item == null) continue;
                Vector3 p = scrollRect.transform.InverseTransformPoint(item.position);
                Rect r = item.rect;
                bool visible = true;
                if (scrollRect.horizontal) visible &= p.x > view.xMin - 1.5f * r.width && p.x < view.xMax + 1.5f * r.width;
                if (scrollRect.vertical) visible &= p.y > view.yMin - 1.5f * r.height && p.y < view.yMax + 1.5f * r.height;
                if (item.gameObject.activeSelf != visible) item.gameObject.SetActive(visible);
            }
        }
    }
}
