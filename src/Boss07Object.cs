/*
 * Wraps the boss Animator so that boss logic can play an animation and wait for it in a coroutine.
 * Each animation coroutine stores the caller's mid-animation callback, sets an Animator trigger or
 * bool, installs a private finish callback that sets a local flag, and waits until that flag is
 * true. The public On methods are the other half: each only invokes its matching private callback.
 * A waiting coroutine therefore finishes only when the corresponding On method is called, and
 * waits forever if it never is. The remaining methods show or hide the ball objects, fire the idle
 * trigger and mirror the boss.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boss07Object : MonoBehaviour
{
    [Space]
    public Animator animator;
    public Transform holdBall;
    public Transform groupBall1;
    public Transform groupBall2;
    public Transform groupBall3;
    public Transform groupBall4;
    public Transform holdBallGlow;
    public Transform holdLaser;
    
    [Header("[Debug]")]
    private Action callbackOnSummonBall;
    private Action callbackOnSummonBunny;
    private Action callbackOnSummonBunny2Sides;
    private Action callbackOnShootBunny;
    private Action callbackOnShootLaser;
    private Action callbackOnEndShootLaser;
    
    private Action callbackOnFinishSummonBunny;
    private Action callbackOnFinishSummonBunny2Sides;
    private Action callbackOnFinishShootBunny;
    private Action callbackOnFinishBeginSummonBall;
    private Action callbackOnFinishBeginFlashEyes;
    private Action callbackOnFinishEndFlashEyes;
    private Action callbackOnFinishCastShootLaser;

    [Header("[Setup]")] 
    public string triggerSummonBall = "SummonBall";
    public string triggerSummonBunny1Side = "SummonBunny1Side";
    public string triggerSummonBunny2Sides = "SummonBunny2Sides";
    public string triggerShootBunny = "ShootBunny";
    public string triggerIdle = "Idle";
    public string triggerCastShootLaser = "ShootLaserCast";


    /// <summary>
    /// Unlike the triggers above, these bools stay set, so each Begin coroutine that sets one needs
    /// the matching End coroutine to clear it.
    /// </summary>
    public string boolChargeLaser = "ChargeLaser";
    public string boolShootLaser = "ShootLaser";


    #region Command

    /// <summary>
    /// Each On method below does nothing while its callback is unset. The mid-animation callbacks
    /// stay assigned after their coroutine ends, so a later call reruns the last callback given.
    /// </summary>
    public void OnSummonBalls()
    {
        if (callbackOnSummonBall != null)
        {
            callbackOnSummonBall();
        }
    }
    public void OnSummonBunny()
    {
        if (callbackOnSummonBunny != null)
        {
            callbackOnSummonBunny();
        }
    }
    public void OnSummonBunnny2Sides()
    {
        if (callbackOnSummonBunny2Sides != null)
        {
            callbackOnSummonBunny2Sides();
        }
    }
    public void OnShootBunny()
    {
        if (callbackOnShootBunny != null)
        {
            callbackOnShootBunny();
        }
    }
    public void OnShootLaser()
    {
        if (callbackOnShootLaser != null)
        {
            callbackOnShootLaser();
        }
    }

    /// <summary>
    /// Several On methods feed callbacks with different names. This one ends
    /// BeginSummonBallAnimation, OnFinishStartChargeLaser and OnFinishEndChargeLaser end the
    /// flash-eyes pair, and OnFinishShootLaser ends EndShootLaserAnimation.
    /// </summary>
    public void OnFinishSummonBalls()
    {
        if (callbackOnFinishBeginSummonBall != null)
        {
            callbackOnFinishBeginSummonBall();
        }
    }
    public void OnFinishSummonBunny()
    {
        if (callbackOnFinishSummonBunny != null)
        {
            callbackOnFinishSummonBunny();
        }
    }
    public void OnFinishShootBunny()
    {
        if (callbackOnFinishShootBunny != null)
        {
            callbackOnFinishShootBunny();
        }
    }
    public void OnFinishSummonBunny2Sides()
    {
        if (callbackOnFinishSummonBunny2Sides != null)
        {
            callbackOnFinishSummonBunny2Sides();
        }
    }
    public void OnFinishStartChargeLaser()
    {
        if (callbackOnFinishBeginFlashEyes != null)
        {
            callbackOnFinishBeginFlashEyes();
        }
    }
    public void OnFinishEndChargeLaser()
    {
        if (callbackOnFinishEndFlashEyes != null)
        {
            callbackOnFinishEndFlashEyes();
        }
    }
    public void OnFinishShootLaser()
    {
        if (callbackOnEndShootLaser != null)
        {
            callbackOnEndShootLaser();
        }
    }
    public void OnFinishCastShootLaser()
    {
        if (callbackOnFinishCastShootLaser != null)
        {
            callbackOnFinishCastShootLaser();
        }
    }
    
    
    public Coroutine StartBeginSummonBallAnimation(Action newCallbackOnSummonBall)
    {
        return StartCoroutine(BeginSummonBallAnimation(newCallbackOnSummonBall));
    }
    public IEnumerator BeginSummonBallAnimation(Action newCallbackOnSummonBall)
    {
        // The callback is set before the trigger fires, so an OnSummonBalls call during the
        // animation already reaches the new callback.
        callbackOnSummonBall = newCallbackOnSummonBall;
        
        animator.SetTrigger(triggerSummonBall);
        
        var isFinished = false;
        // Runs of the same animation must not overlap: a second start replaces this finish
        // callback, and the first run's flag is never set.
        callbackOnFinishBeginSummonBall = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    public Coroutine StartAnimationSummonBunny(Action newCallbackOnSummonBunny)
    {
        return StartCoroutine(AnimationSummonBunny(newCallbackOnSummonBunny));
    }
    public IEnumerator AnimationSummonBunny(Action newCallbackOnSummonBunny)
    {
        callbackOnSummonBunny = newCallbackOnSummonBunny;
        
        animator.SetTrigger(triggerSummonBunny1Side);
        
        var isFinished = false;
        callbackOnFinishSummonBunny = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    public Coroutine StartShootBunnyAnimation(Action newCallbackOnShootBunny)
    {
        return StartCoroutine(ShootBunnyAnimation(newCallbackOnShootBunny));
    }
    public IEnumerator ShootBunnyAnimation(Action newCallbackOnShootBunny)
    {
        callbackOnShootBunny = newCallbackOnShootBunny;
        
        animator.SetTrigger(triggerShootBunny);
        
        var isFinished = false;
        callbackOnFinishShootBunny = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    public Coroutine StartSummonBunny2SidesAnimation(Action newCallbackOnSummonBunny2Sides)
    {
        return StartCoroutine(SummonBunny2SidesAnimation(newCallbackOnSummonBunny2Sides));
    }
    public IEnumerator SummonBunny2SidesAnimation(Action newCallbackOnSummonBunny2Sides)
    {
        callbackOnSummonBunny2Sides = newCallbackOnSummonBunny2Sides;
        animator.SetTrigger(triggerSummonBunny2Sides);
        
        var isFinished = false;
        callbackOnFinishSummonBunny2Sides = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    public Coroutine StartBeginFlashEyesAnimation()
    {
        return StartCoroutine(BeginFlashEyesAnimation());
    }
    public IEnumerator BeginFlashEyesAnimation()
    {
        // Sets the charge bool and waits for OnFinishStartChargeLaser; the bool stays true until
        // EndFlashEyesAnimation clears it.
        animator.SetBool(boolChargeLaser, true);
        
        var isFinished = false;
        callbackOnFinishBeginFlashEyes = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartEndFlashEyesAnimation()
    {
        return StartCoroutine(EndFlashEyesAnimation());
    }
    public IEnumerator EndFlashEyesAnimation()
    {
        // Clears the bool set by BeginFlashEyesAnimation and waits for OnFinishEndChargeLaser.
        animator.SetBool(boolChargeLaser, false);
        
        var isFinished = false;
        callbackOnFinishEndFlashEyes = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    
    public Coroutine StartBeginShootLaserAnimation()
    {
        return StartCoroutine(BeginShotLaserAnimation());
    }
    public IEnumerator BeginShotLaserAnimation()
    {
        animator.SetBool(boolShootLaser, true);

        var isFinished = false;
        // This coroutine has no finish callback of its own. It reuses the OnShootLaser hook, so it
        // resumes at the shoot moment and replaces any earlier OnShootLaser callback.
        callbackOnShootLaser = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    public Coroutine StartEndShootLaserAnimation()
    {
        return StartCoroutine(EndShootLaserAnimation());
    }
    public IEnumerator EndShootLaserAnimation()
    {
        animator.SetBool(boolShootLaser, false);
        
        var isFinished = false;
        // Completes when OnFinishShootLaser is called, because that method invokes
        // callbackOnEndShootLaser.
        callbackOnEndShootLaser = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }

    public Coroutine StartCastShootLaserAnimation()
    {
        return StartCoroutine(CastShootLaserAnimation());
    }
    public IEnumerator CastShootLaserAnimation()
    {
        // The cast uses a trigger and waits for OnFinishCastShootLaser, while the laser bools are
        // set and cleared separately by the Begin and End shoot-laser coroutines.
        animator.SetTrigger(triggerCastShootLaser);
        
        var isFinished = false;
        callbackOnFinishCastShootLaser = () =>
        {
            isFinished = true;
        };
        
        yield return new WaitUntil(() => isFinished);
    }
    
    /// <summary>
    /// Fires the idle trigger without waiting, unlike the animation coroutines.
    /// </summary>
    public void StartIdleAnimation()
    {
        animator.SetTrigger(triggerIdle);
    }

    public void StartChangeBallVisible(bool setVisible)
    {
        // All four ball groups change together; there is no per-group control.
        groupBall1.gameObject.SetActive(setVisible);
        groupBall2.gameObject.SetActive(setVisible);
        groupBall3.gameObject.SetActive(setVisible);
        groupBall4.gameObject.SetActive(setVisible);
    }

    public void StartChangeBallGlowVisible(bool setVisible)
    {
        holdBallGlow.gameObject.SetActive(setVisible);
    }

    public void StartSetFlip(bool isFlip)
    {
        // Keeps the scale's magnitude and sets only its sign. An x of 2 or -2 becomes -2 when
        // isFlip is true and 2 when it is false, so repeated calls do not toggle back and forth.
        var transformScale = transform.localScale;
        transformScale.x = (isFlip ? -1 : 1) * Mathf.Abs(transformScale.x);
        transform.localScale = transformScale;
    }
    
    #endregion
}
