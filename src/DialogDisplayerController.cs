/*
 * Wave step that shows a dialogue list and then reports completion. Run activates the object and
 * starts a coroutine that waits on DialogueManager.ShowDialogueList, then calls onFinished and
 * deactivates. Retreat skips the dialogue and reports completion at once.
 */
using UnityEngine;
using System.Collections;
using System;

public class DialogDisplayerController : MonoBehaviour, IWaveController
{
    private Action<IWaveController> onFinished;
    public DataDialogueList         dialogue;

    public Action<IWaveController> OnFinished { get { return onFinished; } set { onFinished = value; } }

    /// <summary>
    /// Does nothing; the dialogue comes from the three-argument overload or from the Inspector
    /// field.
    /// </summary>
    public void Install(int level, int index)
    {

    }
    public void Install(int level, int index, DataDialogueList dialogue)
    {
        this.dialogue = dialogue;
    }
    public void Run()
    {
        gameObject.SetActive(true);
        StartCoroutine(coroutineShowDialog());
    }
    IEnumerator coroutineShowDialog()
    {
        yield return DialogueManager.ShowDialogueList(dialogue);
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
        // Only deactivates the object and does not destroy it; deactivation also stops coroutines
        // started on this component.
        gameObject.SetActive(false);
    }
}
