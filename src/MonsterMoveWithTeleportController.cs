/*
 * An enemy that moves by teleporting instead of following a path. Install parks it off-screen.
 * Each Move call picks a random point inside the configured area and spawns the appear effect
 * there. It then fades out, jumps to that point and fades back in. While that teleport runs
 * (moveCoroutine is not null), hits and knockback are ignored. Retreat stops any teleport, fades
 * out, parks the enemy off-screen and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterMoveWithTeleportController : IMonsterController
{
    public GameObject appearEffectPrefab;
    public AudioClip sfxAppear;

    [Header("Move Area")]
    public float xMin;
    /// <summary>
    /// Bounds for the random teleport target; Random.Range on floats can return either end.
    /// </summary>
    public float xMax;

    public float yMin;
    public float yMax;

    /// <summary>
    /// Non-null only while a teleport runs; hit and knockback handlers use it as an invulnerability
    /// flag.
    /// </summary>
    IEnumerator moveCoroutine;

    #region implemented abstract members of IMonsterController

    public override void Awake()
    {
        base.Awake();
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);

        // The enemy stays parked at (-100, -100), with its z kept, until Move first places it.
        transform.position = new Vector3(-100f, -100f, transform.position.z);
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
    }

    public override void Retreat()
    {
        base.Retreat();
        // Stopping the teleport first prevents it from moving the enemy after the fade-out has
        // begun.
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
        StartCoroutine(RetreatCoroutine());
    }

    IEnumerator RetreatCoroutine()
    {
        myAnimator.SetTrigger("FadeOut");
        yield return myAnimator.WaitForFinish("FadeOut");
        // Unlike Install, this also sets z to 0.
        transform.position = new Vector3(-100f, -100f, 0f);
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);

        // The enemy is destroyed only after the fade-out animation has finished.
        DestroyEnemy();
    }

    public override void SetUpKnockBack(float _time, float _knockBackDistance, IBulletInfo _bulletOfOtherInfo)
    {
        // Knockback is ignored with no bullet info, before install, after death or while
        // gravitated.
        if (_bulletOfOtherInfo == null)
        {
            return;
        }

        if (!isInstalled)
        {
            return;
        }

        if (state == State.die)
        {
            return;
        }

        if (isGravitated)
        {
            return;
        }

        // Knockback applies only between teleports, so a tween never conflicts with a jump.
        if (moveCoroutine == null)
        {
            bool isFirstTime = false;
            // A running knockback tween is cancelled and replaced, and isFirstTime stays false.
            // DoActionCheckKnockBack therefore starts only when no tween was running.
            if (knockBackTween != null)
            {
                LeanTween.cancel(gameObject, knockBackTween.uniqueId);
            }
            else
            {
                isFirstTime = true;
            }

            Vector3 destination = transform.position;
            Vector3 addVect = new Vector3(0f, _knockBackDistance, 0f);

            // The offset points along the bullet compass's local up. Example: a distance of 0.5
            // with the compass turned 90° about z gives an offset of (-0.5, 0, 0).
            destination += _bulletOfOtherInfo.myCompass.transform.rotation * addVect;

            knockBackTween = LeanTween.move(gameObject, destination, _time).setEase(LeanTweenType.easeOutQuart)
                .setOnComplete(() =>
                {
                    // Clearing the tween when it ends makes the next knockback count as a first
                    // one again.
                    knockBackTween = null;
                });

            if (isFirstTime)
            {
                StartCoroutine(DoActionCheckKnockBack());
            }
        }
    }

    public override void SetUpKnockBack(float _time, Vector2 _knockBackRange)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state == State.die)
        {
            return;
        }

        if (isGravitated)
        {
            return;
        }

        if (moveCoroutine == null)
        {
            bool isFirstTime = false;
            if (knockBackTween != null)
            {
                LeanTween.cancel(gameObject, knockBackTween.uniqueId);
            }
            else
            {
                isFirstTime = true;
            }

            // Here the range is a world-space offset with no rotation applied.
            knockBackTween = LeanTween.move(gameObject, transform.position + new Vector3(_knockBackRange.x, _knockBackRange.y, 0f), _time).setEase(LeanTweenType.easeOutQuart)
                .setOnComplete(() =>
                {
                    knockBackTween = null;
                });

            if (isFirstTime)
            {
                StartCoroutine(DoActionCheckKnockBack());
            }
        }
    }

    public override void Reset()
    {
        base.Reset();

        // reset effect
        if (knockBackTween != null)
        {
            // Cancelling the tween stops it from moving the enemy after reset.
            LeanTween.cancel(gameObject, knockBackTween.uniqueId);
        }
        knockBackTween = null;
    }

    public void Move()
    {
        // Assigning moveCoroutine before the coroutine runs makes the enemy ignore hits from this
        // call onward.
        moveCoroutine = MoveCoroutine();
        StartCoroutine(moveCoroutine);
    }

    IEnumerator MoveCoroutine()
    {
        // The target position is picked one frame later.
        yield return null;

        Vector3 pos = transform.position;
        pos.x = Random.Range(xMin, xMax);
        pos.y = Random.Range(yMin, yMax);

        if (sfxAppear != null)
        {
            AudioManager.PlaySound(sfxAppear, 1f);
        }
        // The appear effect spawns at the destination before the fade-out starts, marking where
        // the enemy will reappear.
        GamePlayManager.instance.effectManager.CreateEffectPoolOfEnemy(appearEffectPrefab, pos, null);

        myAnimator.SetTrigger("FadeOut");
        yield return myAnimator.WaitForFinish("FadeOut");
        transform.position = pos;
        myAnimator.SetTrigger("FadeIn");
        yield return myAnimator.WaitForFinish("FadeIn");

        // Clearing the handle ends the teleport, so hits and knockback apply again.
        moveCoroutine = null;
    }

    public override void SetUpDie()
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
        myAnimator.Play("Idle");
        // This advances the animator 0.5s into Idle, so any fade state is replaced before death
        // handling.
        myAnimator.Update(0.5f);
        base.SetUpDie();
    }

    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        // Hits that arrive during a teleport are dropped entirely, not delayed.
        if (moveCoroutine != null)
        {
            return;
        }
        base.SetUpHit(_bulletInfo, _posOfHit);
    }

    public override void SetUpHit(Collider2D _bodyOfCollider)
    {
        if (moveCoroutine != null)
        {
            return;
        }
        base.SetUpHit(_bodyOfCollider);
    }

    public override void SetUpHitByPet(Collider2D _bodyOfCollider)
    {
        if (moveCoroutine != null)
        {
            return;
        }
        base.SetUpHitByPet(_bodyOfCollider);
    }
    #endregion
}
