/*
 * The shared base for enemies moved by an SWS splineMove. Awake records the prefab's spline speed
 * as originalSpeed, and Install rescales it by level into currentSpeed. Slow and freeze change the
 * live speed through ChangeSpeed from currentSpeed, so ending either effect restores it exactly.
 * Pause stops the tween, and resume restarts it at the last point, shortening time-based durations
 * to the distance left. Reset stops the spline and restores the unscaled originalSpeed.
 */
using UnityEngine;
using SWS;
using DG.Tweening;

public class MonsterWithSplineMoveController : IMonsterController
{
    public splineMove splineMove;

    /// <summary>
    /// The spline speed before level scaling; subclasses may overwrite it before Install.
    /// </summary>
    protected float originalSpeed;
    /// <summary>
    /// The level-scaled speed that slow and freeze factors are applied to.
    /// </summary>
    protected float currentSpeed;

    #region implemented abstract members of IEnemyController

    public override void Awake()
    {
        base.Awake();

        originalSpeed = splineMove.speed;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);

        StopAndResetSplineMove();

        // considering ratio from slow mon
        float moveSpeedRatioForLevel = GetMoveSpeedRatioForLevel(level);
        // In time mode speed is a duration, so a higher ratio shortens it by dividing. In speed
        // mode it multiplies.
        if (splineMove.timeValue == splineMove.TimeValue.time)
        {
            splineMove.speed = originalSpeed / moveSpeedRatioForLevel;
        }
        else
        {
            splineMove.speed = originalSpeed * moveSpeedRatioForLevel;
        }
        splineMove.SetOriginSpeed(splineMove.speed);
        currentSpeed = splineMove.speed;
    }

    #region Freeze slow

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);

        // While frozen, only the slow bookkeeping updates; FinishFreeze applies the remaining slow
        // later.
        if (!isFreeze)
        {
            // Example: a currentSpeed of 4 with a 25% total slow gives 4 × 0.75 = 3.
            splineMove.ChangeSpeed(currentSpeed * ((100f - (float)totalPercentSlowSpeed) / 100f));
        }
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);

        if (!isFreeze)
        {
            splineMove.ChangeSpeed(currentSpeed * ((100f - (float)totalPercentSlowSpeed) / 100f));
        }
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);

        splineMove.ChangeSpeed(0f);
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();

        // After thawing, the speed returns to currentSpeed, reduced by any slow still active.
        if (!isSlow)
        {
            splineMove.ChangeSpeed(currentSpeed);
        }
        else
        {
            splineMove.ChangeSpeed(currentSpeed * ((100f - (float)totalPercentSlowSpeed) / 100f));
        }
    }
    #endregion

    public override void PauseMoving()
    {
        if (splineMove.tween != null && splineMove.tween.IsPlaying())
        {
            splineMove.Stop();
        }
    }

    public override void ResumeMoving()
    {
        if (splineMove.timeValue == splineMove.TimeValue.time)
        {
            float totalDistance = 0f;
            float currentDistance = 0f;

            Transform[] points = splineMove.pathContainer.waypoints;
            // This sums segment lengths from waypoint 0 up to the second-to-last waypoint.
            for (int i = 0; i < points.Length - 2; i++)
            {
                totalDistance += Vector3.Distance(points[i].position, points[i + 1].position);
            }

            // Adds the distance from the enemy to the next waypoint, then the remaining segments
            // in the same range as above.
            currentDistance += Vector3.Distance(points[splineMove.currentPoint + 1].position, transform.position);
            for (int i = splineMove.currentPoint + 1; i < points.Length - 2; i++)
            {
                currentDistance += Vector3.Distance(points[i].position, points[i + 1].position);
            }

            if (totalDistance != 0f)
            {
                // Example: 4 of 10 units left with a 5s duration gives 2s. currentSpeed keeps this
                // shortened value, so later slows scale from it.
                currentSpeed = currentSpeed * currentDistance / totalDistance;
                splineMove.speed = currentSpeed;
            }
        }

        splineMove.StartMoveAtLastPoint();
    }

    public override void Reset()
    {
        base.Reset();

        StopAndResetSplineMove();
        // This restores the unscaled speed; the next Install applies the level ratio again.
        splineMove.speed = originalSpeed;
    }
    #endregion

    protected void StopAndResetSplineMove()
    {
        splineMove.Stop();
        splineMove.moveToPath = false;
        splineMove.reverse = false;
        splineMove.currentPoint = 0;
        splineMove.startPoint = 0;
        // Clearing tween makes PauseMoving's check skip until a new move creates one.
        splineMove.tween = null;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        splineMove.Stop();
    }
}
