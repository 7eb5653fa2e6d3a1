/*
 * Invokes onBecameVisible when Unity reports that this object's renderer became visible to a
 * camera; the CheckBecameVisible coroutine instead polls each frame and fires the callback once
 * when the y position drops below 5.12.
 */
using UnityEngine;

public class ActivatorController : MonoBehaviour {

    public System.Action onBecameVisible;

    void OnEnable()
    {
    }

    System.Collections.IEnumerator CheckBecameVisible()
    {
        while (true)
        {
            if (transform.position.y < 5.12f)
            {
                if (onBecameVisible != null)
                    onBecameVisible();
                break;
            }
            yield return null;
        }
        yield return null;
    }

    void OnBecameVisible()
    {
        if (onBecameVisible != null)
            onBecameVisible();
    }
}
