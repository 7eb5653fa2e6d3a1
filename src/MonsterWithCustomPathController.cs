/*
 * A spline mover with three optional paths: move, retreat and idle. Install stores the paths and
 * resets the spline. Run places the enemy at the first waypoint. StartMove follows movePath once,
 * then switches to ping-pong on idlePath, or destroys the enemy if there is no idle path and the
 * flag is set. With no movePath, StartMove goes straight to idle. Retreat follows retreatPath and
 * destroys the enemy when it ends.
 */
using System.Collections.Generic;
using UnityEngine;
using SWS;

public class MonsterWithCustomPathController : MonsterWithSplineMoveController
{
    public PathManager movePath;
    public PathManager retreatPath;
    public PathManager idlePath;
    /// <summary>
    /// Used only when movePath finishes and there is no idlePath.
    /// </summary>
    public bool destroyMonsterWhenFinished;

    #region implemented abstract members of IEnemyController

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        // This overload only logs a warning and leaves any existing paths as they are.
        Debug.LogWarning("Use Install (level, movePath, retreatPath) Instead");
    }

    public virtual void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath, bool destroyMonsterWhenFinish, float overideMonsterSpeed)
    {
        destroyMonsterWhenFinished = destroyMonsterWhenFinish;
        // Only positive values override. Setting originalSpeed before Install means the base
        // Install applies the level scaling to this value.
        if (overideMonsterSpeed > 0f)
        {
            originalSpeed = overideMonsterSpeed;
        }

        Install(level, index, movePath, retreatPath, idlePath);
    }

    public virtual void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
    {
        // Base install
        base.Install(level, index);

        this.movePath = movePath;
        this.retreatPath = retreatPath;
        this.idlePath = idlePath;

        // Reset + config move spline
        StopAndResetSplineMove();
    }

    public override void Run()
    {
        base.Run();

        // Start Move
        if (movePath != null)
        {
            // movePath's first waypoint takes priority, then idlePath's. If neither exists, the
            // position does not change.
            transform.position = movePath.waypoints[0].position;
        }
        else if (idlePath != null)
        {
            transform.position = idlePath.waypoints[0].position;
        }
    }

    public override void Retreat()
    {
        base.Retreat();

        // Go Retreat Path
        StopAndResetSplineMove();
        // A retreat starts with moveToPath true, while the first move starts with it left false by
        // StopAndResetSplineMove.
        splineMove.pathContainer = retreatPath;
        splineMove.moveToPath = true;
        splineMove.loopType = SWS.splineMove.LoopType.none;
        if (splineMove.events == null) {
            splineMove.events = new List<UnityEngine.Events.UnityEvent>();
        } else {
            splineMove.events.Clear();
        }
        // The listener is added after StartMove because events[Count - 1] is indexed only once
        // StartMove has filled the list. That last entry marks the end of the path.
        splineMove.StartMove();

        // All the time we will destroy after move
        splineMove.events[splineMove.events.Count - 1].AddListener(DestroyEnemy);
    }

    #endregion

    protected virtual void StartMove()
    {
        if (movePath != null)
        {
            StopAndResetSplineMove();
            splineMove.pathContainer = movePath;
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
            // Runs when movePath's final waypoint is reached.
            splineMove.events[splineMove.events.Count - 1].AddListener(() =>
            {
                if (idlePath != null)
                {
                    StopAndResetSplineMove();
                    splineMove.pathContainer = idlePath;
                    // Switching to idle after the move uses moveToPath true, while starting idle
                    // directly (below) uses false.
                    splineMove.moveToPath = true;
                    splineMove.loopType = SWS.splineMove.LoopType.pingPong;
                    if (splineMove.events == null)
                    {
                        splineMove.events = new List<UnityEngine.Events.UnityEvent>();
                    }
                    else
                    {
                        splineMove.events.Clear();
                    }
                    splineMove.StartMove();
                }
                else if (destroyMonsterWhenFinished)
                {
                    DestroyEnemy();
                }
            });
        }
        else if (idlePath != null)
        {
            // With no movePath, idlePath ping-pongs from its start right away.
            StopAndResetSplineMove();
            splineMove.pathContainer = idlePath;
            splineMove.moveToPath = false;
            splineMove.loopType = SWS.splineMove.LoopType.pingPong;
            if (splineMove.events == null)
            {
                splineMove.events = new List<UnityEngine.Events.UnityEvent>();
            }
            else
            {
                splineMove.events.Clear();
            }
            splineMove.StartMove();
        }
    }
}
