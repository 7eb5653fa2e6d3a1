/*
 * Drives a monster that enters along its path and turns Idle once it can be damaged. While Idle,
 * any hit starts a single attack coroutine. The coroutine runs three rounds, each with two random
 * short dashes inside the camera view, then an attack animation that ends after two hand switches.
 * Afterwards the monster returns to Idle and resumes its spline, or retreats if Retreat was
 * requested during the attack. Slow effects scale both the dash speed and the gun's firing tempo.
 */
using System.Collections;
using SWS;
using UnityEngine;

public class EventMonster01Controller : MonsterWithCustomPathController {
    public enum MyState {
        None = 0, Intro, Idle, Retreat, Attack
    }
    
    [Header("My Setting")]
    public MyState currentState;
    public GunController angryGun;
    public AudioClip sfxShot;
    public AudioClip sfxMove;
    public AudioClip sfxAngry;
    /// <summary>
    /// Set by SetUpSwitchHand on the second switch and polled each frame by DoActionAttack.
    /// </summary>
    private bool attackFinished;
    private int countAttack;
    /// <summary>
    /// Holds the running attack coroutine; while it is non-null no second attack starts. It is
    /// cleared when the attack ends and in Reset.
    /// </summary>
    private IEnumerator actionAttack;
    /// <summary>
    /// Dash speed in units per second before the slow percentage is applied.
    /// </summary>
    private float speedWhenAngry = 10f;
    public override IEnemyController.TypeEnemy typeEnemy {
        get { return IEnemyController.TypeEnemy.EventMonster_01; }
    }

    public override void Awake () {
        base.Awake();
    }

    public override void Install (int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath) {
        base.Install(level, index, movePath, retreatPath, idlePath);
        angryGun.Install(gameObject, 1, null);
        angryGun.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(angryGun, level);
        // None is required for Run's call to Intro to pass its guard.
        currentState = MyState.None;
    }

    public override void Run () {
        base.Run();
        Intro();
    }

    void Intro () {
        // Only the first Run after Install or Reset starts the intro.
        if (currentState == MyState.None) {
            currentState = MyState.Intro;
            StartMove();
            StartCoroutine(DoActionCheckToBeginIdle());
        }
    }

    IEnumerator DoActionCheckToBeginIdle () {
        // Checks once per frame until the base class allows damage.
        while (!canBeDamaged) {
            yield return null;
        }

        SetUpIdle();
    }

    void SetUpIdle () {
        // A Retreat state is never overwritten here, so a retreat requested before the intro
        // completes sticks.
        if (currentState == MyState.Intro || currentState == MyState.Attack) {
            currentState = MyState.Idle;
        }
    }

    [ContextMenu("Attack")]
    void SetUpAttack () {
        // Hits arriving during Intro, Attack or Retreat do not start an attack.
        if (currentState == MyState.Idle) {
            currentState = MyState.Attack;
            AudioManager.PlaySound(sfxAngry, 1.0f);
            if (actionAttack == null) {
                actionAttack = DoActionAttack();
                StartCoroutine(actionAttack);
            }
        }
    }

    IEnumerator DoActionAttack () {
        // The spline is stopped so the dashes can move the transform directly.
        splineMove.Stop();
        myAnimator.SetTrigger("Angry");
        yield return Yielders.Get(0.2f);
        for (int i = 0; i < 3; i++) {
            yield return StartCoroutine(DoActionMoveAndWaitAttack());
            yield return StartCoroutine(DoActionMoveAndWaitAttack());
            // Both counters are reset before triggering, so SetUpSwitchHand counts this round from
            // zero.
            attackFinished = false;
            countAttack = 0;
            myAnimator.SetTrigger("Attack");
            while (!attackFinished) {
                yield return null;
            }
            yield return null;
            myAnimator.SetTrigger("Angry");
        }
        yield return Yielders.Get(0.5f);
        // Retreat called mid-attack only set the state, because its base call needs Idle or Intro.
        // Forcing Idle lets Retreat pass that guard and actually run base.Retreat.
        if (currentState != MyState.Retreat) {
            SetUpIdle();
            myAnimator.SetTrigger("Idle");
            splineMove.StartMoveAtLastPoint();
        } else {
            currentState = MyState.Idle;
            Retreat();
            myAnimator.SetTrigger("Idle");
        }
        // Cleared so a later hit can start a new attack.
        actionAttack = null;
    }

