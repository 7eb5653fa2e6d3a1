/*
 * Drives one boss's Animator through named triggers and lets coroutines wait until the animation
 * reports back. Each Start… method sets a trigger and then yields until the matching public On…
 * hook is called from outside. That hook flips a local flag through a one-shot callback. Head
 * attack and hand swing also take a cast callback, which runs once when OnCastHeadAttack or
 * OnCashSwingHand fires. Every hook clears its callback after calling it, so only one wait per
 * kind can be pending. Starting the same action again before it finishes replaces the callback and
 * leaves the earlier coroutine waiting.
 */
using UnityEngine;
using System.Collections;
using System;

public class Boss08Object : MonoBehaviour
{
    public Animator                 animator;
    public Transform                transformHead;
    public Transform                transformHandA;
    public Transform                transformHandB;
    public Transform                transformCharge;
    public Transform                transfromChargeEffect;
    public Collider2D               bodyCollider;

    /// <summary>
    /// One-shot slots filled by the coroutines below and used up by the matching public hook; null
    /// means nothing is waiting for that event.
    /// </summary>
    private Action                  callbackOnFinishHeadAttack;
    private Action                  callbackOnCastHeadAttack;
    private Action                  callbackOnFinishSingleShoot;
    private Action                  callbackOnFinishDoubleShoot;
    private Action                  callbackOnFinishChargeShoot;
    private Action                  callbackOnFinishEndShoot;
    private Action                  callbackOnFinishReadyChargeAttack;
    private Action                  callbackOnFinishCastChargeAttack;
    private Action                  callbackOnFinishSwingHand;
    private Action                  callbackOnCastSwingHand;

    /// <summary>
    /// These names go to animator.SetTrigger as written, so each must match an Animator parameter
    /// exactly; values set in the Inspector replace these defaults.
    /// </summary>
    [Header("[Setup]")]
    public string                   triggerIdle                 = "TriggerIdle";
    public string                   triggerSingleShoot          = "TriggerSingleShoot";
    public string                   triggerDoubleShoot          = "TriggerDoubleShoot";
    public string                   triggerChargeShoot          = "TrtggerChargeShoot";
    public string                   triggerHeadAttack           = "TriggerHeadAttack";
    public string                   triggerReadyChargeAttack    = "TriggerChargeAttack";
    public string                   triggerCastChargeAttack     = "TriggerCastChargeAttack";
    public string                   triggerSwingHand            = "TriggerSwingHand";

