/*
 * Holds the list's scroll rect and a tween that eases a component's local y position to a target
 * over a duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PettodexList_Panel : MonoBehaviour
{
    public OptimizedScrollRect scrollrectPetList;

    public IEnumerator TweenLocalPosition(Component targetComponent, Vector2 toLocalPosition, float tweenDuration)
    {
        Vector3 fromPosition = targetComponent.transform.localPosition;
        Vector3 localPosition = fromPosition;
        float t = 0;
        while (t < 1.0f)
        {
            t += Time.smoothDeltaTime / tweenDuration;
            // Only y is taken from the target; x and z stay at their starting values.
            localPosition.y = Mathf.SmoothStep(fromPosition.y, toLocalPosition.y, t);
            targetComponent.transform.localPosition = localPosition;
            yield return 0;
        }
    }
}
