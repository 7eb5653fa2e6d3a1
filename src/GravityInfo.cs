/*
 * Magnet settings with a coroutine. SetMagnet sets canMagnet, then counts fixed steps up to
 * timeMagnet seconds and ends early if ResetData clears the flag. Running out of time leaves
 * canMagnet true.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GravityInfo
{
    public Transform center;
    public float speedMagnet = 3f;
    public float timeMagnet = 1f;

    [System.NonSerialized] public bool canMagnet;

    public IEnumerator SetMagnet()
    {
        canMagnet = true;
        float _time = 0;
        while (_time < timeMagnet && canMagnet)
        {
            yield return Yielders.FixedUpdate;
            _time += Time.fixedDeltaTime;
        }
    }

    public void ResetData()
    {
        canMagnet = false;
    }
}
