/*
 * Mini shadow that homes on a target through HomingMissle, dies when hit by anything tagged Skill,
 * and is destroyed once it leaves the camera vertically. Boss03Controller spawns it, then calls
 * Run, StartAutoDestroy and StartFollow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss03MiniShadowController : IBossUnderlingController
{
    [Header("[Setup]")]
    public HomingMissle homingMissle;
    public Animator animator;
    public ParticleSystem particlesSystem;

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            SetUpDie();
            return;
        }
    }

    public Coroutine StartAutoDestroy()
    {
        return StartCoroutine(RoutineAutoDestroy());
    }

    IEnumerator RoutineAutoDestroy()
    {
        while (true)
        {
            // The position is checked once per Yielders.Get(1f) wait, with a 1-unit vertical
            // margin.
            yield return Yielders.Get(1f);
            if (IsOutOfCamera(0, 1f))
                DestroyEnemy();
        }
    }

    public override bool IsOutOfCamera(float x = 0, float y = 0)
    {
        // Only y is tested. With camera height 10 and margin 1, the shadow counts as outside below
        // -6 or above 6; x is ignored.
        float bot = -Constant.SizeOfCamera().y / 2 - y;
        float top = Constant.SizeOfCamera().y / 2 + y;
        if (transform.position.y < bot) return true;
        if (transform.position.y > top) return true;
        return false;
    }

    public void StartFollow(Transform transformTarget)
    {
        if (transformTarget == null) return;
        homingMissle.targetTransform = transformTarget;
        Vector2 direction = transform.position - transformTarget.position;
        // Starts along the direction away from the target, turned by a random angle from -90 to 90
        // degrees.
        direction = Quaternion.Euler(0, 0, Random.Range(-90f, 90f)) * direction.normalized;
        homingMissle.originDirection = direction;
        homingMissle.Shoot();
    }
}
