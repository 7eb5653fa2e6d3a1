/*
 * Shared base for the sixth boss's forms. It builds the form from wheel and unit parts, moves its
 * Rigidbody2D, spins wheels and animates units. Damage, skill hits and shots go to the boss
 * through callbacks the boss sets after Install. Forms start invincible, and the renderer list is
 * rebuilt from the parts each form creates.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Boss06FormController : IBossUnderlingController
{
    #region Class Member
    [Header("[Setup]")]
    public Boss06Wheel prefabBoss06Wheel;
    public Boss06Unit prefabBoss06Unit;
    public Rigidbody2D body;

    public Action onPlaySfxRotate;

    [Header("[Debug]")]
    public Action callbackOnTakeDamage = null;
    public Action<Vector3> callbackOnShoot = null;
    public Action<Boss06FormController> callbackOnDestroy = null;
    public Action<Collider2D> callbackOnSkill = null;
    #endregion

    #region override methods
    public override void Install(int level, int index)
    {
        base.Install(level, index);

        this.myBodyPartRenderers.Clear();
        // Empties the renderer list that CreateWheel and CreateUnit fill; nothing in this class
        // turns invincibility off.
        isInvincible = true;
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);
        
        // Runs after the base has handled the loss, so the boss recomputes its hp afterwards.
        if(callbackOnTakeDamage != null)
        {
            callbackOnTakeDamage();
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    public override void SetUpHit(Collider2D _bodyOfCollider)
    {
        base.SetUpHit(_bodyOfCollider);

        if(_bodyOfCollider.CompareTag("Skill"))
        {
            if(callbackOnSkill != null)
            {
                callbackOnSkill(_bodyOfCollider);
            }
        }
    }

    public override void Run()
    {
        base.Run();

        // Resets piecesOfBodyMaterial so GetPiecesOfBody starts from null after parts were added.
        piecesOfBodyMaterial = null;
        GetPiecesOfBody();
    }
    #endregion

    #region Custom methods
    public new Boss06Wheel CreateWheel(Vector3 position)
    {
        Boss06Wheel wheelController = this.Spawn(prefabBoss06Wheel);

        // Parented without keeping world position, then placed by world position; its renderers
        // join myBodyPartRenderers.
        wheelController.transform.SetParent(transform, false);
        wheelController.transform.position = position;
        this.myBodyPartRenderers.AddRange(wheelController.listRenderer.Cast<Renderer>());

        return wheelController;
    }

    public new Boss06Unit CreateUnit(Vector3 position)
    {
        Boss06Unit unitController = this.Spawn(prefabBoss06Unit);

        unitController.transform.SetParent(transform, false);
        unitController.transform.position = position;
        this.myBodyPartRenderers.AddRange(unitController.listRenderer.Cast<Renderer>());

        return unitController;
    }

    public Coroutine StartMove(Vector2 toPosition, float speed)
    {
        return StartCoroutine(Move(toPosition, speed));
    }

    public IEnumerator Move(Vector2 toPosition, float speed)
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            Vector2 nextPosition = Vector2.MoveTowards(transform.position, toPosition, speed * fixedDeltaTime);
            body.MovePosition(nextPosition);

            if (nextPosition.Equals(toPosition))
            {
                yield break;
            }
        }
    }

    public Coroutine StartShootBullet(Boss06Unit unitShoot)
    {
        if(callbackOnShoot != null)
        {
            callbackOnShoot(unitShoot.transform.position);
        }

        // Fires nothing itself; yielding on null waits one frame.
        return null;
    }

    public Coroutine StartRotateWheel(Boss06Wheel boss06Wheel, float angleRange, float speed)
    {
        return StartCoroutine(RotateWheel(boss06Wheel, angleRange, speed));
    }

    public IEnumerator RotateWheel(Boss06Wheel boss06Wheel, float angleRange, float speed)
    {
        // Each step turns speed*fixedDeltaTime with angleRange's sign, while the next step stays
        // short of the range; the last call adds the exact remainder. For example, 90 at speed 100
        // with 0.02 s steps gives 44 steps of 2 and a final 2.
        int sign = angleRange > 0 ? 1 : -1;
        float rotatedAngle = 0;

        float angle = speed * fixedDeltaTime * sign;
        if(onPlaySfxRotate != null)
        {
            onPlaySfxRotate();
        }
        while (Mathf.Abs(rotatedAngle + angle) < Mathf.Abs(angleRange))
        {
            boss06Wheel.StartRotate(angle);
            rotatedAngle += angle;
            yield return Yielders.FixedUpdate;

            angle = speed * fixedDeltaTime * sign;
        }

        boss06Wheel.StartRotate(angleRange - rotatedAngle);
    }

    public Coroutine StartAnimateUnit(Boss06Unit unit)
    {
        return StartCoroutine(AnimateUnit(unit));
    }

    public IEnumerator AnimateUnit(Boss06Unit unit)
    {
        // Never ends on its own; it calls StartAnimate with deltaTime every frame until stopped.
        while (true)
        {
            yield return null;
            unit.StartAnimate(deltaTime);
        }
    }
    #endregion
}
