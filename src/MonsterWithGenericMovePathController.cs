/*
 * Drives an enemy through an ordered list of path legs, each with its own speed, timing mode,
 * easing, delay and optional aiming. MoveToCurrentPath configures the spline for the current leg
 * and scales its speed by level. When a leg ends, it reports DidMoveOnPathAtIndex and advances the
 * index. It then waits that leg's delay, counting only unfrozen time, and starts the next leg.
 * After the last leg it retreats along retreatPath and is destroyed. WillMoveOnPathAtIndex and
 * DidMoveOnPathAtIndex are empty hooks for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SWS;

[System.Serializable]
public class MovePathContainer
{
    public PathManager path;
    public float speed;
    /// <summary>
    /// Chooses whether speed means a duration or a speed; it decides below whether the level ratio
    /// divides or multiplies.
    /// </summary>
    public splineMove.TimeValue timeValue;
    public DG.Tweening.Ease easeType;
    /// <summary>
    /// Seconds to wait after this leg ends before the next one starts; unused for the last leg.
    /// </summary>
    public float delay;
    /// <summary>
    /// When set, the leg's last waypoint is shifted horizontally toward the player before the leg
    /// starts.
    /// </summary>
    public bool aimToPlayer;
}

public class MonsterWithGenericMovePathController : MonsterWithSplineMoveController
{
    public MovePathContainer[] movePaths;
    public PathManager retreatPath;

    /// <summary>
    /// Index of the leg now running; the completion listener reads and increments it.
    /// </summary>
    protected int currentPathIndex;

    #region implemented abstract members of IEnemyController

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        Debug.LogWarning("Use Install (level, movePath, retreatPath) Instead");
    }

    public virtual void Install(int level, int index, MovePathContainer[] movePaths, PathManager retreatPath)
    {
        // Base install
        base.Install(level, index);

        this.movePaths = movePaths;
        this.retreatPath = retreatPath;

        currentPathIndex = 0;
        if (movePaths != null && movePaths.Length > 0)
        {
            // The enemy starts one unit below the first leg's first waypoint; that leg's path must
            // be set.
            Vector3 pos = movePaths[0].path.waypoints[0].position;
            pos.y--;
            transform.position = pos;
        }

        // Reset + config move spline
        StopAndResetSplineMove();
    }

    public override void Retreat()
    {
        base.Retreat();

        // Go Retreat Path
        StopAndResetSplineMove();
        splineMove.pathContainer = retreatPath;
        splineMove.moveToPath = true;
        splineMove.loopType = SWS.splineMove.LoopType.none;
        if (splineMove.events == null)
        {
            splineMove.events = new List<UnityEngine.Events.UnityEvent>();
        }
        else
        {
            splineMove.events.Clear();
        }
        splineMove.StartMove();

        // All the time we will destroy after move
        splineMove.events[splineMove.events.Count - 1].AddListener(DestroyEnemy);
    }

    #endregion

    protected virtual void StartMove()
    {
        // With null or empty movePaths the enemy never moves.
        if (movePaths != null && movePaths.Length > 0)
        {
            MoveToCurrentPath();
        }
    }

    void MoveToCurrentPath()
    {
        StopAndResetSplineMove();
        if (currentPathIndex < movePaths.Length)
        {
            WillMoveOnPathAtIndex(currentPathIndex);

            splineMove.pathContainer = movePaths[currentPathIndex].path;
            // Aiming needs at least two waypoints and an existing mount; otherwise the path is
            // used as it is.
            if (movePaths[currentPathIndex].aimToPlayer && splineMove.pathContainer.waypoints.Length > 1 && GamePlayManager.instance.playerManager.GetMount() != null)
            {
                Transform player = GamePlayManager.instance.playerManager.GetMount().transform;
                Transform d0 = splineMove.pathContainer.waypoints[splineMove.pathContainer.waypoints.Length - 2];
                Transform d1 = splineMove.pathContainer.waypoints[splineMove.pathContainer.waypoints.Length - 1];

                float x1 = d0.position.x;
                float y1 = d0.position.y;
                float x2 = player.position.x;
                float y2 = player.position.y;
                float y3 = d1.position.y;

                float result = 0f;
                // Solves the line through d0 and the player for x at d1's height. Example: d0
                // (0,4), player (2,0) and y3 = -2 give x = 12 / 4 = 3. The waypoint Transform
                // itself moves, so the path keeps this change.
                result = (-x1 * (y2 - y3) - x2 * (y3 - y1)) / (y1 - y2);
                Vector3 v = d1.position;
                v.x = result;
                d1.position = v;
            }

            splineMove.speed = movePaths[currentPathIndex].speed;
            splineMove.timeValue = movePaths[currentPathIndex].timeValue;
            splineMove.easeType = movePaths[currentPathIndex].easeType;

            // considering ratio from slow mon
            float moveSpeedRatioForLevel = GetMoveSpeedRatioForLevel(atkLevel);
            // In time mode the value is a duration, so a higher ratio divides it. Example: at a
            // ratio of 1.25, 4s becomes 3.2s, while a speed of 5 becomes 6.25.
            if (splineMove.timeValue == splineMove.TimeValue.time)
            {
                splineMove.speed = splineMove.speed / moveSpeedRatioForLevel;
            }
            else
            {
                splineMove.speed = splineMove.speed * moveSpeedRatioForLevel;
            }

            // Both values record this leg's scaled speed, so slow and freeze scale from it.
            splineMove.SetOriginSpeed(splineMove.speed);
            currentSpeed = splineMove.speed;

            if (splineMove.events == null)
            {
                splineMove.events = new List<UnityEngine.Events.UnityEvent>();
            }
            else
            {
                splineMove.events.Clear();
            }

            // Setup spline move
            splineMove.loopType = SWS.splineMove.LoopType.none;
            splineMove.startPoint = 0;
            splineMove.StartMove();
            splineMove.events[splineMove.events.Count - 1].AddListener(() =>
            {
                // The hook gets the finished leg's index before the increment.
                DidMoveOnPathAtIndex(currentPathIndex);
                currentPathIndex++;

                if (currentPathIndex < movePaths.Length)
                {
                    // The delay comes from the leg that just finished, at index currentPathIndex -
                    // 1.
                    StartCoroutine(MoveToCurrentPathAfter(movePaths[currentPathIndex - 1].delay));
                }
                else
                {
                    Retreat();
                }
            });
        }
        else
        {
            // Reached only if the index is already past the end when this is called.
            Debug.LogError("Retreat");
            Retreat();
        }
    }

    IEnumerator MoveToCurrentPathAfter(float delay)
    {
        float time = 0f;
        while (time < delay)
        {
            // Frozen frames add no time, so a freeze lengthens the pause between legs.
            if (!isFreeze)
            {
                time += Time.deltaTime;
            }
            yield return null;
        }
        MoveToCurrentPath();
    }

    void StopAndResetSplineMove()
    {
        // Calls in this class use this version. Unlike the base class's, it leaves startPoint and
        // tween as they are, and MoveToCurrentPath sets startPoint itself.
        splineMove.Stop();
        splineMove.moveToPath = false;
        splineMove.reverse = false;
        splineMove.currentPoint = 0;
    }

    /// <summary>
    /// Called before each leg's spline is set up, with that leg's index.
    /// </summary>
    public virtual void WillMoveOnPathAtIndex(int index)
    {

    }

    /// <summary>
    /// Called when a leg ends, before the index advances and before the delay or retreat.
    /// </summary>
    public virtual void DidMoveOnPathAtIndex(int index)
    {

    }
}
