/*
 * Scroll view that recycles a fixed set of item objects. It sizes the content for the full item
 * count but creates only enough items to cover the viewport plus one. Each frame it maps them to
 * the indexes under the scroll position, calling the callback only for items whose index changed.
 * StartShow and StartChange run the same setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptimizedScrollRect : ScrollRect
{
    public LayoutElement prefabItem;
    public bool isAutoUpdate = true;
    public List<GameObject> listItem = new List<GameObject>();

    [NonSerialized]
    private Action<GameObject, int> onUpdateItem;
    [NonSerialized]
    private readonly List<int> itemIndexes = new List<int>();
    [NonSerialized]
    private int amount;

    /// <summary>
    /// Row height: the prefab's preferred height, otherwise its rect height, otherwise 100.
    /// </summary>
    float itemHeight
    {
        get
        {
            if (prefabItem == null)
            {
                return 100f;
            }
            if (prefabItem.preferredHeight > 0f)
            {
                return prefabItem.preferredHeight;
            }
            RectTransform rect = (RectTransform)prefabItem.transform;
            return rect.rect.height > 0f ? rect.rect.height : 100f;
        }
    }

    public void StartShow(int newAmount, Action<GameObject, int> onShowItem)
    {
        Setup(newAmount, onShowItem);
    }

    public void StartChange(int newAmount, Action<GameObject, int> onChangeItem)
    {
        Setup(newAmount, onChangeItem);
    }

    void Setup(int newAmount, Action<GameObject, int> callback)
    {
        amount = newAmount;
        onUpdateItem = callback;
        if (content != null)
        {
            Vector2 size = content.sizeDelta;
            size.y = amount * itemHeight;
            content.sizeDelta = size;
        }

        RectTransform view = viewport != null ? viewport : (RectTransform)transform;
        // A viewport of 450 with rows of 100 needs ceil(4.5) + 1 = 6 items. A zero-height viewport
        // creates one item per entry.
        int itemCount = view.rect.height > 0f ? Mathf.CeilToInt(view.rect.height / itemHeight) + 1 : amount;
        // The item list only grows; a smaller later amount keeps the extra objects.
        while (listItem.Count < itemCount && prefabItem != null)
        {
            GameObject item = Instantiate(prefabItem.gameObject, content != null ? content : transform, false);
            listItem.Add(item);
        }
        // Every slot is marked -1 so that the next update rebinds all of them.
        itemIndexes.Clear();
        for (int i = 0; i < listItem.Count; i++)
        {
            itemIndexes.Add(-1);
        }
        UpdateItems();
    }

    void UpdateItems()
    {
        int first = 0;
        if (content != null && listItem.Count > 0)
        {
            // The first visible row comes from the content scroll, clamped so the items never run
            // past the end. For example, offset 350, rows of 100, 20 entries and 6 items give
            // first 3, and the value stops at 14.
            first = Mathf.Clamp(Mathf.FloorToInt(content.anchoredPosition.y / itemHeight), 0, Mathf.Max(0, amount - listItem.Count));
        }
        for (int i = 0; i < listItem.Count; i++)
        {
            int index = first + i;
            if (itemIndexes[i] == index)
            {
                continue;
            }
            itemIndexes[i] = index;
            RectTransform rect = (RectTransform)listItem[i].transform;
            // Rows stack downward from the top at negative y.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -index * itemHeight);
            if (onUpdateItem != null)
            {
                onUpdateItem(listItem[i], index);
            }
        }
    }

    void Update()
    {
        if (isAutoUpdate && onUpdateItem != null)
        {
            UpdateItems();
        }
    }
}
