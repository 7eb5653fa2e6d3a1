/*
 * A fire patch that grows its damage circle to a set scale, lasts for timeDuration, hurts one
 * enemy per damage tick, and then shrinks and deactivates. One coroutine re-arms damage every
 * deltaTimeDamaged, and another runs the lifetime. onFinished is called once at the end. Unlike
 * the base class, SelfDestruction resets the object and deactivates it instead of despawning it
 * from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FireHoleController : ExplosionController
{
    public CircleCollider2D myCollider;

    public float timeDuration;
    public float deltaTimeDamaged;

    private bool canDamaged;

    public Action onFinished;

    protected LTDescr myTween;

    /// <summary>
    /// Used as the collider's target local scale, not its radius. The collider's effective radius
    /// is its own radius times this value. Defaults to 2.
    /// </summary>
    private float radius = 2f;

    void Awake()
    {
        ResetData();
    }

    public override void ResetData()
    {
        base.ResetData();
        onFinished = null;
        canDamaged = false;
        myCollider.enabled = false;
        // Scale is reset to zero so the next explosion grows from nothing.
        myCollider.transform.localScale = Vector3.zero;
        myCollider.gameObject.SetActive(false);
        
        if (myTween != null)
        {
            LeanTween.cancel(gameObject, myTween.uniqueId);
        }
    }

    public override void Install()
    {
        if (!isInstalled)
        {
            // Re-activates the object, because SelfDestruction only deactivates it.
            gameObject.SetActive(true);
            isInstalled = true;
        }
    }

    public void SetRadius(float _radius)
    {
        radius = _radius;
    }

    public override void SetUpExplode()
    {
        if (!isInstalled)
        {
            SelfDestruction();
            return;
        }

        if (state != State.explode)
        {
            state = State.explode;

            myCollider.enabled = true;
            myCollider.gameObject.SetActive(true);

            // Grows the collider to the radius scale in 0.5 s with a slight overshoot.
            myTween = LeanTween.scale(myCollider.gameObject, new Vector3(radius, radius, 1f), 0.5f).setOnComplete(() =>
            {
                myTween = null;
            }).setEase(LeanTweenType.easeOutBack);

            if (soundSfx != null)
            {
                AudioManager.PlaySound(soundSfx, 1f);
            }

            StartCoroutine(DoActionExplode());
            StartCoroutine(DoActionCheckDamaged());
        }
    }

    private IEnumerator DoActionCheckDamaged()
    {
        float _tmpTime = 0f;

        // Keeps re-arming damage while exploding. Setting state to none at the end stops this
        // loop.
        while (state == State.explode)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;

            // Arms one hit per interval. For example, with a 0.5 s interval, at most two enemies
            // are hit each second, whatever their number.
            if (_tmpTime >= deltaTimeDamaged)
            {
                canDamaged = true;
                _tmpTime = 0f;
            }
        }
    }

    private IEnumerator DoActionExplode()
    {
        float _tmpTime = 0f;

        while (state == State.explode && _tmpTime < timeDuration)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;
        }

        // Damage stops at once, while the visual shrink takes 0.3 s.
        myCollider.enabled = false;
        myTween = LeanTween.scale(myCollider.gameObject, new Vector3(0f, 0f, 1f), 0.3f).setOnComplete(() =>
        {
            myTween = null;
        });

        // Waits for the shrink tween to clear myTween, so onFinished runs only after the circle is
        // gone.
        while (myTween != null)
        {
            yield return null;
        }

        state = State.none;

        if (onFinished != null)
        {
            onFinished();
            onFinished = null;
        }

        SelfDestruction();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Enemy"))
        {
            return;
        }

        if (canDamaged)
        {
            IEnemyController _enemy = other.transform.parent.GetComponent<IEnemyController>();

            if (_enemy != null)
            {
                _enemy.SetUpHit(myCollider);
                // Clearing the flag uses up the tick, so other enemies in the circle wait for the
                // next interval.
                canDamaged = false;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Enemy"))
        {
            return;
        }

        if (canDamaged)
        {
            IEnemyController _enemy = other.transform.parent.GetComponent<IEnemyController>();

            if (_enemy != null)
            {
                _enemy.SetUpHit(myCollider);
                canDamaged = false;
            }
        }
    }

    /// <summary>
    /// Ends early with a 0.1 s shrink. It then calls onFinished and deactivates through
    /// SelfDestruction. It does not change state, so the lifetime coroutine is not stopped here.
    /// </summary>
    public void ForcedFinish()
    {
        myTween = LeanTween.scale(myCollider.gameObject, new Vector3(0f, 0f, 1f), 0.1f).setOnComplete(() =>
        {
            myTween = null;
            myCollider.enabled = false;

            if (onFinished != null)
            {
                onFinished();
                onFinished = null;
            }

            SelfDestruction();
        });
    }

    /// <summary>
    /// Resets and deactivates without returning to the pool. Install must activate the object again
    /// before reuse.
    /// </summary>
    public override void SelfDestruction()
    {
        ResetData();
        gameObject.SetActive(false);
    }
}
