/*
 * Draws one inventory cell: an equipment icon, frame, rarity stars, item type badge and new
 * marker, or a blank, unclickable cell when its data is null. StartShow and StartChange run a
 * coroutine that stores the new data, redraws through StartRefresh and plays a scale tween. The
 * row controller sets alpha to zero before calling them, and both coroutines set it back to one.
 */
using System.Collections;
using System.Collections.Generic;
using ST;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class EquipmentScrollviewItemController : MonoBehaviour
{
    [FormerlySerializedAs("icon")]
    public Image imageIcon;

    public Image imageFrame;
    public Image imageNew;
    public Image imageType;
    public Button button;
    public Sprite spriteWeaponType;
    public Sprite spriteNecklaceType;
    public Sprite spriteRingType;

    public GameObject starContainer;
    /// <summary>
    /// Star objects in order; StartRefresh shows the first rarity+1 of them.
    /// </summary>
    public List<GameObject> stars;

    /// <summary>
    /// Item in this cell, or null for an empty cell.
    /// </summary>
    public EquipmentItemData equipmentData;
    public CanvasGroup canvasGroup;

    #region Callback

    public System.Action<EquipmentItemData> callbackOnClick;

    #endregion Callback

    public void OnClick()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1f);
        // Null data is ignored here, matching the non-interactable button that StartReset leaves
        // on empty cells.
        if (callbackOnClick != null && equipmentData != null)
        {
            callbackOnClick(this.equipmentData);
        }
    }

    public void StartReset()
    {
        this.imageIcon.enabled = false;
        this.imageFrame.enabled = false;
        this.starContainer.gameObject.SetActive(false);
        this.button.interactable = false;
        this.imageNew.enabled = false;
        this.imageType.enabled = false;
    }

    public void StartRefresh()
    {
        // Null data turns off every visual and the button, giving an empty slot.
        if (equipmentData == null)
        {
            StartReset();
            return;
        }
        this.imageIcon.enabled = true;
        this.imageFrame.enabled = true;
        this.starContainer.gameObject.SetActive(true);
        this.imageNew.enabled = equipmentData.isNew;
        this.button.interactable = true;
        this.imageType.enabled = true;

        this.imageIcon.sprite = this.equipmentData.myInfo.icon;

        for (int i = 0; i < this.stars.Count; i++)
        {
            // Rarity 0 shows one star; rarity 3 shows four.
            this.stars[i].SetActive(i < ((int) equipmentData.rarity + 1));
        }

        // Weapons get the weapon badge, Clothes the necklace badge, and every other type the ring
        // badge.
        if (equipmentData.myInfo.ItemType == ItemType.Weapon)
        {
            this.imageType.sprite = this.spriteWeaponType;
        }
        else if (equipmentData.myInfo.ItemType == ItemType.Clothes)
        {
            this.imageType.sprite = this.spriteNecklaceType;
        }
        else
        {
            this.imageType.sprite = this.spriteRingType;
        }
    }

    public Coroutine StartShow(EquipmentItemData dataNew, float delay)
    {
        this.gameObject.SetActive(true);
        // Stopping earlier coroutines keeps an unfinished show tween from running alongside the
        // new one.
        StopAllCoroutines();
        return StartCoroutine(Show(dataNew, delay));
    }

    public IEnumerator Show(EquipmentItemData dataNew, float delay)
    {
        this.equipmentData = dataNew;
        this.canvasGroup.alpha = 1;
        var tweenScale = SmartTween.TweenScaleX(this.transform);
        tweenScale.fromValue = 0;
        tweenScale.duration = 0.4f;
        StartRefresh();
        tweenScale.Ready();
        // The delay comes from the row, 0.2 seconds times the cell's position by default, so the
        // cells appear one after another.
        yield return Yielders.Get(delay);
        yield return tweenScale.StartCoroutine(this);
    }

    public Coroutine StartChange(EquipmentItemData dataNew)
    {
        this.gameObject.SetActive(true);
        return StartCoroutine(Change(dataNew));
    }

    public IEnumerator Change(EquipmentItemData dataNew)
    {
        this.equipmentData = dataNew;
        StartRefresh();
        this.canvasGroup.alpha = 1;

        var tweenScale = SmartTween.TweenScaleY(this.transform);
        tweenScale.toValue = 0;
        tweenScale.duration = 0.1f;
        yield return tweenScale.ResetRoutine();

        // Redraws once the cell is fully collapsed, then reopens it with the reversed tween.
        StartRefresh();

        yield return tweenScale.Reverse.ResetRoutine();
    }
}
