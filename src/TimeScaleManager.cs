/*
 * Wraps Unity's Time.timeScale and keeps a stored scale and a tween handle; Load and Reset drop
 * the handle and set both scales back to 1.
 */
using UnityEngine;

public static class TimeScaleManager
{
    public static float currenTimeScale = 1f;
    public static LTDescr tweenTime;

    public static float timeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    public static void Load()
    {
        Reset();
    }

    public static void Reset()
    {
        tweenTime = null;
        currenTimeScale = 1f;
        timeScale = 1f;
    }
}
