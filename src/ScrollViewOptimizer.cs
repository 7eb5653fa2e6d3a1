/*
 * Virtualizes a vertical list: a small pool of row instances is moved over a content rect sized
 * for every item, and onItemChange asks the listener to fill a row whenever its index changes.
 * BeginUpdate must be called with the list size before rows appear. LateUpdate then rebinds rows
 * each frame as content scrolls, and raises onRefreshTriggered once when content is pulled down
 * past pullToRefreshDistance, not again until FinishRefresh is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollViewOptimizer : MonoBehaviour
{
    [Serializable]
    public class ItemChangeEvent : UnityEvent<RectTransform, int> { }

    [Serializable]
    public class Data
    {
        public int listSize;
    }

    public ScrollRect scrollRect;
    public RectTransform itemPrefab;
    public float cellHeight = 100f;
    public float spacing;
    public float pullToRefreshDistance = 100f;
    public ItemChangeEvent onItemChange = new ItemChangeEvent();

    [NonSerialized]
    public Action onRefreshTriggered;
    [NonSerialized]
    public Data data = new Data();

    private readonly List<RectTransform> rows = new List<RectTransform>();
    private readonly List<int> rowIndexes = new List<int>();
    private bool isRefreshing;

    public float contentHeight
    {
        get { return data.listSize * (cellHeight + spacing); }
    }

    public void BeginUpdate(int listSize)
    {
        data.listSize = listSize;
        RectTransform content = scrollRect.content;
        Vector2 size = content.sizeDelta;
        size.y = contentHeight;
        content.sizeDelta = size;

        float viewHeight = ((RectTransform)scrollRect.transform).rect.height;
        // Makes enough rows to cover the view plus one partly shown row. A 450 high view with 100
        // cells and 10 spacing needs ceil(450 / 110) + 1 = 6. With no measured height yet, one row
        // per item is made.
        int visibleCount = viewHeight > 0f ? Mathf.CeilToInt(viewHeight / (cellHeight + spacing)) + 1 : listSize;
        int rowCount = Mathf.Min(listSize, visibleCount);
        while (rows.Count < rowCount && itemPrefab != null)
        {
            RectTransform row = Instantiate(itemPrefab, content, false);
            rows.Add(row);
            rowIndexes.Add(-1);
        }
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].gameObject.SetActive(i < rowCount);
            // Setting every index to -1 forces UpdateRows to rebind all active rows, so new data
            // reaches rows even at unchanged positions.
            rowIndexes[i] = -1;
        }
        UpdateRows();
    }

    public IEnumerator BeginUpdateRoutine(int listSize)
    {
        BeginUpdate(listSize);
        yield return null;
    }

    public void FinishRefresh()
    {
        isRefreshing = false;
    }

    void UpdateRows()
    {
        int activeCount = Mathf.Min(rows.Count, data.listSize);
        while (activeCount > 0 && !rows[activeCount - 1].gameObject.activeSelf) activeCount--;
        float rowHeight = cellHeight + spacing;
        // Rows form a consecutive run starting at first, clamped so the run ends at the last item.
        // With 20 items, 6 rows and content at y 350, first is floor(350 / 110) = 3, and it never
        // goes above 14.
        int first = Mathf.Clamp(Mathf.FloorToInt(scrollRect.content.anchoredPosition.y / rowHeight), 0, Mathf.Max(0, data.listSize - activeCount));
        for (int i = 0; i < activeCount; i++)
        {
            int index = first + i;
            if (rowIndexes[i] == index)
            {
                continue;
            }
            rowIndexes[i] = index;
            rows[i].anchoredPosition = new Vector2(rows[i].anchoredPosition.x, -index * rowHeight);
            onItemChange.Invoke(rows[i], index);
        }
    }

    void LateUpdate()
    {
        if (scrollRect == null || scrollRect.content == null)
        {
            return;
        }
        UpdateRows();
        if (!isRefreshing && onRefreshTriggered != null && scrollRect.content.anchoredPosition.y < -pullToRefreshDistance)
        {
            isRefreshing = true;
            onRefreshTriggered();
        }
    }
}
