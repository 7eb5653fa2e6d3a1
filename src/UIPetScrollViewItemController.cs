/*
 * Draws one pet slot: level, avatar, evolution stars, element frame and the new and lock markers,
 * or a blank slot when there is no pet. Show and Change both set petDetail and call StartRefresh
 * to redraw, each wrapped in a scale tween. Show uses a staggered grow along X, while Change uses
 * a quick Y collapse and re-expand. Clicks play the UI sound and forward petDetail through
 * callbackOnClickPet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPetScrollViewItemController : MonoBehaviour
{
    public Text textLevel;
    public Image imageAvatar, imageFrame, imageNew, imageLock;
    public Button button;
    public RectTransform panelBody;
    public UIStarList groupStar;
    public Sprite spriteLeaf, spriteWater, spriteFire;

    public PetDetail petDetail;
    public Coroutine behaviorShake;
    public Action<PetDetail> callbackOnClickPet;

    public CanvasGroup canvasGroup;

    public void Awake()
    {
        SmartTween.SaveScale(transform);
    }
    public void OnClick()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1);
        if (callbackOnClickPet != null) callbackOnClickPet(petDetail);
    }

    public Coroutine StartShake()
    {
        return null;
    }
    public void StopShake()
    {
        if (behaviorShake != null)
        {
            panelBody.localPosition = Vector2.zero;
            panelBody.localEulerAngles = Vector3.zero;
        }
        behaviorShake = null;
    }
    private void OnDestroy()
    {
        // Badges are hidden only while the main menu instance exists when this slot is destroyed.
        if (MainMenuScreenController.instance != null)
            MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel(button.transform as RectTransform);
    }
    public void StartReset()
    {
        imageNew.enabled = false;
        imageAvatar.enabled = false;
        groupStar.gameObject.SetActive(false);
        imageFrame.enabled = false;
        imageLock.enabled = false;

        textLevel.text = string.Empty;
    }
    /// <summary>
    /// The slot is also reset when the pet has no current model info, since the avatar icon comes
    /// from it.
    /// </summary>
    public void StartRefresh()
    {
        if (petDetail == null || petDetail.GetCurrentModelInfo() == null)
        {
            StartReset();
            return;
        }

        imageNew.enabled = petDetail.isNew;

        ModelInfo modelInfo = petDetail.GetCurrentModelInfo();

        groupStar.gameObject.SetActive(true);
        imageAvatar.enabled = true;
        imageAvatar.sprite = petDetail.GetCurrentModelInfo().icon;
        // Two-digit padding: level 7 shows as 07, while level 123 shows as 123.
        textLevel.text = string.Format("{0:00}", petDetail.level);
        imageLock.enabled = petDetail.isLocked;

        int level = petDetail.levelEvolution;
        groupStar.amount = level;
        groupStar.StartRefresh();

        //disable button if pet is on Battle Team
        bool petIsOnBattleList = (petDetail == DataManager.Instance.petData.currentPetOnLeftDetail || petDetail == DataManager.Instance.petData.currentPetOnRightDetail);
        // The setter runs only when the state must change. Pets in either battle slot become
        // unclickable, and all others become clickable.
        if (button.IsInteractable() == petIsOnBattleList)
            button.interactable = !petIsOnBattleList;

        //Frame
        imageFrame.enabled = true;

        Sprite frameSprite = null;
        // Fire, water and wood each pick their sprite. Any other element leaves the frame enabled
        // with no sprite.
        switch (petDetail.element)
        {
            case ICharacterController.Element.fire: frameSprite = spriteFire; break;
            case ICharacterController.Element.water: frameSprite = spriteWater; break;
            case ICharacterController.Element.wood: frameSprite = spriteLeaf; break;
            default: frameSprite = null; break;
        }

        imageFrame.sprite = frameSprite;

    }

    public Coroutine StartShow(PetDetail petDetail, float delay)
    {
        // Stopping first keeps an earlier Show or Change from tweening the same transform at the
        // same time.
        StopAllCoroutines();
        return StartCoroutine(Show(petDetail, delay));
    }
    public System.Collections.IEnumerator Show(PetDetail newPetDetail, float delay)
    {
        petDetail = newPetDetail;
        var tweenScale = SmartTween.TweenScaleX(transform);
        tweenScale.fromValue = 0;
        tweenScale.duration = 0.4f;
        // Content is redrawn before the tween, so the slot grows in already showing the new pet.
        // The delay staggers the slots in a row.
        StartRefresh();
        tweenScale.Ready();
        yield return Yielders.Get(delay);
        yield return tweenScale.StartCoroutine(this);
    }

    public Coroutine StartChange(PetDetail newPetDetail)
    {
        StopAllCoroutines();
        return StartCoroutine(Change(newPetDetail));
    }
    public System.Collections.IEnumerator Change(PetDetail newPetDetail)
    {
        petDetail = newPetDetail;
        var tweenAlpha = SmartTween.TweenScaleY(canvasGroup.transform);
        tweenAlpha.toValue = 0;
        tweenAlpha.duration = 0.1f;
        // The slot collapses to zero height over 0.1 s, is redrawn while hidden, and is then
        // restored by the reversed tween.
        yield return tweenAlpha.ResetRoutine();
        StartRefresh();
        yield return tweenAlpha.Reverse.ResetRoutine();
    }
}
