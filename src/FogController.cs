/*
 * Fades out a fog effect: Stop sets the particle emission rate to zero so no new particles appear,
 * then a coroutine waits two seconds and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogController : MonoBehaviour
{
    public ParticleSystem myParticleSystem;

    private IEnumerator actionStop;
    private void Awake()
    {
    }
    public void Stop()
    {
        // The handle is never reset, so after the first call every later Stop returns here without
        // doing anything.
        if (actionStop != null) return;

        if (myParticleSystem != null)
        {
            var emission = myParticleSystem.emission;
            emission.rate = new ParticleSystem.MinMaxCurve(0);
        }

        actionStop = DoActionWaitAndHideObj();
        StartCoroutine(actionStop);
    }
    private IEnumerator DoActionWaitAndHideObj()
    {
        // The two-second wait gives particles already emitted time to play out before the object
        // is hidden.
        yield return Yielders.Get(2f);
        gameObject.SetActive(false);
    }
}
