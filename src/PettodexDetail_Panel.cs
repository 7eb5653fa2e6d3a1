/*
 * Holds the detail card's images, texts and canvas group, plus a tween that eases the group's
 * alpha to a target over a duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PettodexDetail_Panel : MonoBehaviour
{
    public Image imagePetCard;
    public Image imagePetAvatar;
    public Image imagePetElemental;
    public Image imageSkillIcon;
    public Text textPetName;
    public Text textPetDescription;
    public Text textSkillName;
    public Text textSkillDescription;
    public CanvasGroup canvasGroup;

    public IEnumerator TweenCanvasGroupAlpha(CanvasGroup targetComponent, float toValue, float tweenDuration)
    {
        float fromValue = targetComponent.alpha;
        float value = fromValue;
        float t = 0;
        while (t < 1.0f)
        {
            // SmoothStep clamps t, so the last step lands on toValue even when t passes 1. A 0.2 s
            // fade runs about 12 frames at 60 fps.
            t += Time.smoothDeltaTime / tweenDuration;
            targetComponent.alpha = Mathf.SmoothStep(fromValue, toValue, t);
            yield return 0;
        }
    }
}
