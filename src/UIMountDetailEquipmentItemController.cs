/*
 * Shows one equipment slot of a mount, with an item icon and a row of rarity stars, or a type
 * placeholder when the slot is empty, and animates it in, out or across a change of item. Callers
 * set or pass an EquipmentItemData, and StartRefresh, StartShow, StartHide and StartSwitch all
 * redraw from that one field. The animations run SmartTween on this transform and on canvasGroup.
 * A click plays the UI button sound and passes the current data to callbackOnClick.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ST;
using I2.Loc;

public class UIMountDetailEquipmentItemController : MonoBehaviour
{
    #region DATA
    [Header("[Setup]")]
    public Image imageIcon;
    [UnityEngine.Serialization.FormerlySerializedAs("defaultIcon")] public Image imageType;
    /// <summary>
    /// Star objects in order; StartRefresh lights the first rarity+1 of them.
    /// </summary>
    public GameObject[] stars;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// callbackOnClick is set by the owning panel and receives this slot's data, which is null for
    /// an empty slot.
    /// </summary>
    [Header("[Debug]")]
    public System.Action<EquipmentItemData> callbackOnClick;
    public EquipmentItemData equipmentData;
    #endregion
    #region METHODS
    public void OnClick()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1);

        if (callbackOnClick != null)
            callbackOnClick(equipmentData);
    }

    /// <summary>
    /// Empty-slot look: hides the icon, shows the type placeholder and turns off every star.
    /// </summary>
    public void StartReset()
    {
        imageIcon.enabled = false;
        imageType.enabled = true;

        for (int i = 0; i < stars.Length; i++)
            stars[i].SetActive(false);
    }

    public void StartRefresh()
    {
        if (equipmentData == null)
        {
            StartReset();
            return;
        }

        // A star is lit when its index is at most the rarity value, so rarity 0 lights one star
        // and rarity 2 lights stars 0, 1 and 2.
        for (int i = 0; i < stars.Length; i++)
            stars[i].SetActive(i <= (int)equipmentData.rarity);

        ItemInfo itemData = equipmentData.myInfo;
        imageIcon.sprite = itemData.icon;
        // Icon and placeholder are toggled as a pair so that only one of them shows.
        imageIcon.enabled = true;
        imageType.enabled = false;
    }

    public Coroutine StartShow(EquipmentItemData equipmentData)
    {
        return StartCoroutine(Show(equipmentData));
    }

    protected IEnumerator Show(EquipmentItemData equipmentData)
    {
        this.equipmentData = equipmentData;

        StartRefresh();

        // Grows from zero scale and fades in from alpha 0, both over 0.4 seconds and run together;
        // only the start values are set here.
        SmartTweenScaleXY zoom = SmartTween.TweenScaleXY(transform);
        zoom.fromValue = new Vector2(0, 0);
        zoom.duration = 0.4f;

        SmartTweenCanvasGroupAlpha fade = SmartTween.TweenAlpha(canvasGroup);
        fade.fromValue = 0;
        fade.duration = 0.4f;

        yield return SmartTween.RunParallel(zoom, fade)
            .StartCoroutine(this);
    }

    public Coroutine StartHide()
    {
        return StartCoroutine(Hide());
    }

    protected IEnumerator Hide()
    {
        // Mirror of Show: shrinks toward zero scale and fades to alpha 0 together in 0.4 seconds,
        // leaving the data and images unchanged.
        SmartTweenScaleXY zoom = SmartTween.TweenScaleXY(transform);
        zoom.toValue = new Vector2(0, 0);
        zoom.duration = 0.4f;

        SmartTweenCanvasGroupAlpha fade = SmartTween.TweenAlpha(canvasGroup);
        fade.toValue = 0;
        fade.duration = 0.4f;

        yield return SmartTween.RunParallel(zoom, fade)
            .StartCoroutine(this);
    }

    public Coroutine StartSwitch(EquipmentItemData equipmentData)
    {
        return StartCoroutine(Switch(equipmentData));
    }

    protected IEnumerator Switch(EquipmentItemData equipmentData)
    {
        // The field changes now, but the images are redrawn only after the fade-out, so the old
        // item stays visible while it fades.
        this.equipmentData = equipmentData;

        // Pulses up to 1.1 scale while fading out over 0.2 seconds, then the reversed tweens bring
        // scale and alpha back.
        SmartTweenScaleXY zoomIn = SmartTween.TweenScaleXY(transform)
            .SmoothIn();
        zoomIn.toValue = new Vector2(1.1f, 1.1f);
        zoomIn.duration = 0.2f;

        SmartTweenScaleXY zoomOut = zoomIn.Reverse
            .SmoothOut();

        SmartTweenCanvasGroupAlpha fadeOut = SmartTween.TweenAlpha(canvasGroup)
            .SmoothIn();
        fadeOut.toValue = 0;
        fadeOut.duration = 0.2f;

        SmartTweenCanvasGroupAlpha fadeIn = fadeOut.Reverse
            .SmoothOut();

        yield return SmartTween.RunParallel(zoomIn, fadeOut)
            .ResetRoutine();

        // The content is swapped here, between the two halves, while the slot is faded out.
        StartReset();
        StartRefresh();

        yield return SmartTween.RunParallel(zoomOut, fadeIn)
            .ResetRoutine();
    }

    #endregion
}
