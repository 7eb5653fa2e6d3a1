/*
 * The screen that lists dungeon events and leads to an event leaderboard. Awake keeps the first
 * instance as the static instance, destroys later copies, and links the back and enter callbacks.
 * Showing registers the back key, resets the cards, and flags an empty list, then shows the panel
 * and the list in order. Choosing an event hides the panel and opens a leaderboard created on
 * first use. The leaderboard's onBack reopens this screen with the same callbackOnBack.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DungeonEventPanelController : MonoBehaviour
{
    public EventLeaderboardController eventLeaderboardPrefab;
    public static DungeonEventPanelController instance;

    [Header("Setup")]
    public DungeonEventListController dungeonEventListController;
    public EventPanel eventPanel;
    public Text txtListEmpty;

    [Header("Debug")]
    public System.Action callbackOnBack;

    private EventLeaderboardController _eventLeaderboard;
    public EventLeaderboardController eventLeaderboard
    {
        get
        {
            // Created on first access and left inactive until Show is called on it.
            if (_eventLeaderboard == null)
            {
                _eventLeaderboard = Instantiate(eventLeaderboardPrefab);
                _eventLeaderboard.gameObject.SetActive(false);
            }
            return _eventLeaderboard;
        }
    }

    protected void Awake()
    {
        if (DungeonEventPanelController.instance != null)
        { Destroy(gameObject); return; }

        instance = this;
        eventPanel.callbackOnClickBack = OnClickButtonBack;
        dungeonEventListController.callbackOnClickEnter = OnClickButtonEnter;
        eventPanel.gameObject.SetActive(false);
    }

    public void OnClickButtonBack()
    {
        StartHide();
    }

    public void OnClickButtonEnter(DungeonEventData selectedDungeon)
    {
        StartShowDungeonLeaderboard(selectedDungeon);
    }

    public Coroutine StartShow(Action newCallbackOnBack)
    {
        gameObject.SetActive(true);
        PressBackKeyController.instance.RegisterNewCallback(OnClickButtonBack);
        return StartCoroutine(Show(newCallbackOnBack));
    }

    public IEnumerator Show(Action newCallbackOnBack)
    {
        callbackOnBack = newCallbackOnBack;
        dungeonEventListController.StartInit();
        // A null or empty list turns the empty-list text on. Nothing here turns it off again.
        if (DataManager.Instance.listDungeonEventData == null || DataManager.Instance.listDungeonEventData.Count == 0)
        {
            txtListEmpty.gameObject.SetActive(true);
        }
        yield return eventPanel.StartShow();
        yield return dungeonEventListController.StartShow(DataManager.Instance.listDungeonEventData);
    }

    public Coroutine StartHide()
    {
        gameObject.SetActive(true);
        // Removes the back-key callback that StartShow registered, keeping the registrations
        // paired.
        PressBackKeyController.instance.RemoveCurrentCallback();
        return StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        // The caller's back callback runs before the hide animation starts, not after it.
        if (callbackOnBack != null) { callbackOnBack(); }
        yield return eventPanel.StartHide();
        // Once the hide tween finishes, any coroutine still running on this controller is stopped.
        StopAllCoroutines();
    }



    public Coroutine StartShowDungeonLeaderboard(DungeonEventData selectedDungeon)
    {
        gameObject.SetActive(true);
        return StartCoroutine(ShowDungeonLeaderboard(selectedDungeon));
    }

    public IEnumerator ShowDungeonLeaderboard(DungeonEventData selectedDungeonEventData)
    {
        yield return eventPanel.StartHide();
        eventLeaderboard.onBack = () =>
        {
            // Reopening goes through StartShow, so the back key is registered again and the list
            // is rebuilt.
            StartShow(callbackOnBack);
        };
        eventLeaderboard.Show(selectedDungeonEventData);
    }
}
