/*
 * Drives one mount item's selection animation. A click is forwarded upward with this item as
 * argument, StartSelect lifts the avatar and then floats it in an endless loop, and StartUnselect
 * lands it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChooseQuadeviaSelectionItemController : MonoBehaviour
{
    [Header("[Setup]")]
    public PanelChooseQuadeviaSelectionItem chooseQuadeviaSelectionItemPanel;

    public IMountInfo.MountType mountType;

    public System.Action<ChooseQuadeviaSelectionItemController> callbackOnClick;

    public void Awake()
    {
        chooseQuadeviaSelectionItemPanel.callbackOnClickSelect = OnClickSelect;
    }

    public void OnClickSelect()
    {
        if (callbackOnClick != null) {
            callbackOnClick(this);
        }
    }

    public Coroutine StartSelect() 
    {
        // Stopping both this object's and the panel's coroutines ends any running lift, float loop
        // or landing, since the panel runs the tweens itself.
        StopAllCoroutines();
        chooseQuadeviaSelectionItemPanel.StopAllCoroutines();

        return StartCoroutine(Select());
    }

    public IEnumerator Select() 
    {
        yield return null;
        yield return chooseQuadeviaSelectionItemPanel.StartFly();
        ST.SmartTween.SaveLocalPosition(chooseQuadeviaSelectionItemPanel.imageAvatar.transform);

        // This loop runs until StartSelect or StartUnselect stops it; each pass is one float
        // cycle.
        while(true) {
            yield return chooseQuadeviaSelectionItemPanel.StartFloat();
        }
    }

    public Coroutine StartUnselect()
    {
        StopAllCoroutines();
        chooseQuadeviaSelectionItemPanel.StopAllCoroutines();

        return StartCoroutine(Unselect());
    }

    public IEnumerator Unselect() 
    {
        yield return null;
        ST.SmartTween.SaveLocalPosition(chooseQuadeviaSelectionItemPanel.imageAvatar.transform);
        yield return chooseQuadeviaSelectionItemPanel.StartLand();
        yield return null;
    }
}