    public void OnFinishHeadAttack()
    {
        // A hook with nothing waiting does nothing. Calling it twice runs the callback only once,
        // because the slot is cleared after the call.
        if (callbackOnFinishHeadAttack != null)
        {
            callbackOnFinishHeadAttack();
            callbackOnFinishHeadAttack = null;
        }
    }
    public void OnCastHeadAttack()
    {
        if (callbackOnCastHeadAttack != null)
        {
            callbackOnCastHeadAttack();
            callbackOnCastHeadAttack = null;
        }
    }
    public void OnFinishSingleShoot()
    {
        if (callbackOnFinishSingleShoot != null)
        {
            callbackOnFinishSingleShoot();
            callbackOnFinishSingleShoot = null;
        }
    }
    public void OnFinishDoubleShoot()
    {
        if (callbackOnFinishDoubleShoot != null)
        {
            callbackOnFinishDoubleShoot();
            callbackOnFinishDoubleShoot = null;
        }
    }
    public void OnFinishChargeShoot()
    {
        if (callbackOnFinishChargeShoot != null)
        {
            callbackOnFinishChargeShoot();
            callbackOnFinishChargeShoot = null;
        }
    }
    public void OnFinishReadyChargeAttack()
    {
        if (callbackOnFinishReadyChargeAttack != null)
        {
            callbackOnFinishReadyChargeAttack();
            callbackOnFinishReadyChargeAttack = null;
        }
    }
    public void OnFinishCastChargeAttack()
    {
        if (callbackOnFinishCastChargeAttack != null)
        {
            callbackOnFinishCastChargeAttack();
            callbackOnFinishCastChargeAttack = null;
        }
    }
    public void OnFinishSwingHand()
    {
        if (callbackOnFinishSwingHand != null)
        {
            callbackOnFinishSwingHand();
            callbackOnFinishSwingHand = null;
        }
    }
    /// <summary>
    /// Runs the cast callback stored by SwingHand once, then clears it.
    /// </summary>
    public void OnCashSwingHand()
    {
        if (callbackOnCastSwingHand != null)
        {
            callbackOnCastSwingHand();
            callbackOnCastSwingHand = null;
        }
    }
    public void SetFlip(bool isFlip)
    {
        // Abs keeps the size and only the sign changes, so repeated calls are stable: an x scale
        // of 2 or -2 becomes -2 for true and 2 for false.
        Vector3 scale = transform.localScale;
        scale.x = (isFlip ? -1f : 1f) * Mathf.Abs(scale.x);
        transform.localScale = scale;
    }
    public void StartIdle()
    {
        // Sets the idle trigger without waiting and leaves any pending callbacks in place.
        animator.SetTrigger(triggerIdle);
    }
    /// <summary>
    /// A caller can yield the returned Coroutine to wait for the whole head attack.
    /// </summary>
    public Coroutine StartHeadAttackAnimation(Action newCallbackOnCastHeadAttack)
    {
        return StartCoroutine(HeadAttackAnimation(newCallbackOnCastHeadAttack));
    }
    public IEnumerator HeadAttackAnimation(Action newCallbackOnCastHeadAttack)
    {
        // Stored before the trigger is set, so the callback is already in place when the cast hook
        // fires.
        callbackOnCastHeadAttack = newCallbackOnCastHeadAttack;
        animator.SetTrigger(triggerHeadAttack);
        bool isFinished = false;
        // The lambda captures isFinished, OnFinishHeadAttack invokes it, and WaitUntil polls the
        // flag every frame; if that hook is never called, this coroutine never ends.
        callbackOnFinishHeadAttack = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartDoubleShoot()
    {
        return StartCoroutine(DoubleShoot());
    }
    /// <summary>
    /// Same wait pattern as HeadAttackAnimation without a cast callback; it ends only after
    /// OnFinishDoubleShoot.
    /// </summary>
    public IEnumerator DoubleShoot()
    {
        animator.SetTrigger(triggerDoubleShoot);
        bool isFinished = false;
        callbackOnFinishDoubleShoot = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartSingleShoot()
    {
        return StartCoroutine(SingleShoot());
    }
    /// <summary>
    /// Ends only after OnFinishSingleShoot is called.
    /// </summary>
    public IEnumerator SingleShoot()
    {
        animator.SetTrigger(triggerSingleShoot);
        bool isFinished = false;
        callbackOnFinishSingleShoot = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartChargeShoot()
    {
        return StartCoroutine(ChargeShoot());
    }
    /// <summary>
    /// Ends only after OnFinishChargeShoot is called.
    /// </summary>
    public IEnumerator ChargeShoot()
    {
        animator.SetTrigger(triggerChargeShoot);
        bool isFinished = false;
        callbackOnFinishChargeShoot = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    /// <summary>
    /// The ready and cast parts of the charge attack use separate triggers and finish hooks, so a
    /// caller can await each one on its own.
    /// </summary>
    public Coroutine StartReadyChargeAttack()
    {
        return StartCoroutine(ReadyChargeAttack());
    }
    public IEnumerator ReadyChargeAttack()
    {
        animator.SetTrigger(triggerReadyChargeAttack);
        bool isFinished = false;
        callbackOnFinishReadyChargeAttack = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartCastChargeAttack()
    {
        return StartCoroutine(CastChargeAttack());
    }
    public IEnumerator CastChargeAttack()
    {
        animator.SetTrigger(triggerCastChargeAttack);
        bool isFinished = false;
        callbackOnFinishCastChargeAttack = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
    public Coroutine StartSwingHand(Action newCallbackOnCastSwingHand)
    {
        return StartCoroutine(SwingHand(newCallbackOnCastSwingHand));
    }
    public IEnumerator SwingHand(Action newCallbackOnCastSwingHand)
    {
        // Stored before the trigger, as in HeadAttackAnimation; OnCashSwingHand runs it once.
        callbackOnCastSwingHand = newCallbackOnCastSwingHand;
        animator.SetTrigger(triggerSwingHand);
        bool isFinished = false;
        callbackOnFinishSwingHand = () => { isFinished = true; };
        yield return new WaitUntil(() => isFinished);
    }
}
