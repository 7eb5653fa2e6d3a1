/*
 * Shows the unused-equipment count and slot limit on the expand-slots button and forwards its
 * click. StartShow grows it in along X over 0.4 seconds. Change collapses it along Y in 0.1
 * seconds, updates the text while it is collapsed, then plays the tween in reverse to reopen it.
 */
using System.Collections;
using System.Collections.Generic;
using ST;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentScrollviewExpandController : MonoBehaviour
{
    public Text textItemAmount;
    public Text textItemLimit;

    public System.Action callbackOnClickExpand;

    public void OnClickButton()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1f);
        if (callbackOnClickExpand != null)
        {
            callbackOnClickExpand();
        }
    }

    public Coroutine StartRefresh()
    {
        // The texts read as "7 " and "/ 20" for seven unused items and a limit of twenty.
        this.textItemAmount.text = string.Format("{0} ", DataManager.Instance.inventoryData.totalEquipmentsNotUsed);
        this.textItemLimit.text = string.Format("/ {0}", DataManager.Instance.inventoryData.limitEquipmentSlot);
        return null;
    }

    public Coroutine StartShow()
    {
        this.gameObject.SetActive(true);

        StartRefresh();

        var tweenScale = SmartTween.TweenScaleX(this.transform);
        tweenScale.fromValue = 0;
        tweenScale.duration = 0.4f;

        return tweenScale.StartCoroutine(this);
    }

    public Coroutine StartChange()
    {
        this.gameObject.SetActive(true);
        return StartCoroutine(Change());
    }

    public IEnumerator Change()
    {
        var tweenScale = SmartTween.TweenScaleY(this.transform);
        tweenScale.toValue = 0;
        tweenScale.duration = 0.1f;
        yield return tweenScale.ResetRoutine();

        // StartRefresh returns null, so this yield waits one frame before reopening.
        yield return StartRefresh();

        yield return tweenScale.Reverse.ResetRoutine();
    }
}
