/*
 * Waits by real time, so Time.timeScale has no effect; a delay of zero or less ends without
 * yielding.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtilities
{
    public static IEnumerator WaitForRealTime(float delay)
    {
        float endTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
    }
}
