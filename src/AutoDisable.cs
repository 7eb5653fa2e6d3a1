/*
 * Starts a coroutine that yields Yielders.Get(time), then deactivates this GameObject.
 */
using System.Collections;
using UnityEngine;

public class AutoDisable : MonoBehaviour {
    public float time = 1f;
    private void Start() {
        // Start runs once per component, so re-enabling the object later won't restart this timer.
        StartCoroutine(Disable());
    }
    IEnumerator Disable() {
        yield return Yielders.Get(time);
        gameObject.SetActive(false);
    }
}
