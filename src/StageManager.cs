/*
 * Holds an area's stage toggles and finds the current stage: the one after the last cleared stage,
 * or the last in the list when none matches. Init selects that stage and routes every stage's
 * click to this manager's callbacks.onClick. Refresh starts a star recolor on every stage, with
 * unearned stars drawn grey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageManager : MonoBehaviour
{
    public Image imageArea;
    public ToggleGroup toggleGroup;
    public List<StageController> listStage;

    public class Callbacks
    {
        public System.Action<StageInfo> onClick;
    }

    public Callbacks callbacks = new Callbacks();

    public void OnClick(StageInfo stage)
    {
        if (callbacks.onClick != null)
        {
            callbacks.onClick(stage);
        }
    }

    public StageController GetStageLast()
    {
        // Looks for the stage whose id equals lastClearedStageId + 1; with 4 cleared, this is
        // stage id 5.
        var stage = listStage.Find(item => item.stageInfo.id.Equals(DataManager.Instance.storyModeData.lastClearedStageId + 1));
        if (stage == null)
            stage = listStage [listStage.Count - 1];
        var index = listStage.IndexOf (stage);
        for (int i = 0; i < listStage.Count; i++)
        {
            // Only stages up to and including the current one can be selected; with index 2,
            // stages 0 to 2 are interactable.
            listStage [i].toggle.interactable = i <= index;
        }
        return stage;
    }
    public class CommandInit
    {
        public IEnumerator GetRoutine(StageManager target)
        {
            var stage = target.GetStageLast ();
            stage.toggle.isOn = true;
            target.listStage.ForEach (item => item.callbacks.onClick = target.OnClick);
            yield break;
        }
    }

    public class CommandRefresh
    {
        public IEnumerator GetRoutine(StageManager target)
        {
            StageController.CommandRefresh cmdRefresh = new StageController.CommandRefresh();
            // Grey is applied to all stars first, and earned stars are then reset to white.
            cmdRefresh.color = new Color (0.5f, 0.5f, 0.5f);
            for (int i = 0; i < target.listStage.Count; i++)
            {
                var item = target.listStage [i];
                // Each recolor runs on the manager and is not awaited; one command object is
                // shared, because it only reads its color.
                target.StartCoroutine(cmdRefresh.GetRoutine (item));
            }
            yield break;
        }
    }
}
