/*
 * Controls a boss ball underling tied to a holder transform. Follow pins the ball to targetHolder
 * every fixed step, and MoveToHolder lerps it there over moveDuration seconds and then follows
 * indefinitely. Warn sets the view's warning flag for a duration and then clears it. A hit from an
 * object tagged Skill kills the ball outright, turning it into gold when the skill's parent has an
 * AlchemyBangController; any other hit uses the base handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss07BallController : IBossUnderlingController
{
    [Header("[Setup]")]
    public Boss07BallObject viewObject;

    public Rigidbody2D body2D;

    [Header("[Debug]")]
    public Transform targetHolder;

    public System.Action<Boss07BallController> callbackOnDestroy;

    // ---------------------------------------------

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);
    }

    public override void Run()
    {
        base.Run();

        viewObject.StartInit();
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        GameObject skill;
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            // The component is looked up on the parent, so Skill colliders are expected to sit on
            // a child of the skill object.
            skill = _bodyOfBullet.transform.parent.gameObject;
            AlchemyBangController abc = skill.GetComponent<AlchemyBangController>();
            if (abc != null)
            {
                abc.TransformBulletToGold(transform.position);
            }
            SetUpDie();
        }
        else
        {
            base.SetUpHit(_bodyOfBullet);
        }
       
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();

        // This is invoked without a null check, so a listener must be assigned before the ball is
        // destroyed.
        callbackOnDestroy(this);
    }

    // ---------------------------------------------

    public Coroutine StartFollow()
    {
        return StartCoroutine(Follow());
    }

    public IEnumerator Follow()
    {
        while (true)
        {
            transform.position = targetHolder.position;

            yield return Yielders.FixedUpdate;
        }
    }

    public Coroutine StartMoveToHolder(float moveDuration)
    {
        return StartCoroutine(MoveToHolder(moveDuration));
    }

    public IEnumerator MoveToHolder(float moveDuration)
    {
        yield return Yielders.FixedUpdate;

        var t = 0f;
        var fromPosition = transform.position;

        while (t < 1f)
        {
            yield return Yielders.FixedUpdate;

            // For example, a fixed step of 0.02 over a 0.5 second duration adds 0.04 per step,
            // about 25 steps. The holder is re-read each step, so a moving holder is tracked.
            t += fixedDeltaTime / moveDuration;
            transform.position = Vector3.Lerp(fromPosition, targetHolder.position, t);
        }

        yield return Follow();
    }

    public Coroutine StartWarn(float warnDuration)
    {
        return StartCoroutine(Warn(warnDuration));
    }

    public IEnumerator Warn(float warnDuration)
    {
        viewObject.StartWarn();
        yield return StartWaitForSeconds(warnDuration);

        viewObject.StartIdle();
    }
}
