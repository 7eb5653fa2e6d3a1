/*
 * Shadow clone that Boss03Controller moves, aims and launches. StartMove keeps only one
 * smooth-step move running at a time. StartShoot sends it along an accelerating straight path, and
 * StartAutoDestroy removes it past the camera edges. DestroyEnemy reports through
 * callbackOnDestroy so the boss can drop it from its list.
 */
using System.Collections;
using UnityEngine;

public class Boss03ShadowController : IBossUnderlingController
{
    public Animator animator;
    public Transform transformHand;
    public ParticleSystem particle;

    public System.Action<Boss03ShadowController> callbackOnDestroy;
    public System.Action callbackOnOutOfCamera;
    public System.Action callbackOnShoot;

    public IEnumerator behaviorMove;

    public override void Install(int level, int index)
    {
        // Clears the callbacks and any move handle before base install, so callers must set
        // callbacks after Install.
        callbackOnDestroy = null;
        callbackOnOutOfCamera = null;
        callbackOnShoot = null;
        behaviorMove = null;
        base.Install(level, index);
    }

    public override void Run()
    {
        base.Run();
        transform.localRotation = Quaternion.identity;
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            SetUpDie();
            return;
        }
    }

    public override void DestroyEnemy()
    {
        if (callbackOnDestroy != null)
        {
            callbackOnDestroy(this);
        }
        base.DestroyEnemy();
    }

    public Coroutine StartShoot(Vector2 direction, float acceleration)
    {
        if (!gameObject.activeSelf)
        {
            return null;
        }
        return StartCoroutine(Shoot(direction, acceleration));
    }

    IEnumerator Shoot(Vector2 direction, float acceleration)
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.bossMove);
        // Speed starts at -0.1, so the shadow first backs off against direction and then
        // accelerates forward, moving direction × speed each step. With acceleration 0.4 and a
        // 0.02 s step, speed gains 0.008 per step and turns forward after about 13 steps.
        float speed = -0.1f;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            speed = speed + acceleration * Time.fixedDeltaTime;
            Vector2 position = (Vector2)transform.position + direction * speed;
            SetPositionXY(position);
        }
    }

    public Coroutine StartMove(Vector2 destination, float duration)
    {
        // Stops the previous move so two moves never compete; the enumerator is kept so
        // StopCoroutine can find it.
        if (behaviorMove != null)
        {
            StopCoroutine(behaviorMove);
        }
        behaviorMove = Move(destination, duration);
        return StartCoroutine(behaviorMove);
    }

    public IEnumerator Move(Vector2 destination, float duration)
    {
        #region Move To Target
        yield return StartCoroutine(RoutineSmoothStepTo(destination, duration));
        #endregion

        yield return null;
    }

    public Coroutine StartAutoDestroy()
    {
        return StartCoroutine(RoutineAutoDestroy());
    }

    IEnumerator RoutineAutoDestroy()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;
            // Passes margins (1, 4) to the base check. The out-of-camera callback fires before
            // DestroyEnemy, which then fires callbackOnDestroy.
            if (IsOutOfCamera(1f, 4f))
            {
                if (callbackOnOutOfCamera != null)
                {
                    callbackOnOutOfCamera();
                }
                DestroyEnemy();
            }
        }
    }
}