    IEnumerator DoActionMoveAndWaitAttack () {
        // Offsets x by ±1–2.5 and y by ±0.5–1. For example, (0,0) with +1.8 and -0.7 gives
        // (1.8,-0.7).
        Vector3 _tmpDes = transform.position;
        if (Random.Range(0, 2) != 0) {
            _tmpDes.x += Random.Range(1.0f, 2.5f);
        } else {
            _tmpDes.x -= Random.Range(1.0f, 2.5f);
        }
        if (Random.Range(0, 2) != 0) {
            _tmpDes.y += Random.Range(0.5f, 1f);
        } else {
            _tmpDes.y -= Random.Range(0.5f, 1f);
        }

        var _camPos = Camera.main.transform.position;
        var _sizeOfCam = Constant.sizeOfSceneGamePlay;
        // Clamps the target to the camera rectangle, inset 1 unit horizontally and 1.5 vertically.
        // For example, camera x 0 and width 10 allow x from -4 to 4.
        if (_tmpDes.x < _camPos.x - _sizeOfCam.x / 2 + 1) {
            _tmpDes.x = _camPos.x - _sizeOfCam.x / 2 + 1;
        } else if (_tmpDes.x > _camPos.x + _sizeOfCam.x / 2 - 1) {
            _tmpDes.x = _camPos.x + _sizeOfCam.x / 2 - 1;
        }

        if (_tmpDes.y < _camPos.y - _sizeOfCam.y / 2 + 1.5f) {
            _tmpDes.y = _camPos.y - _sizeOfCam.y / 2 + 1.5f;
        } else if (_tmpDes.y > _camPos.y + _sizeOfCam.y / 2 - 1.5f) {
            _tmpDes.y = _camPos.y + _sizeOfCam.y / 2 - 1.5f;
        }

        // Keeps the target in the upper half of the view; the example's y of -0.7 becomes the
        // camera's y of 0.
        if (_tmpDes.y < _camPos.y) {
            _tmpDes.y = _camPos.y;
        }

        Quaternion _tmpQuaternion = Quaternion.identity;
        // The loop stops once the accumulated step length reaches this starting 2D distance, not
        // on exact arrival, so it can overshoot by up to one step.
        float _distance = Vector2.Distance(transform.position, _tmpDes);
        Vector3 _tmpVelocity = Vector3.zero;
        float _zAngle = 0;
        float _speed = 0;
        var _tmpS = 0f;
        AudioManager.PlaySound(sfxMove, 1.0f);
        while (_tmpS < _distance) {
            yield return Yielders.FixedUpdate;
            Vector3 _dir = _tmpDes - transform.position;
            _dir.Normalize();
            // Subtracting 90 degrees is needed because the step is applied along local up;
            // rotating (0,v,0) by this angle points it along _dir.
            _zAngle = Mathf.Atan2(_dir.y, _dir.x) * Mathf.Rad2Deg - 90;

            _tmpQuaternion = Quaternion.Euler(0f, 0f, _zAngle);
            Vector3 _pos = transform.position;
            // For example, 30 percent slow gives 10 × 0.7 = 7 units per second.
            _speed = speedWhenAngry * ((100.0f - totalPercentSlowSpeed) / 100.0f);
            _tmpVelocity = new Vector3(0, _speed * Time.fixedDeltaTime, 0);
            _pos += _tmpQuaternion * _tmpVelocity;
            transform.position = _pos;
            _tmpS += _speed * Time.fixedDeltaTime;
        }
        yield return null;
    }

