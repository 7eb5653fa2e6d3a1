/*
 * Displays one pet slot, left or right, with avatar, shadow, element icon, level, name, evolution
 * stars and a change button. Refresh either clears or fills the slot from data.petDetail. It picks
 * the button's sprite and localized label from two facts: whether the slot is empty and whether
 * behaviorChange is set. Awake records the resting panel position, scale, alpha and avatar
 * position in data, and the nested command coroutines animate relative to those values. Clicks
 * reach owners through two callbacks that receive this slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIPetUsingController : MonoBehaviour
{
    [Header("[Setup]")]
    public RectTransform panelMain;
    public Image imageAvatar;
    public Image imageShadow;
    public Image imageElement;
    public Image imageView;
    public Sprite spriteWater;
    public Sprite spriteFire;
    public Sprite spriteLeaf;
    public Text textLevel;
    public Text textName;
    public CanvasGroup canvasGroup;
    public UIStarList groupStar;
    public TextButton buttonChange;
    public Sprite spriteButtonSelect;
    public Sprite spriteButtonRemove;
    public Sprite spriteButtonChange;

    [Header("[Debug]")]
    public Side side;
    public Coroutine behaviorChange;
    public Action<UIPetUsingController> callbackOnClickView;
    public Action<UIPetUsingController> callbackOnClickChange;
    public Data data;

    /// <summary>
    /// CommandTransition looks up panelMain and canvasGroup in these dictionaries, so it relies on
    /// this Awake having run on the slot first.
    /// </summary>
    void Awake()
    {
        data.dictPosition[panelMain] = panelMain.anchoredPosition;
        data.dictScale[panelMain] = panelMain.localScale;
        data.dictAlpha[canvasGroup] = canvasGroup.alpha;
        data.avatarPosition = imageAvatar.rectTransform.anchoredPosition;
    }

    public void OnReset()
    {
        imageAvatar.enabled = false;
        imageShadow.enabled = false;
        imageElement.enabled = false;
        imageView.enabled = false;
        textLevel.text = string.Empty;
        textName.text = string.Empty;
        textLevel.gameObject.SetActive(false);
        groupStar.amount = 0;
        groupStar.StartRefresh();
    }
    public void Refresh()
    {
        var petDetail = data.petDetail;
        // isEmpty is recomputed on every refresh and drives the button label below.
        data.isEmpty = petDetail == null;
        if (data.isEmpty)
        {
            OnReset();
        }

        // A detail lacking model or pet info is not treated as empty. In that case the slot keeps
        // whatever it last showed, while the button still reads Change or Remove.
        if (petDetail != null && petDetail.GetCurrentModelInfo() != null && petDetail.myInfo != null)
        {
            var modelInfo = petDetail.GetCurrentModelInfo();
            var petInfo = petDetail.myInfo;
            var evolution = petDetail.levelEvolution;
            groupStar.amount = evolution;
            groupStar.StartRefresh();

            imageAvatar.enabled = true;
            imageShadow.enabled = true;
            imageElement.enabled = true;
            imageView.enabled = true;

            imageAvatar.sprite = modelInfo.modelSprite;
            textLevel.text = String.Format(LocalizationManager.GetTermTranslation("MountPetDetail/LVPet"), petDetail.level);
            textName.text = petInfo.petName;
            textLevel.gameObject.SetActive(true);
            
            var value = imageAvatar.rectTransform.localScale;
            // Avatar and shadow grow with evolution: level 0 gives 0.7, and level 5 gives 1.0.
            value.x = 0.7f + petDetail.levelEvolution*0.06f;
            value.y = 0.7f + petDetail.levelEvolution*0.06f;
            imageAvatar.rectTransform.localScale = value;
            imageShadow.rectTransform.localScale = value;
            
            // A value matching none of these cases leaves the previous sprite in place.
            switch (petDetail.element)
            {
                case ICharacterController.Element.fire:
                    imageElement.sprite = spriteFire;
                    break;
                case ICharacterController.Element.water:
                    imageElement.sprite = spriteWater;
                    break;
                case ICharacterController.Element.wood:
                    imageElement.sprite = spriteLeaf;
                    break;
                case ICharacterController.Element.unknown:
                    imageElement.sprite = null;
                    break;
            }
        }

        // When not changing, an empty slot shows Select and a filled one shows Change. While
        // changing, the remove sprite is used, labelled Cancel when empty and Remove when filled.
        if (behaviorChange == null)
        {
            if (data.isEmpty)
            {
                buttonChange.image.sprite = spriteButtonSelect;
                buttonChange.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Select");
            }
            else
            {
                buttonChange.image.sprite = spriteButtonChange;
                buttonChange.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Change");
            }
        }
        else
        {
            buttonChange.image.sprite = spriteButtonRemove;
            if (data.isEmpty)
            {
                buttonChange.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Cancel");
            }
            else
            {
                buttonChange.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Remove");
            }
        }
    }
    public void OnClickView()
    {
        if (callbackOnClickView != null)
        {
            callbackOnClickView.Invoke(this);
        }
    }
    public void OnClickButonChange()
    {
        if (callbackOnClickChange != null)
        {
            callbackOnClickChange.Invoke(this);
        }
    }
    /// <summary>
    /// Storing the coroutine in behaviorChange is what switches Refresh to the Cancel and Remove
    /// labels.
    /// </summary>
    public Coroutine StartChange()
    {
        return behaviorChange = StartCoroutine(Change());
    }
    /// <summary>
    /// behaviorChange is cleared before refreshing, so the button returns to Select or Change.
    /// </summary>
    public void StopChange()
    {
        if (behaviorChange != null)
        {
            StopCoroutine(behaviorChange);
            behaviorChange = null;
            Refresh();
        }
    }
    /// <summary>
    /// Waits one frame, then refreshes while behaviorChange is already set. behaviorChange is not
    /// cleared when this ends; only StopChange clears it.
    /// </summary>
    public IEnumerator Change()
    {
        yield return null;
        Refresh();
    }
    public enum Side
    {
        Left, Right
    }
    /// <summary>
    /// Builds an endless ping-pong of the avatar between two offsets from its recorded resting
    /// position. The shadow fades from full alpha to a quarter as the avatar moves, and a null
    /// offset means the resting position itself.
    /// </summary>
    [Serializable]
    public class CommandAnimate
    {
        public Vector2? fromPosition;
        public Vector2? toPosition;
        public float duration;
        /// <summary>
        /// Direction of travel. It is kept on the command, so a later routine starts in whichever
        /// direction the last one ended.
        /// </summary>
        public float sign = 1.0f;

        public IEnumerator GetRoutine(UIPetUsingController target)
        {
            var data = target.data;
            var imageAvatar = target.imageAvatar;
            var imageShadow = target.imageShadow;

            var fromPosition = this.fromPosition == null ? data.avatarPosition : data.avatarPosition + this.fromPosition.Value;
            var toPosition = this.toPosition == null ? data.avatarPosition : data.avatarPosition + this.toPosition.Value;
            var position = (Vector2)target.transform.localPosition;
            var color = imageShadow.color;
            var t = 0.0f;
            while (true)
            {
                t += sign * Time.smoothDeltaTime / duration;
                // t is not clamped, so it overshoots 0 or 1 by one step before turning back.
                // SmoothStep clamps its own input, so the pose holds at the end for that frame.
                // Example: with duration 1, t climbs to just over 1, then falls.
                if (t < 0 || t > 1.0f)
                {
                    sign = -sign;
                }

                position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
                position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
                imageAvatar.rectTransform.anchoredPosition = position;
                color.a = Mathf.SmoothStep(1.0f, 0.25f, t);
                imageShadow.color = color;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Builds a one-shot tween of panelMain's anchored position and scale and of the canvas group
    /// alpha. Position values are offsets from the resting position recorded in Awake, while scale
    /// and alpha are absolute. Any null end uses the recorded resting value.
    /// </summary>
    [Serializable]
    public class CommandTransition
    {
        public Vector2? fromPosition;
        public Vector2? toPosition;
        public Vector2? fromScale;
        public Vector2? toScale;
        public float? fromAlpha;
        public float? toAlpha;
        public float duration;

        public IEnumerator GetRoutine(UIPetUsingController target)
        {
            var data = target.data;
            var panel = target.panelMain;
            var canvasGroup = target.canvasGroup;

            // The nullable fields are overwritten with resolved values, so after a run
            // fromPosition and toPosition hold absolute positions. Example: resting (0, 100) with
            // offset (-300, 0) gives (-300, 100).
            fromPosition = fromPosition == null ? data.dictPosition[panel] : data.dictPosition[panel] + fromPosition.Value;
            toPosition = toPosition == null ? data.dictPosition[panel] : data.dictPosition[panel] + toPosition.Value;
            fromScale = fromScale == null ? (Vector2?)data.dictScale[panel] : fromScale.Value;
            toScale = toScale == null ? (Vector2?)data.dictScale[panel] : toScale.Value;
            fromAlpha = fromAlpha == null ? (float?)data.dictAlpha[canvasGroup] : fromAlpha.Value;
            toAlpha = toAlpha == null ? (float?)data.dictAlpha[canvasGroup] : toAlpha.Value;

            var position = (Vector2)target.transform.localPosition;
            var scale = (Vector2)panel.localScale;
            float alpha = target.canvasGroup.alpha;
            float t = 0.0f;
            while (t < 1)
            {
                // SmoothStep clamps t, so the final frame lands exactly on every target.
                t += Time.smoothDeltaTime / duration;
                position.x = Mathf.SmoothStep(fromPosition.Value.x, toPosition.Value.x, t);
                position.y = Mathf.SmoothStep(fromPosition.Value.y, toPosition.Value.y, t);
                panel.anchoredPosition = position;
                scale.x = Mathf.SmoothStep(fromScale.Value.x, toScale.Value.x, t);
                scale.y = Mathf.SmoothStep(fromScale.Value.y, toScale.Value.y, t);
                panel.localScale = scale;
                alpha = Mathf.SmoothStep(fromAlpha.Value, toAlpha.Value, t);
                canvasGroup.alpha = alpha;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Per-slot state: the pet shown, plus the resting values captured in Awake that the command
    /// classes animate around.
    /// </summary>
    [Serializable]
    public class Data
    {
        public PetDetail petDetail;
        public Vector2 avatarPosition;
        public bool isEmpty = true;
        [SerializeField]
        public Dictionary<RectTransform, Vector2> dictPosition = new Dictionary<RectTransform, Vector2>();
        [SerializeField]
        public Dictionary<RectTransform, Vector2> dictScale = new Dictionary<RectTransform, Vector2>();
        [SerializeField]
        public Dictionary<CanvasGroup, float> dictAlpha = new Dictionary<CanvasGroup, float>();
    }
}
