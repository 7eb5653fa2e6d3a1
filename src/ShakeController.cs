/*
 * Shakes the object by moving its local position to a random offset within shakeIntensity each
 * frame until timeShake runs out, then restores the position it had when the shake began. A call
 * made while a shake is running extends that shake instead of restarting it: time and intensity
 * become the larger of the old and new values.
 */
using System.Collections;
using UnityEngine;

public class ShakeController : MonoBehaviour
{
    private Vector3 originalLocalPosition;
    private IEnumerator actionShake;
    private float timeShake;
    private float shakeIntensity;

    public void SetUpShakeWorldPoint(float _timeShake, float _shakeIntensity)
    {
        if (actionShake != null)
        {
            timeShake = Mathf.Max(timeShake, _timeShake);
            shakeIntensity = Mathf.Max(shakeIntensity, _shakeIntensity);
            return;
        }

        timeShake = _timeShake;
        shakeIntensity = _shakeIntensity;
        // Captured only when no shake is running, so a call during a shake never records a
        // displaced position as home.
        originalLocalPosition = transform.localPosition;
        actionShake = DoActionShake();
        StartCoroutine(actionShake);
    }

    IEnumerator DoActionShake()
    {
        while (timeShake > 0)
        {
            Vector2 _offset = Random.insideUnitCircle * shakeIntensity;
            transform.localPosition = originalLocalPosition + new Vector3(_offset.x, _offset.y, 0);
            yield return null;
            // Decremented after the frame, so any positive time shows at least one shaken frame;
            // 0.5 s at 60 fps lasts about 30 frames.
            timeShake -= Time.deltaTime;
        }

        transform.localPosition = originalLocalPosition;
        actionShake = null;
    }

    void OnDisable()
    {
        // Puts the object back and clears the handle so the next call starts a new shake.
        if (actionShake != null)
        {
            transform.localPosition = originalLocalPosition;
            actionShake = null;
        }
    }
}
