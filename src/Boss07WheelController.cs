/*
 * Spins a wheel underling about Z in a fixed-step coroutine. StartRotate stops the stored
 * CoroutineController before starting another, so spins started through it do not stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss07WheelController : IBossUnderlingController
{
    [Header("[Setup]")]
    public Boss07WheelObject viewObject;
    
    [Header("[Debug]")] 
    public CoroutineController behaviorRotate;
    
    #region Command

    public Coroutine StartRotate(float rotationSpeed)
    {
        if (behaviorRotate != null)
        {
            StopRotate();
        }

        return StartCoroutine(behaviorRotate = new CoroutineController(Rotate(rotationSpeed)));
    }
    public void StopRotate()
    {
        if (behaviorRotate != null)
        {
            behaviorRotate.Stop();
        }
    }
    public IEnumerator Rotate(float rotationSpeed)
    {
        while (true)
        {
            // rotationSpeed is in degrees scaled by fixedDeltaTime each fixed step; a negative
            // value spins the wheel the other way.
            transform.Rotate(0, 0, rotationSpeed * fixedDeltaTime);
            yield return Yielders.FixedUpdate;
        }
    }
    #endregion
}
