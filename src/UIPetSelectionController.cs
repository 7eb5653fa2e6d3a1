/*
 * Drives one slot in a pet selection strip, building its view from a prefab in Awake and wiring
 * the view's button to OnClick. StartRefresh draws petDetail's icon and evolution stars. For an
 * empty slot it falls back to the virtual StartReset, so subclasses can change the empty look.
 * SacrificePet animates the avatar into toPanel, which must be set first.
 */
using System;
using UnityEngine;

public class UIPetSelectionController : MonoBehaviour
{
    [Header("[Setup]")]
    public UIPetSelection prefabSelectionView;

    [Header("[Debug]")]
    public RectTransform toPanel;
    public UIPetSelection selectionView;
    public PetDetail petDetailMain, petDetail;
    public Action<PetDetail> callbackOnClick;

    public void Awake()
    {
        selectionView = (UIPetSelection)Instantiate(prefabSelectionView, transform, false);

        //Attach callback event
        var onClick = selectionView.button.onClick;
        onClick.AddListener(OnClick);
        // onClick is the same event object, so this assignment leaves the listener in place.
        selectionView.button.onClick = onClick;
    }
    public void OnDestroy()
    {
        //De attach callback event
        var onClick = selectionView.button.onClick;
        // This clears every listener on the view's button, not only the one added in Awake.
        onClick.RemoveAllListeners();
        selectionView.button.onClick = onClick;
    }

    public void OnClick()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1);
        // Reports the slot's selected pet, not petDetailMain, and the value may be null for an
        // empty slot.
        if (callbackOnClick != null) callbackOnClick(petDetail);
    }

    public virtual void StartReset()
    {
        selectionView.starList.gameObject.SetActive(false);
        selectionView.imageAvatar.enabled = false;
        selectionView.imageIcon.enabled = false;
        selectionView.textStar.enabled = false;
        selectionView.imageAvatar.enabled = false;
        // Colour, position and scale are restored here because SacrificePet fades, moves and
        // shrinks the avatar.
        selectionView.imageAvatar.color = SmartTween.GetImageColor(selectionView.imageAvatar);
        selectionView.imageAvatar.rectTransform.localPosition = Vector2.zero;
        selectionView.imageAvatar.rectTransform.localScale = new Vector3(1, 1, 1);
    }
    public virtual void StartRefresh()
    {
        if (petDetail == null || petDetail.GetCurrentModelInfo() == null)
        {
            StartReset();
            return;
        }

        ModelInfo modelInfo = petDetail.GetCurrentModelInfo();
        selectionView.imageAvatar.enabled = true;
        selectionView.imageIcon.enabled = false;
        selectionView.textStar.enabled = false;
        selectionView.imageAvatar.sprite = petDetail.GetCurrentModelInfo().icon;
        selectionView.imageAvatar.color = Color.white;
        selectionView.starList.gameObject.SetActive(true);
        selectionView.starList.amount = petDetail.levelEvolution;
        selectionView.starList.StartRefresh();
    }

    public void StartSacrificePet()
    {
        StartCoroutine(SacrificePet());
    }
    public System.Collections.IEnumerator SacrificePet()
    {

        float duration = 0.2f;
        selectionView.starList.gameObject.SetActive(false);
        selectionView.imageIcon.enabled = false;

        var moveImageToAvatar = SmartTween.TweenWorldPositionXY(selectionView.imageAvatar.transform);
        // Targets the world position of toPanel, raised by 0.1 on Y.
        moveImageToAvatar.toValue = toPanel.position + new Vector3(0, 0.1f);
        moveImageToAvatar.duration = duration;
        moveImageToAvatar.StartCoroutine(this);

        var fadeImage = SmartTween.TweenAlpha(selectionView.imageAvatar);
        fadeImage.toValue = 0;
        fadeImage.duration = duration;
        fadeImage.StartCoroutine(this);

        var scaleImageDown = SmartTween.TweenScaleXY(selectionView.imageAvatar.transform);
        scaleImageDown.toValue = new Vector2(0.1f, 0.1f);
        scaleImageDown.duration = duration;
        scaleImageDown.StartCoroutine(this);

        // Move, fade and shrink all last 0.2 s. The coroutine ends only when
        // SmartTween.RunParallel over the three completes, and the list controller waits on this.
        yield return SmartTween.RunParallel(moveImageToAvatar, fadeImage, scaleImageDown).StartCoroutine(this);
    }
}
