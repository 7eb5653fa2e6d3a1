/*
 * Wave step that adds its dialogue mission to DataManager's mission data and finishes within the
 * same call, with no waiting; Retreat finishes without adding it.
 */
using UnityEngine;
using System;

public class DialogItemAdderController : MonoBehaviour, IWaveController
{
    private Action<IWaveController>     onFinished;
    public DialogueMission              dialogueMission;

    public Action<IWaveController> OnFinished { get { return onFinished; } set { onFinished = value; } }

    public void Install(int level, int index)
    {

    }
    public void Install(int level, int index, DialogueMission dialogueMission)
    {
        this.dialogueMission = dialogueMission;
    }
    public void Run()
    {
        // Added before onFinished runs, so listeners see the mission already stored.
        DataManager.Instance.missionData.AddNewDialogueMission(dialogueMission);
        if (onFinished != null)
        {
            onFinished(this);
        }
        SelfDestroy();
    }
    public void Retreat()
    {
        if (onFinished != null)
        {
            onFinished(this);
        }
        SelfDestroy();
    }
    void SelfDestroy()
    {
        // Only deactivates the object; it is not destroyed.
        gameObject.SetActive(false);
    }
}
