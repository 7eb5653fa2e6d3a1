/*
 * While enabled, keeps the trail particles' start rotation in step with the parent's z rotation on
 * every physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailParticleOfBulletController : MonoBehaviour
{
    public ParticleSystem myTrail;
    public Transform parent;
    private void OnEnable()
    {
        StartCoroutine(DoActionCheckTrail());
    }

    IEnumerator DoActionCheckTrail()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            if (myTrail.isPlaying)
            {
                // 0.017453292 converts degrees to radians, then the sign is flipped, e.g. 90°
                // gives about -1.5708.
                myTrail.startRotation = parent.rotation.eulerAngles.z * -1 * 0.017453292f;
            }
        }
    }
}
