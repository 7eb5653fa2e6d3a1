/*
 * Runs a boss form built from a wheel carrying four units. Run spawns the wheel at this object's
 * position and one unit at each of the wheel's first four position holders, and Show runs Appear
 * to completion before starting Control. Appear resets and shows the wheel, makes each unit track
 * its holder and animates it, moves the form to the target, gives the wheel one rotation step and
 * then clears invincibility. Control then loops forever: it turns the wheel by a random angle from
 * listAngleRange, fires from the unit lowest in world y and pauses half a second. DestroyEnemy
 * despawns the wheel and units this form created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06FormController1 : Boss06FormController
{
    [Header("[Setup]")]
    public List<float> listAngleRange;

    [Header("[Debug]")]
    public Boss06Wheel boss06Wheel;

    public List<Boss06Unit> listBoss06Unit;
    public float moveSpeed = 1f;
    public float rotateSpeed = 100;

    // ---------------------------------------------

    public override void Run()
    {
        boss06Wheel = CreateWheel(transform.position);

        // The wheel needs at least four position holders, and Appear later pairs unit i with
        // holder i, so the list order here must match.
        for (int i = 0; i < 4; i++)
        {
            var cachedHolderWheelPosition = boss06Wheel.listPositionHolder[i];

            var boss06Unit = CreateUnit(cachedHolderWheelPosition.transform.position);

            listBoss06Unit.Add(boss06Unit);
        }

        base.Run();
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();

        this.Despawn(boss06Wheel);
        this.Despawn(listBoss06Unit);

        callbackOnDestroy?.Invoke(this);
    }

    // ---------------------------------------------

    public Boss06Unit GetLowestUnit()
    {
        // Linear scan by world y, and an empty list throws on index 0. Strict less-than keeps the
        // earlier unit on ties, e.g. units at y 2, -1, -1 return the second.
        var unit = listBoss06Unit[0];

        for (int i = 1; i < listBoss06Unit.Count; i++)
        {
            if (listBoss06Unit[i].transform.position.y < unit.transform.position.y)
                unit = listBoss06Unit[i];
        }

        return unit;
    }

    // ----------------------------------------------

    public Coroutine StartShow(Vector3 toPosition)
    {
        return StartCoroutine(Show(toPosition));
    }

    public IEnumerator Show(Vector3 toPosition)
    {
        yield return StartAppear(toPosition);

        yield return StartControl();
    }

    public Coroutine StartAppear(Vector3 toPosition)
    {
        gameObject.SetActive(true);

        return StartCoroutine(Appear(toPosition));
    }

    public IEnumerator Appear(Vector3 toPosition)
    {
        yield return Yielders.FixedUpdate;

        boss06Wheel.StartReset();
        boss06Wheel.gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            var holdPosition = boss06Wheel.listPositionHolder[i];
            var boss06Unit = listBoss06Unit[i];

            boss06Unit.StartFollow(holdPosition);

            StartAnimateUnit(boss06Unit);
        }

        yield return StartMove(toPosition, moveSpeed);

        // Turns the wheel one degree and the gear one degree the other way, once only, because
        // StartRotate does not loop.
        boss06Wheel.StartRotate(1);

        isInvincible = false;
    }

    public Coroutine StartControl()
    {
        return StartCoroutine(Control());
    }

    public IEnumerator Control()
    {
        while (true)
        {
            // Waits one frame at a time until a player transform is known, so there is no rotation
            // or shot without a target.
            if (transformPlayer == null)
            {
                yield return null;
                continue;
            }

            yield return StartRotateWheel(boss06Wheel, listAngleRange.GetRandom(), rotateSpeed);
            yield return StartShootBullet(GetLowestUnit());

            yield return StartWaitForSeconds(0.5f);
        }
    }
}
