/*
 * Animation-driven view for the fifth boss. Its Start methods fire Animator triggers and store the
 * running coroutine, and the controller waits for those fields to return to null. OnShoot and
 * OnLiberate forward animation moments to the callbacks, and the Finish methods clear the stored
 * coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boss05Object : MonoBehaviour
{
    [Header("[Setup]")]
    public Animator mecanim;
    public ParticleSystem particleCharge;
    public Transform holderGun;

    [Header("[Debug]")]
    public Action callbackOnShoot;
    public Action callbackOnLiberate;
    public Coroutine behaviorShoot = null;
    public Coroutine behaviorIdle = null;
    public Coroutine behaviorCharge = null;

    #region MonoBehaviour methods
    public void Start()
    {
        particleCharge.gameObject.SetActive(false);
    }
    #endregion

    #region Custom methods
    public Coroutine StartShoot()
    {
        // Shoot never ends on its own; behaviorShoot stays set until OnFinishShoot stops it, which
        // ends the controller's WaitUntil.
        return behaviorShoot = StartCoroutine(Shoot());
    }

    public IEnumerator Shoot()
    {
        mecanim.SetTrigger("Shoot");
        while (true)
        {
            yield return null;
        }
    }

    public void OnShoot()
    {
        if (callbackOnShoot != null)
        {
            callbackOnShoot.Invoke();
        }
    }

    public void OnFinishShoot()
    {
        if (behaviorShoot != null)
        {
            StopCoroutine(behaviorShoot);
            behaviorShoot = null;
        }
    }

    public Coroutine StartIdle()
    {
        return behaviorIdle = StartCoroutine(Idle());
    }

    public IEnumerator Idle()
    {
        mecanim.SetTrigger("Idle");
        yield return null;
    }

    public Coroutine StartCharge()
    {
        // Charge ends after one frame, but behaviorCharge keeps the handle until OnFinishCharge
        // clears it.
        return behaviorCharge = StartCoroutine(Charge());
    }

    public IEnumerator Charge()
    {
        mecanim.SetTrigger("Charge");
        yield return null;
    }

    public void OnLiberate()
    {
        if (callbackOnLiberate != null) { callbackOnLiberate.Invoke(); }
        particleCharge.Stop(true);
    }

    public void OnFinishCharge()
    {
        if (behaviorCharge != null)
        {
            StopCoroutine(behaviorCharge);
            behaviorCharge = null;
        }
    }

    public void StartFlip()
    {
        Vector3 scale = transform.localScale;
        // Negating x mirrors the view, for example a scale x of 1 becomes -1, and 1 again on the
        // next call.
        scale.x *= -1;
        transform.localScale = scale;
    }
    #endregion
}
