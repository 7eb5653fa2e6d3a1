/*
 * A homing monster that uses no path. It spawns at a random x, turns a compass transform toward
 * the player's mount at a limited rate, and moves along the compass's up axis with growing speed.
 * A follow coroutine steers and moves it each physics step and destroys it once it leaves the
 * camera area. A second coroutine can drop the target after a set time so that it flies straight
 * on. Slows and freezes act through one speed multiplier. Hits while attacking knock it back
 * unless a bullet knockback was just applied, and Reset returns the speeds to their Awake values.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SWS;

public class Monster07Controller : IMonsterController
{
    /// <summary>
    /// Unscaled speed captured in Awake; Reset restores it so the level ratio from Install is not
    /// applied twice when the enemy is reused.
    /// </summary>
    private float baseSpeed;
    public float speed;
    private float baseAcceleration;
    public float acceleration;
    public float knockbackRange;
    public float time;
    private float currentSpeed;
    /// <summary>
    /// Scales both the acceleration and the per-step movement: 1 when unaffected, 0 while frozen,
    /// and the slow factor while slowed.
    /// </summary>
    private float speedMultiplier;
    private float originalSpeedMultiplier;

    protected GameObject targetLocked;
    /// <summary>
    /// Heading in degrees around z, kept after the target is lost so the compass keeps turning
    /// toward the last aim.
    /// </summary>
    protected float zAngle;
    public float rotSpeed;
    public float timeFollowTarget;
    public Transform compass;
    
    /// <summary>
    /// Set when SetStatusEffect applies a bullet knockback, so the hit handlers skip their own
    /// knockback for that hit.
    /// </summary>
    private bool _isKnockBackByBullet;

    private IEnumerator actionFollow;
    private IEnumerator actionStopFollow;

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_07;
        }
    }

    public override void Awake()
    {
        base.Awake();
        baseSpeed = speed;
        baseAcceleration = acceleration;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        float _ratio = GetMoveSpeedRatioForLevel(level);
        // For example, a ratio of 1.5 turns a speed of 2 and an acceleration of 1 into 3 and 1.5.
        speed = speed * _ratio;
        acceleration = acceleration * _ratio;
        currentSpeed = speed;
        speedMultiplier = 1f;
        originalSpeedMultiplier = speedMultiplier;
        targetLocked = GamePlayManager.instance.playerManager.GetMount();
        // Spawn x is random in -4 to 4 at y 6; the exit check in DoActionFollow ignores the top
        // edge, so starting high does not destroy it.
        transform.position = new Vector3(UnityEngine.Random.Range(-4f, 4f), 6f);
    }

    public override void Run()
    {
        base.Run();
        Intro();
    }

    public override void Retreat()
    {
        base.Retreat();
    }

    public override void Reset()
    {
        base.Reset();
        StopAllCoroutines();
        actionFollow = null;
        actionStopFollow = null;
        _isKnockBackByBullet = false;
        acceleration = baseAcceleration;
        speed = baseSpeed;
        currentSpeed = speed;
        speedMultiplier = 1f;
        // Cancels any knockback tween still running on this object before it is reused.
        if (knockBackTween !=null) LeanTween.cancel(this.gameObject, knockBackTween.uniqueId);
        knockBackTween = null;
    }

    public void Intro()
    {
        SetUpFollow();
        StartCoroutine(CheckForCanBeDamaged2());
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        if (!isFreeze)
        {
            // Not applied while frozen, so the multiplier stays 0 and FinishFreeze picks up the
            // slow state; a 40 percent total slow gives 0.6.
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        if (!isFreeze)
        {
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        speedMultiplier = 0f;
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        if (!isSlow)
        {
            speedMultiplier = originalSpeedMultiplier;
        }
        else
        {
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }

    /// <summary>
    /// Stops steering and the follow timer; ResumeMoving restarts both through SetUpFollow, which
    /// also sets currentSpeed back to speed.
    /// </summary>
    public override void PauseMoving()
    {
        if (actionFollow != null) StopCoroutine(actionFollow);
        actionFollow = null;
        if (actionStopFollow != null) StopCoroutine(actionStopFollow);
        actionStopFollow = null;
    }

    public override void ResumeMoving()
    {
        SetUpFollow();
    }

    /// <summary>
    /// Every frame, canBeDamaged is true only while the position lies strictly inside a rectangle
    /// of Constant.sizeOfSceneGamePlay centred on the main camera.
    /// </summary>
    IEnumerator CheckForCanBeDamaged2()
    {
        while (true)
        {
            yield return null;
            Vector3 myPos = transform.position;
            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.sizeOfSceneGamePlay;
            if (myPos.x > camPos.x - (sizeOfCam.x / 2f) && myPos.x < camPos.x + (sizeOfCam.x / 2f) &&
                myPos.y > camPos.y - (sizeOfCam.y / 2f) && myPos.y < camPos.y + (sizeOfCam.y / 2f))
            {
                canBeDamaged = true;
            }
            else
            {
                canBeDamaged = false;
            }
        }
    }

    /// <summary>
    /// Does nothing before Install. It turns the compass straight at a live target at once, then
    /// starts the follow and stop-follow coroutines unless their handles show they are already
    /// running.
    /// </summary>
    public void SetUpFollow()
    {
        if(!isInstalled) return;
        currentSpeed  = speed;
        if (targetLocked != null && targetLocked.activeSelf)
        {
            Vector3 dir = targetLocked.transform.position - compass.position;
            dir.Normalize();
            // Movement is along the compass's local up axis, so 90 is subtracted from the atan2
            // angle. A target straight to the right gives atan2 0 and a z angle of -90, and the up
            // axis then points along +x.
            zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
            compass.rotation = Quaternion.Euler(0, 0, zAngle);
        }
        if (actionFollow == null)
        {
            actionFollow = DoActionFollow();
            StartCoroutine(actionFollow);
        }
        if (actionStopFollow == null)
        {
            actionStopFollow = DoActionWaitAndStopFollowingTarget();
            StartCoroutine(actionStopFollow);
        }
    }

    IEnumerator DoActionWaitAndStopFollowingTarget()
    {
        // A timeFollowTarget of -1 means the target is followed until it is lost.
        if (timeFollowTarget == -1f) yield break;
        if (targetLocked == null || !targetLocked.activeSelf) yield break;
        yield return new WaitForSeconds(timeFollowTarget);
        // Clearing the target makes DoActionFollow hold the last zAngle, so the monster flies
        // straight on.
        targetLocked = null;
        actionStopFollow = null;
        yield break;
    }

    IEnumerator DoActionFollow()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;
            if (targetLocked != null)
            {
                if (targetLocked.activeSelf == false)
                {
                    targetLocked = null;
                    Quaternion _desiredRot = Quaternion.Euler(0, 0, zAngle);
                    compass.rotation = Quaternion.RotateTowards(compass.rotation, _desiredRot, rotSpeed * Time.fixedDeltaTime);
                }
                else
                {
                    Vector3 dir = targetLocked.transform.position - compass.position;
                    dir.Normalize();
                    zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
                    Quaternion _desiredRot = Quaternion.Euler(0, 0, zAngle);
                    // RotateTowards caps each step at rotSpeed * fixedDeltaTime degrees; 180
                    // degrees per second at a 0.02 step turns at most 3.6 degrees.
                    compass.rotation = Quaternion.RotateTowards(compass.rotation, _desiredRot, rotSpeed * Time.fixedDeltaTime);
                }
            }
            else
            {
                Quaternion _desiredRot = Quaternion.Euler(0, 0, zAngle);
                compass.rotation = Quaternion.RotateTowards(compass.rotation, _desiredRot, rotSpeed * Time.fixedDeltaTime);
            }
			// The multiplier applies to both the speed gain and the displacement. At speed 2, a
			// 0.02 step and a multiplier of 1, the monster moves 0.04 units; at a multiplier of
			// 0.5 it moves 0.02.
			currentSpeed += acceleration * Time.fixedDeltaTime * speedMultiplier;
			Vector3 pos = transform.position;
			Vector3 velocity = new Vector3 (0, currentSpeed * Time.fixedDeltaTime * speedMultiplier, 0);
			pos += compass.rotation * velocity;
			transform.position = pos;
            Vector3 myPos = transform.position;
            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.SizeOfCamera();
            // Destroyed once it is more than one unit past the left, right or bottom edge of the
            // camera area from Constant.SizeOfCamera(); there is no check against the top.
            if (myPos.x < camPos.x - (sizeOfCam.x / 2f + 1) ||
                myPos.x > camPos.x + (sizeOfCam.x / 2f + 1) ||
                myPos.y < camPos.y - (sizeOfCam.y / 2f + 1))
            {
                DestroyEnemy();
                yield break;
            }
        }
    }

    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        if (!isInstalled) return;
        base.SetUpHit(_bulletInfo, _posOfHit);
        if (state == IEnemyController.State.die) return;
        // Knockback happens only while alive and attacking, pushing away from the hit point by
        // knockbackRange over time seconds.
        if (!_isKnockBackByBullet && state == IEnemyController.State.attack)
        {
            Vector2 _direction = (Vector2)(transform.position - _posOfHit);
            _direction.Normalize();
            SetUpKnockBack(time, _direction * knockbackRange);
        }
    }

    public override void SetUpHit(Collider2D _bodyOfCollider)
    {
        if (!isInstalled) return;
        base.SetUpHit(_bodyOfCollider);
        if (state == IEnemyController.State.die) return;
        if (!_isKnockBackByBullet && state == IEnemyController.State.attack)
        {
            // Pushes away from the parent of the hitting collider rather than from the collider
            // itself.
            Vector2 _direction = (Vector2)(transform.position - _bodyOfCollider.transform.parent.position);
            _direction.Normalize();
            SetUpKnockBack(time, _direction * knockbackRange);
        }
    }

    public override void SetUpHitByPet(Collider2D _bodyOfCollider)
    {
        if (!isInstalled) return;
        base.SetUpHitByPet(_bodyOfCollider);
        if (state == IEnemyController.State.die) return;
        if (!_isKnockBackByBullet && state == IEnemyController.State.attack)
        {
            Vector2 _direction = (Vector2)(transform.position - _bodyOfCollider.transform.parent.position);
            _direction.Normalize();
            SetUpKnockBack(time, _direction * knockbackRange);
        }
    }

    public override void SetStatusEffect(IBulletInfo _bulletInfo)
    {
        // Cleared first, so only a knockback rolled on this call suppresses the hit handlers' own
        // push.
        _isKnockBackByBullet = false;
        if (_bulletInfo.canSlowEnemy)
        {
            // Random.Range(0, 100) gives 0 to 99, so a chance of 100 always passes and a chance of
            // 0 never does.
            int _rdNumberForSlowChance = UnityEngine.Random.Range(0, 100);
            if (_rdNumberForSlowChance < _bulletInfo.valueDetail.slowChance)
            {
                if (_bulletInfo.canFreezeEnemy)
                {
                    float _rdNumberForFreezeChance = UnityEngine.Random.Range(0f, 100f);
                    // A freeze is tried only after the slow roll succeeds, with the freezing
                    // chance scaled by the slow chance. Values of 50 and 40 give 20 before
                    // GetActuallyFreezingChance, and the freeze is applied before the slow.
                    if (_rdNumberForFreezeChance < GetActuallyFreezingChance(_bulletInfo.valueDetail.freezingChance * _bulletInfo.valueDetail.slowChance / 100f))
                    {
                        SetUpFreeze(_bulletInfo.valueDetail.timeFreezing);
                    }
                }
                SetUpSlow(_bulletInfo.valueDetail.timeSlow, GetActuallyPercentSpeedSlow(_bulletInfo.valueDetail.percentSpeedSlow));
            }
        }
        else if (_bulletInfo.canFreezeEnemy)
        {
            int _rdNumberForFreezeChance = UnityEngine.Random.Range(0, 100);
            if (_rdNumberForFreezeChance < GetActuallyFreezingChance(_bulletInfo.valueDetail.freezingChance * _bulletInfo.valueDetail.slowChance / 100f))
            {
                SetUpFreeze(_bulletInfo.valueDetail.timeFreezing);
            }
        }
        if (_bulletInfo.canPoisonedEnemy)
        {
            int _rdNumberForSlowChance = UnityEngine.Random.Range(0, 100);
            if (_rdNumberForSlowChance < _bulletInfo.valueDetail.poisonChance)
            {
                SetUpPoison(_bulletInfo.valueDetail.timePoison, GetActuallyDamagedByPoison(_bulletInfo.valueDetail.damagePoison));
            }
        }

        if (_bulletInfo.canBurnEnemy)
        {
            int _rdNumberForBurnChance = UnityEngine.Random.Range(0, 100);
            if (_rdNumberForBurnChance < _bulletInfo.valueDetail.burnChance)
            {
                SetUpBurned(_bulletInfo.valueDetail.timeBurn, GetActuallyPercentDamageBonusWhenBeBurned(_bulletInfo.valueDetail.percentDamageBonusWhenBurn));
            }
        }

        if (_bulletInfo.canKnockBack)
        {
            int _rdNumberForKnockBackChance = UnityEngine.Random.Range(0, 100);
            if (_rdNumberForKnockBackChance < _bulletInfo.valueDetail.knockBackInfo.knockBackChance)
            {
                SetUpKnockBack(_bulletInfo.valueDetail.knockBackInfo.timeKnockBack, _bulletInfo.valueDetail.knockBackInfo.knockBackRange, _bulletInfo);
				_isKnockBackByBullet = true;
            }
        }
    }

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster07Killed++;
	}
}
