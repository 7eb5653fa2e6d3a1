/*
 * Runs a single-unit boss form that hovers around a fixed anchor. Run spawns the unit at this
 * object's position and stops its coroutines, and Show chains Appear and then Control. Appear
 * records the target as the anchor, shows and animates the unit, moves there at appearSpeed and
 * clears invincibility. Control loops forever once a player exists: it moves to a random point
 * near the anchor, shoots from the unit and waits 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06FormController3 : Boss06FormController
{
    public Boss06Unit boss06Unit;
    public float appearSpeed = 5;
    public float moveSpeed = 1;

    public Vector3 anchorPosition;

    // ---------------------------------------------

    public override void Run()
    {
        boss06Unit = CreateUnit(transform.position);
        boss06Unit.StopAllCoroutines();

        base.Run();
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();

        this.Despawn(boss06Unit);

        callbackOnDestroy?.Invoke(this);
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
        anchorPosition = toPosition;

        yield return Yielders.FixedUpdate;

        boss06Unit.gameObject.SetActive(true);

        StartAnimateUnit(boss06Unit);

        yield return StartMove(toPosition, appearSpeed);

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
            if (transformPlayer == null)
            {
                yield return null;
                continue;
            }

            yield return StartMoveAroundAnchor();
            yield return StartShootBullet(boss06Unit);

            yield return StartWaitForSeconds(0.1f);
        }
    }

    public Coroutine StartMoveAroundAnchor()
    {
        return StartCoroutine(MoveAroundAnchor());
    }

    public IEnumerator MoveAroundAnchor()
    {
        // Each axis is offset independently within [-1, 1], so the point lies in a 2 by 2 square
        // around the anchor. For example, anchor (3, 4) with draws 0.5 and -0.2 gives (3.5, 3.8).
        var position = new Vector2(anchorPosition.x + Random.Range(-1f, 1f), anchorPosition.y + Random.Range(-1f, 1f));

        yield return StartMove(position, moveSpeed);
    }
}
