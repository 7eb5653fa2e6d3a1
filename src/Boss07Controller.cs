/*
 * Runs the boss fight as a chain of coroutines. Run drops the boss in from above, then Control
 * loops forever through four phases: a ball phase with aimed lasers, a phase that breaks the balls
 * into bullet bursts, and two mini bunny phases. Most steps yield on the coroutine they start.
 * View animations receive callbacks that spawn balls, bunnies and laser cast effects. The wheel
 * and the bullet controller are created on first use and reused, while balls and bunnies are
 * tracked in two lists whose entries are removed by destroy callbacks. DestroyEnemy despawns every
 * underling type before the boss itself.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Boss07Controller : IBossController
{
    [Header("[Setup]")]
    public Boss07Object viewObject;

    public Boss07BallController prefabBallController;

    public Boss07WheelController prefabWheelController;

    public Boss07MiniBunnyController prefabMiniBunnyController;

    public Boss07LaserController prefabLaserController;

    public Boss07BulletController prefabBulletController;

    /// <summary>
    /// Created by BreakBall on first use and reused. SetUpHit turns its bullets to gold or clears
    /// them when a skill hits the boss.
    /// </summary>
    [Header("[Debug]")]
    public Boss07BulletController bulletController;

    /// <summary>
    /// Created by SummonBall on the first summon, parented to the boss and kept for the rest of the
    /// fight.
    /// </summary>
    public Boss07WheelController wheelController;

    /// <summary>
    /// Live balls. Control reads the count to decide whether to keep firing laser rounds, and
    /// drains the list while breaking balls.
    /// </summary>
    public List<Boss07BallController> listBallController;

    /// <summary>
    /// Live bunnies, added by SummonBunny and removed only when a bunny reports its own
    /// destruction.
    /// </summary>
    public List<Boss07MiniBunnyController> listMiniBunnyController;

    /// <summary>
    /// Serves both as the bunny count per side in SummonAllBunnies1Side and as the divisor for shot
    /// speed in ShootAllBunny.
    /// </summary>
    public float maxBunnyAmount = 10f;

    public float minBunnySpeed = 2f;

    public float maxBunnySpeed = 4f;

    /// <summary>
    /// Duration in seconds given to most boss moves.
    /// </summary>
    private float moveDuration = 0.4f;

    public override IEnemyController.TypeEnemy typeEnemy => IEnemyController.TypeEnemy.Boss07;

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    public void OnTriggerAnimationSummonBall()
    {
        // Passed as the callback of the summon animation started by ChargeAndSummonBalls.
        StartSummonBall();
    }

    public void OnDestroyedBunny(Boss07MiniBunnyController bunnyController)
    {
        listMiniBunnyController.Remove(bunnyController);
    }

    public void OnDestroyedBall(Boss07BallController ballController)
    {
        // List.Remove does nothing when the entry is already gone, so a ball that Control removed
        // before breaking it is harmless here.
        listBallController.Remove(ballController);
    }

    public Boss07WheelController CreateWheelController()
    {
        var wheelController = Spawn(prefabWheelController, false);
        // Parenting with worldPositionStays false keeps the wheel's local offset, so the wheel
        // moves with the boss.
        wheelController.transform.SetParent(transform, false);
        wheelController.Install(atkLevel, 0);
        return wheelController;
    }

    public Boss07BallController CreateBallController()
    {
        var ballController = Spawn(prefabBallController, true);
        // The callback keeps listBallController in step with balls destroyed outside Control.
        ballController.callbackOnDestroy = OnDestroyedBall;
        // Balls start at the boss's hold point and then fly to their wheel holders in SummonBall.
        ballController.transform.position = viewObject.holdBall.position;
        ballController.Install(atkLevel, 0);
        return ballController;
    }

    public Boss07MiniBunnyController CreateMiniBunnyController(Vector3 spawnPosition)
    {
        var bunnyController = Spawn(prefabMiniBunnyController, true);
        bunnyController.callbackOnDestroy = OnDestroyedBunny;
        bunnyController.transform.position = spawnPosition;
        bunnyController.Install(atkLevel, 0);
        return bunnyController;
    }

    public Boss07LaserController CreateLaserController()
    {
        var laserController = Spawn(prefabLaserController, true);
        // Placed at the origin. Boss07LaserController then writes the beam endpoints from world
        // positions such as the hold point and the player.
        laserController.transform.position = Vector3.zero;
        laserController.Install(atkLevel, 0);
        return laserController;
    }

    public Boss07BulletController CreateBulletController(Vector3 position)
    {
        var bulletController = Spawn(prefabBulletController, false);
        bulletController.transform.position = position;
        bulletController.Install(atkLevel, 0);
        // Run here, unlike the other Create methods, whose callers run the new instance
        // themselves.
        bulletController.Run();
        return bulletController;
    }

    private Vector2 GetNextPosition()
    {
        // The x offset is a random sign times 0.25 to 2.5, so x lands in [-2.5, -0.25] or [0.25,
        // 2.5], at least 0.25 from center. The y value lands between 1.5 and 4.5.
        var positionPivot = new Vector2(0f, 3f);
        var nextPosition = Vector2.zero;
        nextPosition.x = positionPivot.x + (Random.value < 0.5f ? 1 : -1) * Random.Range(0.25f, 2.5f);
        nextPosition.y = positionPivot.y + Random.Range(-1.5f, 1.5f);
        return nextPosition;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        // Kept hidden until Appear moves the body above the screen, so the boss is not seen at its
        // spawn point.
        viewObject.gameObject.SetActive(false);
    }

    public override void Run()
    {
        base.Run();
        StartShow();
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);
        // Keeps the boss health bar in step with hp after the base class applies the damage.
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        base.SetUpHit(_bodyOfBullet);
        // A skill hit also affects the boss's bullets. If the skill's parent has an
        // AlchemyBangController, the bullets turn to gold; any other skill clears them. Nothing
        // happens if no bullet controller exists yet.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            var root = _bodyOfBullet.transform.parent.gameObject;
            var alchemyBangController = root.GetComponent<AlchemyBangController>();
            if (alchemyBangController != null)
            {
                if (bulletController != null)
                {
                    bulletController.StartChangeBulletIntoGold(alchemyBangController);
                }
            }
            else
            {
                if (bulletController != null)
                {
                    bulletController.StartClearAllBullets();
                }
            }
        }
    }

    public override void DestroyEnemy()
    {
        // Despawning each pooled type first leaves no balls, lasers, bunnies, wheel or bullets
        // behind once the boss is gone.
        DespawnAll(prefabBallController);
        DespawnAll(prefabLaserController);
        DespawnAll(prefabMiniBunnyController);
        DespawnAll(prefabWheelController);
        DespawnAll(prefabBulletController);
        base.DestroyEnemy();
    }

    public Coroutine StartShow()
    {
        return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartAppear();
        yield return StartControl();
    }

    public Coroutine StartAppear()
    {
        return StartCoroutine(Appear());
    }

    public IEnumerator Appear()
    {
        yield return Yielders.FixedUpdate;
        // MovePosition to y 10 puts the boss above the play area before it is shown; it then
        // slides down to y 2.5.
        body.MovePosition(new Vector2(0f, 10f));
        viewObject.gameObject.SetActive(true);
        yield return StartMove(new Vector2(0f, 2.5f), moveDuration);
        // Damage and the health bar are enabled only after the entry move ends.
        canBeDamaged = true;
        InstallBossHeatlthBar();
        yield return null;
    }

    public Coroutine StartControl()
    {
        return StartCoroutine(Control());
    }

    public IEnumerator Control()
    {
        while (true)
        {
            // Yields on the summon animation, while SummonBall, started from that animation's
            // callback, runs without being awaited.
            yield return StartChargeAndSummonBalls();
            yield return StartWaitForSeconds(0.4f);
            yield return viewObject.StartBeginFlashEyesAnimation();
            // At most two laser rounds of three shots each. The loop stops as soon as no balls
            // remain.
            for (int i = 0; i < 2; ++i)
            {
                if (listBallController.Count > 0)
                {
                    yield return StartMove(GetNextPosition(), moveDuration);
                    yield return StartShootLaserToPlayer(3);
                }
                else
                {
                    break;
                }
            }
            yield return viewObject.StartEndFlashEyesAnimation();
            // Stopping the wheel holds the remaining balls in place before they are broken one by
            // one.
            wheelController.StopRotate();
            yield return StartMove(new Vector3(0f, 3.5f, 0f), moveDuration);
            while (listBallController.Count > 0)
            {
                // A random ball is removed from the list before breaking so it cannot be picked
                // again. BreakBall is not awaited, so breaks overlap, one starting every 0.4
                // seconds.
                var ballController = listBallController.GetRandom();
                listBallController.Remove(ballController);
                StartBreakBall(ballController);
                yield return StartWaitForSeconds(0.4f);
            }
            yield return StartMove(new Vector2(0f, 3.5f), 0.4f);
            // First a left then right salvo fired alternately, then zigzag groups from both sides
            // with following lasers.
            yield return StartSummonAllBunnies();
            yield return StartShootAllBunnies();
            viewObject.StartIdleAnimation();
            yield return StartMove(new Vector2(0f, 3.5f), 0.4f);
            yield return StartSummonAllBunnies2Sides();
            yield return StartShootAllBunnyZigzagAndShootLaserFollowPlayer();
        }
    }

    public Coroutine StartMove(Vector3 toPosition, float speed)
    {
        return StartCoroutine(Move(toPosition, speed));
    }

    public IEnumerator Move(Vector3 toPosition, float duration)
    {
        // Interpolates x and y with SmoothStep on fixed steps, with t advancing by fixedDeltaTime
        // / duration. With a 0.02 step, a 0.4 duration takes 20 steps.
        var fromPosition = transform.position;
        var nextPosition = fromPosition;
        var t = 0f;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            t += fixedDeltaTime / duration;
            nextPosition.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
            nextPosition.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
            body.MovePosition(nextPosition);
            // Equals compares components exactly. The x and y values land on the target once t
            // reaches 1, because SmoothStep clamps t.
            if (nextPosition.Equals(toPosition)) yield break;
        }
    }

    public Coroutine StartChargeAndSummonBalls()
    {
        return StartCoroutine(ChargeAndSummonBalls());
    }

    public IEnumerator ChargeAndSummonBalls()
    {
        yield return viewObject.StartBeginSummonBallAnimation(OnTriggerAnimationSummonBall);
    }

    public Coroutine StartShootAllBunnyZigzagAndShootLaserFollowPlayer()
    {
        return StartCoroutine(ShootAllBunnyZigzagAndShootLaserFollowPlayer());
    }

    public IEnumerator ShootAllBunnyZigzagAndShootLaserFollowPlayer()
    {
        // One random direction is shared by all bunnies so the whole group zigzags in step.
        var direction = Random.value > 0.5f ? 1 : -1;
        for (int i = 0; i < listMiniBunnyController.Count; ++i)
        {
            listMiniBunnyController[i].StartDestroyWhenOutOfCamera();
            listMiniBunnyController[i].StartMoveZigzag(direction);
        }
        yield return viewObject.StartBeginFlashEyesAnimation();
        var timeCount = 0;
        // At most two laser sweeps, fewer if every bunny has already been destroyed.
        while (listMiniBunnyController.Count > 0 && timeCount < 2)
        {
            timeCount++;
            yield return StartMove(GetNextPosition(), moveDuration);
            yield return StartShootLaserFollowPlayer();
        }
        yield return viewObject.StartEndFlashEyesAnimation();
    }

    public Coroutine StartSummonBall()
    {
        return StartCoroutine(SummonBall());
    }

    public IEnumerator SummonBall()
    {
        // Created only on the first summon. Later summons reuse the stopped wheel and restart its
        // rotation.
        if (wheelController == null)
        {
            wheelController = CreateWheelController();
            wheelController.Run();
        }
        // Seven balls, one per wheel holder, so the holder list needs at least seven entries.
        for (int i = 0; i < 7; ++i)
        {
            var ballController = CreateBallController();
            listBallController.Add(ballController);
            ballController.targetHolder = wheelController.viewObject.listBallHolder[i];
            ballController.Run();
            ballController.StartMoveToHolder(0.2f);
        }
        yield return StartWaitForSeconds(0.2f);
        // The 0.2 second wait lets the balls head to their holders before the wheel starts
        // turning.
        wheelController.StartRotate(100f);
        yield return StartWaitForSeconds(0.8f);
        viewObject.StartIdleAnimation();
    }

    public Coroutine StartBreakBall(Boss07BallController targetBallController)
    {
        return StartCoroutine(BreakBall(targetBallController));
    }

    public IEnumerator BreakBall(Boss07BallController targetBallController)
    {
        // The warning plays before SetUpDie so the player sees which ball is about to burst.
        yield return targetBallController.StartWarn(0.8f);
        targetBallController.SetUpDie();
        if (bulletController == null)
        {
            bulletController = CreateBulletController(targetBallController.transform.position);
        }
        // The single bullet controller is moved to each breaking ball, so each burst of 10 fires
        // from that ball's spot.
        bulletController.transform.position = targetBallController.transform.position;
        yield return bulletController.StartShoot(10);
    }

    public Coroutine StartSummonAllBunnies()
    {
        return StartCoroutine(SummonAllBunnies());
    }

    public IEnumerator SummonAllBunnies()
    {
        // Flip is off for the left side and on for the right. Each side's summon is started from
        // its animation's callback.
        viewObject.StartSetFlip(false);
        yield return viewObject.StartAnimationSummonBunny(() =>
        {
            StartSummonBunny1Side(-1);
        });
        viewObject.StartSetFlip(true);
        yield return viewObject.StartAnimationSummonBunny(() =>
        {
            StartSummonBunny1Side(1);
        });
    }

    public Coroutine StartSummonAllBunnies2Sides()
    {
        return StartCoroutine(SummonAllBunnies2Sides());
    }

    public IEnumerator SummonAllBunnies2Sides()
    {
        // Both groups are added inside the animation callback, so the wait below covers both
        // sides.
        var wait = new WaitForCoroutines();
        yield return viewObject.StartSummonBunny2SidesAnimation(() =>
        {
            wait.Add(StartSummonBunnyGroupZigzag(-1));
            wait.Add(StartSummonBunnyGroupZigzag(1));
        });
        yield return wait;
    }

    public Coroutine StartSummonBunnyGroupZigzag(int side)
    {
        return StartCoroutine(SummonBunnyGroupZigzag(side));
    }

    public IEnumerator SummonBunnyGroupZigzag(int side)
    {
        var wait = new WaitForCoroutines();
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                var summonPosition = transform.position;
                // On side 1, column j starts at half the camera width plus 0.4, 1.2, 2.0 or 2.8.
                // SummonBunny moves it in by half the width, so it ends 0.4 to 2.8 from center.
                // Rows i sit 2, 3 and 4 units below the boss, giving 12 bunnies per side.
                summonPosition.x = side * (Constant.HalfSizeOfCamera().x + 0.4f + 0.8f * j);
                summonPosition.y -= 2f + 1f * i;
                summonPosition.z += Random.Range(-1f, 1f);
                wait.Add(StartSummonBunny(summonPosition));
                // Spawning one bunny per frame staggers the spawns.
                yield return null;
            }
        }
        yield return wait;
    }

    public Coroutine StartSummonBunny1Side(int side)
    {
        return StartCoroutine(SummonAllBunnies1Side(side));
    }

    public IEnumerator SummonAllBunnies1Side(int side)
    {
        var wait = new WaitForCoroutines();
        for (int i = 0; i < maxBunnyAmount; ++i)
        {
            var summonPosition = transform.position;
            // Spawned 2 units beyond the camera edge with jitter. After SummonBunny moves them in
            // by half the camera width, they sit about 2 units from center, plus or minus 0.5.
            summonPosition.x = side * (Constant.HalfSizeOfCamera().x + 2f) + Random.Range(-0.5f, 0.5f);
            summonPosition.y += Random.Range(-1f, 1f);
            summonPosition.z += Random.Range(-1f, 1f);
            wait.Add(StartSummonBunny(summonPosition));
            yield return null;
        }
        yield return wait;
    }

    public Coroutine StartSummonBunny(Vector3 summonPosition)
    {
        return StartCoroutine(SummonBunny(summonPosition));
    }

    public IEnumerator SummonBunny(Vector3 summonPosition)
    {
        // Side comes from the sign of x, and the bunny then travels half the camera width toward
        // the center.
        var side = summonPosition.x < 0f ? -1 : 1;
        var bunnyController = CreateMiniBunnyController(summonPosition);
        bunnyController.Run();
        listMiniBunnyController.Add(bunnyController);
        var toPosition = summonPosition;
        toPosition.x = summonPosition.x - side * Constant.HalfSizeOfCamera().x;
        yield return bunnyController.StartMoveToPosition(toPosition, 0.2f);
    }

    public Coroutine StartShootAllBunnies()
    {
        return StartCoroutine(ShootAllBunny());
    }

    public IEnumerator ShootAllBunny()
    {
        int side = Random.value > 0.5f ? 1 : -1;
        // Splits bunnies by side of the screen. A bunny exactly at x 0 goes in neither list.
        var listMiniBunnyControllerA = listMiniBunnyController.FindAll(item => item.transform.position.x < 0f).ToList();
        var listMiniBunnyControllerB = listMiniBunnyController.FindAll(item => item.transform.position.x > 0f).ToList();
        while (true)
        {
            // Bunnies destroyed in the meantime are dropped, so the loop ends once both sides are
            // empty.
            listMiniBunnyControllerA.RemoveAll(item => !item.isActiveAndEnabled);
            listMiniBunnyControllerB.RemoveAll(item => !item.isActiveAndEnabled);
            if (listMiniBunnyControllerA.Count == 0 && listMiniBunnyControllerB.Count == 0) break;
            // Sides alternate each pass, starting from a random side. A pass on an empty side only
            // flips the side.
            if (side < 0)
            {
                if (listMiniBunnyControllerA.Count > 0)
                {
                    viewObject.StartSetFlip(false);
                    yield return viewObject.StartShootBunnyAnimation(() =>
                    {
                        // Speed rises as a side empties. With 10 of a maxBunnyAmount of 10 left,
                        // percent is 0 and speed is 2; with 1 left, percent is 0.9 and speed is
                        // 3.8. Counts above maxBunnyAmount give a negative percent, which Lerp
                        // clamps to minBunnySpeed.
                        var percent = 1f - ((float)listMiniBunnyControllerA.Count / maxBunnyAmount);
                        var shootSpeed = Mathf.Lerp(minBunnySpeed, maxBunnySpeed, percent);
                        StartShootBunny(listMiniBunnyControllerA[0], shootSpeed);
                        listMiniBunnyControllerA.RemoveAt(0);
                    });
                }
                side = -side;
            }
            else
            {
                if (listMiniBunnyControllerB.Count > 0)
                {
                    viewObject.StartSetFlip(true);
                    yield return viewObject.StartShootBunnyAnimation(() =>
                    {
                        var percent = 1f - ((float)listMiniBunnyControllerB.Count / maxBunnyAmount);
                        var shootSpeed = Mathf.Lerp(minBunnySpeed, maxBunnySpeed, percent);
                        StartShootBunny(listMiniBunnyControllerB[0], shootSpeed);
                        listMiniBunnyControllerB.RemoveAt(0);
                    });
                }
                side = -side;
            }
        }
        yield return null;
    }

    public Coroutine StartShootBunny(Boss07MiniBunnyController bunnyController, float shootSpeed)
    {
        return StartCoroutine(ShootBunny(bunnyController, shootSpeed));
    }

    public IEnumerator ShootBunny(Boss07MiniBunnyController bunnyController, float shootSpeed)
    {
        if (bunnyController.isActiveAndEnabled)
        {
            // Aimed at the player when present, otherwise in a random downward direction.
            var direction = transformPlayer != null ? (((Vector2)transformPlayer.position - (Vector2)bunnyController.transform.position).normalized)
                : new Vector2(Random.Range(-1f, 1f), -1f).normalized;
            bunnyController.StartDestroyWhenOutOfCamera();
            yield return bunnyController.StartShoot(direction, shootSpeed);
        }
        
    }

    public Coroutine StartShootLaserToPlayer(int shootAmount)
    {
        return StartCoroutine(ShootLaserToPlayer(shootAmount));
    }

    public IEnumerator ShootLaserToPlayer(int shootAmount)
    {
        var waitForCoroutines = new WaitForCoroutines();
        yield return viewObject.StartBeginShootLaserAnimation();
        for (int i = 0; i < shootAmount; ++i)
        {
            // Iterations where the player is absent fire nothing and also skip the 0.8 second gap.
            if (transformPlayer != null)
            {
                var laserController = CreateLaserController();
                laserController.Run();
                waitForCoroutines.Add(laserController.StartWarnAndShootLaser(viewObject.holdLaser.transform.position, transformPlayer.position, () =>
                {
                    viewObject.StartCastShootLaserAnimation();
                }));
                yield return StartWaitForSeconds(0.8f);
            }
        }
        // Waits for every laser to finish before ending the laser animation.
        yield return waitForCoroutines;
        yield return viewObject.StartEndShootLaserAnimation();
    }

    public Coroutine StartShootLaserFollowPlayer()
    {
        return StartCoroutine(ShootLaserFollowPlayer());
    }

    public IEnumerator ShootLaserFollowPlayer()
    {
        yield return viewObject.StartBeginShootLaserAnimation();
        // Waits for a player to exist so the laser has a target position.
        yield return new WaitUntil(() => transformPlayer != null);
        var laserController = CreateLaserController();
        laserController.Run();
        yield return laserController.StartWarnAndShootLaserFollowPlayer(viewObject.holdLaser.transform.position, transformPlayer.position
            , () =>
            {
                viewObject.StartCastShootLaserAnimation();
            });
        yield return viewObject.StartEndShootLaserAnimation();
    }
}
