/*
 * Moves a boomerang underling along a curved out-and-back path while it spins, and turns it into
 * gold when a skill hits it. Shoot starts Rotate and then runs two phases over a shared parameter
 * t. The outward phase takes t from 0 to 1 and the return phase takes it from 1 down to 0.5, after
 * which the boomerang dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss08BoomerangController : IBossUnderlingController
{
    [Header("[Setup]")]
    public Boss08BoomerangObject viewObject;

    public float maxRadius = 2f;
    public Vector3 shorDistance;
    public Vector3 longDistance;
    public float duration;
    public float rorateSpeed;

    #region Command

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        // A Skill-tagged collider must have a parent. The boomerang dies whether or not that
        // parent holds an AlchemyBangController.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            var go = _bodyOfBullet.transform.parent.gameObject;
            var alchemyBang = go.GetComponent<AlchemyBangController>();
            
            if (alchemyBang != null)
            {
                alchemyBang.TransformBulletToGold(transform.position);
            }
            SetUpDie();
        }
        else
        {
            base.SetUpHit(_bodyOfBullet);
        }
    }

    public Coroutine StartShoot(int side, float shootDistance)
    {
        return StartCoroutine(Shoot(side, shootDistance));
    }
    public IEnumerator Shoot(int side, float shootDistance)
    {
        var startPosition = transform.position;
        // Overwrites the field, so the new distance also stays in place for later shots.
        longDistance.y = shootDistance;
        StartRotate(side);
        float t = 0;

        var newShortDistance = shorDistance;
        // side mirrors the sideways swing and, through StartRotate, also scales the spin.
        newShortDistance.x *= side;

        while (t < 1)
        {
            t = Mathf.Clamp01(t + Time.deltaTime / duration);

            var currentPosition = startPosition;
            // PingPong(t+0.5, 0.5) gives 0.5 at t=0, 0 at t=0.5 and 0.5 at t=1, so the sideways
            // offset goes 0, -short, 0 on the way out. For example, with short (1,0), side 1 and
            // longDistance (0,4), x goes 0, -1, 0 while y rises to 4.
            currentPosition.x += Mathf.SmoothStep(0, longDistance.x, t)
                                + Mathf.SmoothStep(-newShortDistance.x, newShortDistance.x, Mathf.PingPong(t + 0.5f, 0.5f));
            currentPosition.y += Mathf.SmoothStep(0, longDistance.y, t)
                                 + Mathf.SmoothStep(-newShortDistance.y, newShortDistance.y, Mathf.PingPong(t + 0.5f, 0.5f));

            transform.position = currentPosition;

            yield return 0;
        }

        while (t > 0.5f)
        {
            t = Mathf.Clamp01(t - Time.deltaTime / duration);

            var currentPosition = startPosition;
            currentPosition.x += Mathf.SmoothStep(0, longDistance.x, t)
                                + Mathf.SmoothStep(newShortDistance.x, -newShortDistance.x, Mathf.PingPong(t + 0.5f, 0.5f));
            currentPosition.y += Mathf.SmoothStep(0, longDistance.y, t)
                                 + Mathf.SmoothStep(newShortDistance.y, -newShortDistance.y, Mathf.PingPong(t + 0.5f, 0.5f));

            transform.position = currentPosition;

            yield return 0;
        }
        
        SetUpDie();
    }

    public Coroutine StartRotate(float side)
    {
        return StartCoroutine(Rotate(side));
    }
    public IEnumerator Rotate(float side)
    {
        while (true)
        {
            transform.Rotate(0, 0, rorateSpeed * side * deltaTime);
            yield return null;
        }
    }
    #endregion
}
