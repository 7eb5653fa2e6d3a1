/*
 * One card in the dungeon event list. StartInit links the panel's enter button so it passes the
 * held DungeonEventData up through callbackOnClickEnter, then hides the card. StartShow assigns
 * the data, fills the texts and background, and plays the panel's show tween. It also starts a
 * once-per-second loop that recalculates keys, updates the status and time text and the enter
 * button, and ends once the event is no longer active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonEventItemController : MonoBehaviour
{
    [Header("Setup")]
    public DungeonEventItemPanel dungeonEventItemPanel;

    [Header("Debug")]
    public DungeonEventData dungeonEventData;
    public Action<DungeonEventData> callbackOnClickEnter;

    public void OnClickEnter()
    {
        if (callbackOnClickEnter != null) { callbackOnClickEnter(dungeonEventData); }
    }

    public void StartInit()
    {
        dungeonEventItemPanel.callbackOnClickEnter = OnClickEnter;
        dungeonEventItemPanel.StartInit();
        gameObject.SetActive(false);
    }

    public void StartRefresh()
    {
        dungeonEventItemPanel.textName.text = dungeonEventData.myName;
        dungeonEventItemPanel.imageBackground.sprite = dungeonEventData.spriteBg;
        dungeonEventItemPanel.textDescription.text = dungeonEventData.mySlogan;
        StartRefreshTime();
        StartRefreshButton();
    }

    public void StartRefreshTime()
    {
        dungeonEventItemPanel.textKey.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/EventTicket"), dungeonEventData.currentKey, dungeonEventData.maxCurrentKey);
        // Three states are possible: closed, coming soon with a countdown to timeToActive, or open
        // with a countdown to timeToInActive. For example, 1 day 2 h 5 min left passes 1, 2, 5 to
        // the format.
        if (dungeonEventData.isStillActive == false)
        {
            dungeonEventItemPanel.textStatus.text = I2.Loc.LocalizationManager.GetTermTranslation("UI/Closed").ToUpper();
            dungeonEventItemPanel.textTime.text = I2.Loc.LocalizationManager.GetTermTranslation("UI/EventDungeon_Closed").ToUpper();
        }
        else if (dungeonEventData.hasStarted == false)
        {
            TimeSpan timeLeft = dungeonEventData.timeToActive.Subtract(DateTime.Now);
            dungeonEventItemPanel.textStatus.text = I2.Loc.LocalizationManager.GetTermTranslation("UI/EventDungeon_ComingSoon").ToUpper();
            dungeonEventItemPanel.textTime.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/OpenIn"), timeLeft.Days, timeLeft.Hours, timeLeft.Minutes);
        }
        else
        {
            TimeSpan timeLeft = dungeonEventData.timeToInActive.Subtract(DateTime.Now);
            dungeonEventItemPanel.textStatus.text = I2.Loc.LocalizationManager.GetTermTranslation("UI/Opening").ToUpper();
            dungeonEventItemPanel.textTime.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/CloseIn"), timeLeft.Days, timeLeft.Hours, timeLeft.Minutes);
        }
    }

    public void StartRefreshButton()
    {
        // Entering is allowed only while the event is both active and started.
        if (dungeonEventData.isStillActive && dungeonEventData.hasStarted)
        {
            dungeonEventItemPanel.buttonEnter.interactable = true;
        }
        else
        {
            dungeonEventItemPanel.buttonEnter.interactable = false;
        }
    }

    public void StartShow(DungeonEventData newDungeonEventData)
    {
        gameObject.SetActive(true);
        dungeonEventData = newDungeonEventData;
        StartRefresh();
        dungeonEventItemPanel.StartShow();
        StartUpdateTime();
    }

    public Coroutine StartUpdateTime()
    {
        gameObject.SetActive(true);
        return StartCoroutine(UpdateTime());
    }

    public IEnumerator UpdateTime()
    {
        while (true)
        {
            dungeonEventData.RecalculateEventKey();
            StartRefreshButton();
            StartRefreshTime();
            // The break comes after the refresh, so the closed text and the disabled button are
            // shown before the loop stops.
            if (dungeonEventData.isStillActive == false)
            {
                break;
            }
            yield return Yielders.Get(1f);
        }
    }
}