    public void SetUpShot () {
        angryGun.SetUpShot();
    }

    public void SetUpSwitchHand () {
        // Mirrors the sprite horizontally on each switch.
        var _scale = transform.localScale;
        _scale.x = -_scale.x;
        transform.localScale = _scale;
        countAttack++;
        // The first switch retriggers the Attack animation; the second ends the round.
        if (countAttack >= 2) {
            countAttack = 0;
            attackFinished = true;
        } else {
            myAnimator.SetTrigger("Attack");
        }
    }
    
    public override void SetUpHit (Collider2D _bodyOfBullet) {
        base.SetUpHit(_bodyOfBullet);
        // After the base hit handling, any hit can start an attack if the monster is Idle.
        SetUpAttack();
    }

    public override void SetUpHit (BulletParticleInfo _bulletInfo, Vector3 _posOfHit) {
        base.SetUpHit(_bulletInfo, _posOfHit);
        SetUpAttack();
    }

    /// <summary>
    /// Each effect rolls independently: an integer from 0 to 99 below the chance applies it, so
    /// slowChance 25 succeeds on 25 of 100 values.
    /// </summary>
    public override void SetStatusEffect (IBulletInfo _bulletInfo) {
        if (_bulletInfo.canSlowEnemy) {
            int _rand = Random.Range(0, 100);
            if (_rand < _bulletInfo.valueDetail.slowChance) {
                SetUpSlow(_bulletInfo.valueDetail.timeSlow, GetActuallyPercentSpeedSlow(_bulletInfo.valueDetail.percentSpeedSlow));
            }
        }
        if (_bulletInfo.canPoisonedEnemy) {
            int _rand = Random.Range(0, 100);
            if (_rand < _bulletInfo.valueDetail.poisonChance) {
                SetUpPoison(_bulletInfo.valueDetail.timePoison, GetActuallyDamagedByPoison(_bulletInfo.valueDetail.damagePoison));
            }
        }
        if (_bulletInfo.canBurnEnemy) {
            int _rand = Random.Range(0, 100);
            if (_rand < _bulletInfo.valueDetail.burnChance) {
                SetUpBurned(_bulletInfo.valueDetail.timeBurn, GetActuallyPercentDamageBonusWhenBeBurned(_bulletInfo.valueDetail.percentDamageBonusWhenBurn));
            }
        }
    }

    public override void SetUpSlow (float _time, float _percentSpeedSlow) {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // Uses the same factor as the dash speed, so 30 percent slow sets the tempo factor to 0.7.
        angryGun.SetUpTempoShotInfo((100.0f - totalPercentSlowSpeed) / 100.0f);
    }

    public override void FinishSlow (float _percentSpeedSlow) {
        base.FinishSlow(_percentSpeedSlow);
        angryGun.SetUpTempoShotInfo((100.0f - totalPercentSlowSpeed) / 100.0f);
    }

    public override void SetUpDie() {
        // Updating by 0.1 seconds applies the Idle pose at once, before the base death handling
        // runs.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Retreat () {
        // The state becomes Retreat in every case, so a running attack sees it when it finishes.
        if (currentState == MyState.Idle || currentState == MyState.Intro) {
            base.Retreat();
        }
        currentState = MyState.Retreat;
    }

    public override void Reset () {
        base.Reset();
        // Scale flips from hand switches can leave the sprite mirrored, so it is restored here.
        transform.localScale = new Vector3(1, 1, 1);
        actionAttack = null;
        angryGun.ResetData();
        currentState = MyState.None;
    }

    public override void CallEventDie () {
        base.CallEventDie();
        // Counts this kill in the gameplay collection statistics after the base death event.
        GamePlayManager.instance.collectionInfo.numEventMonster01Killed++;
    }

    /// <summary>
    /// Empty override, so gravity effects never move this monster.
    /// </summary>
    public override void SetUpGravitated (GravityInfo _gravityInfo) { }
}
