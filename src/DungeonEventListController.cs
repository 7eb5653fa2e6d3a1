/*
 * Fills a scroll view with cards for a list of events. Existing controllers are reused, and more
 * are instantiated from the prefab under the scroll content only when the list is longer. Cards
 * appear one after another with delay seconds between them, and each card's enter click is passed
 * up through callbackOnClickEnter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonEventListController : MonoBehaviour
{
    [Header("Setup")]
    public DungeonEventItemController prefabItemController;
    public ScrollRect scrollview;

    [Header("Debug")]
    public List<DungeonEventData> listDungeonEventData;
    public List<DungeonEventItemController> listItemController;
    public Action<DungeonEventData> callbackOnClickEnter;
    public float delay = 0.2f;

    public void OnClickButtonEnter(DungeonEventData selectedDungeonEventData)
    {
        if (callbackOnClickEnter != null) { callbackOnClickEnter(selectedDungeonEventData); }
    }

    public DungeonEventItemController CreateItemController()
    {
        DungeonEventItemController itemController = Instantiate(prefabItemController);
        itemController.transform.SetParent(scrollview.content, false);
        itemController.callbackOnClickEnter = OnClickButtonEnter;
        itemController.StartInit();
        return itemController;
    }

    /// <summary>
    /// Resets every pooled card to hidden. Cards beyond the new list's length therefore stay hidden
    /// after Show.
    /// </summary>
    public void StartInit()
    {
        for (int i = 0; i < listItemController.Count; i++)
        {
            listItemController[i].StartInit();
        }
    }

    public Coroutine StartShow(List<DungeonEventData> newListEventData)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show(newListEventData));
    }

    public IEnumerator Show(List<DungeonEventData> newListEventData)
    {
        listDungeonEventData = newListEventData;
        for (int i = 0; i < listDungeonEventData.Count; i++)
        {
            // For example, with 3 pooled controllers and 5 events, indices 3 and 4 create new
            // cards.
            if (i >= listItemController.Count)
            {
                listItemController.Add(CreateItemController());
            }

            DungeonEventItemController itemController = listItemController[i];
            itemController.StartShow(listDungeonEventData[i]);
            yield return Yielders.Get(delay);
        }
        yield return null;
    }
}
