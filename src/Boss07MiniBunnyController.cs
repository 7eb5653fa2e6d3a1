/*
 * Moves one small bunny enemy with coroutine patterns and tells the callbackOnDestroy listener
 * when it is destroyed. Each Start method returns the Coroutine, so a caller can yield until it
 * ends. Shoot, MoveZigzag and DestroyWhenOutOfCamera loop without end and run until stopped or the
 * object is gone. MoveZigzag chains LerpToPosition legs and waits for each one to finish before
 * starting the next.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boss07MiniBunnyController : IBossUnderlingController
{
    [Header("[Setup]")]
    public Boss07MiniBunnyObject viewObject;
    
    [Header("[Debug]")]
    public Action<Boss07MiniBunnyController> callbackOnDestroy;

    /// <summary>
    /// Only MoveZigzag uses these two fields: moveDuration is the seconds per leg, moveDistance.x
    /// is the sideways step and moveDistance.y is the downward step.
    /// </summary>
    public float moveDuration = 0.4f;
    public Vector2 moveDistance = new Vector2(1, 0.5f);

    #region Command

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    public override void DestroyEnemy()
    {
        if (callbackOnDestroy != null)
        {
            callbackOnDestroy(this);
        }
        base.DestroyEnemy();
    }

    public Coroutine StartDestroyWhenOutOfCamera()
    {
        return StartCoroutine(DestroyWhenOutOfCamera());
    }
    public IEnumerator DestroyWhenOutOfCamera()
    {
        while (true)
        {
            // The 0.5 margin lets the bunny pass the bottom camera edge first: with a half height
            // of 5, it is destroyed once y drops below -5.5.
            if (transform.position.y + 0.5f < -Constant.HalfSizeOfCamera().y)
            {
                DestroyEnemy();
            }

            yield return null;
        }
    }
    
    public Coroutine StartMoveToPosition(Vector3 toPosition, float duration = 0.4f)
    {
        return StartCoroutine(MoveToPosition(toPosition, duration));
    }
    public IEnumerator MoveToPosition(Vector3 toPosition, float duration)
    {
        // Tweens only X and Y, starting from wherever the bunny is when the coroutine begins;
        // LerpToPosition differs only in using Lerp easing instead of SmoothIn.
        var tweenPosition = SmartTween.TweenWorldPositionXY(transform).SmoothIn();
        tweenPosition.fromValue = transform.position;
        tweenPosition.toValue = toPosition;
        tweenPosition.duration = duration;

        yield return tweenPosition.ResetRoutine();
    }

    public Coroutine StartShoot(Vector3 moveDirection, float shootSpeed)
    {
        return StartCoroutine(Shoot(moveDirection, shootSpeed));
    }
    public IEnumerator Shoot(Vector3 moveDirection, float shootSpeed)
    {
        while (true)
        {
            // Translate uses local space by default, so moveDirection is turned with the bunny's
            // own rotation.
            transform.Translate(moveDirection * shootSpeed * fixedDeltaTime);
            yield return Yielders.FixedUpdate;
        }
    }

    public Coroutine StartLerpToPosition(Vector3 toPosition, float duration = 0.4f)
    {
        return StartCoroutine(LerpToPosition(toPosition, duration));
    }
    public IEnumerator LerpToPosition(Vector3 toPosition, float duration)
    {
        var tweenPosition = SmartTween.TweenWorldPositionXY(transform).Lerp();
        tweenPosition.fromValue = transform.position;
        tweenPosition.toValue = toPosition;
        tweenPosition.duration = duration;

        yield return tweenPosition.ResetRoutine();
    }
    
    public Coroutine StartMoveZigzag(int direction)
    {
        return StartCoroutine(MoveZigzag(direction));
    }
    public IEnumerator MoveZigzag(int direction)
    {
        while (true)
        {
            // Each pass swings around the start x. With direction 1 and moveDistance (1, 0.5) from
            // (0,0), it goes to (1,0), (1,-0.5), (0,-0.5); then, with direction now -1, to
            // (-1,-0.5), (-1,-1), (0,-1). It steps down at each extreme.
            Vector3 toPosition = transform.position;
            toPosition.x += direction * moveDistance.x;
            yield return StartLerpToPosition(toPosition, moveDuration);
            
            toPosition.y -= moveDistance.y;
            yield return StartLerpToPosition(toPosition, moveDuration);
            
            
            direction = -direction;
            toPosition.x += direction * moveDistance.x;
            yield return StartLerpToPosition(toPosition, moveDuration);
        }
    }
    #endregion
}
