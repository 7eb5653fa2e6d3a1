/*
 * Gives a boss unit two behaviours. Follow copies a target transform's position every fixed step
 * until the coroutine is stopped, and StartAnimate spins both gear sprites by rotateSpeed times
 * the given time step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06Unit : MonoBehaviour
{
    public List<SpriteRenderer> listRenderer;
    public SpriteRenderer rendererGearA;
    public SpriteRenderer rendererGearB;

    public float rotateSpeed;

    // ---------------------------------------------

    public Coroutine StartFollow(Transform targetTransform)
    {
        gameObject.SetActive(true);

        return StartCoroutine(Follow(targetTransform));
    }

    public IEnumerator Follow(Transform targetTransform)
    {
        while (true)
        {
            transform.position = targetTransform.position;

            yield return Yielders.FixedUpdate;
        }
    }

    public Coroutine StartAnimate(float deltaTime)
    {
        rendererGearA.transform.Rotate(new Vector3(0, 0, rotateSpeed * deltaTime), Space.Self);
        rendererGearB.transform.Rotate(new Vector3(0, 0, rotateSpeed * deltaTime), Space.Self);

        // The rotation is applied immediately during the call and nothing is started, so callers
        // receive null instead of a coroutine.
        return null;
    }
}
