using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pet attack that dashes out from the pet (push), then flies back to it (comeBack), and repeats
/// while state stays shot.
/// </summary>
public class ButtController : IGunController
{
    [SpaceAttribute(10)]
    public BulletInfo myBulletInfo;
    /// <summary>
    /// -1 repeats with no limit. 0 stops at once without dashing. A positive value counts only the
    /// cycles that actually dashed.
    /// </summary>
    public int numButtLoop = -1; //Số lần lao (-1 infinity)

    private enum SubState
    {
        none, push, comeBack
    }

    /// <summary>
    /// Holds push or comeBack only while a dash or a return is running. The attack loop and the two
    /// steps wait on it.
    /// </summary>
    private SubState currentSubState = SubState.none;
    [Space(10)]
    [Header("Thời gian Pet lao ra, đâm và quay về")]
    private int countTimeButt = 0;
    public float rangePush;//Tầm lao
    public float rotSpeed;//Tốc độ xoay ( Khi xoay nhưn gnó -> không dùng findTargetController)

    public FindTargetController findTargetController; //Để giành tìm quái
    [Header("Điểm mục tiêu xoay để hướng về đích")]
    [Tooltip("Toạ độ kim chỉ nam")]
    public Transform compass; //Đồ xoay ( Quay kim chỉ nam ấy ) để hướng về quái 
    protected Transform myCompass //toạ độ của đồ xoay
    {
        get
        {
            if (compass == null)
            {
                return this.transform;
            }
            return compass;
        }
    }
    [Header("Mục tiêu")]
    public bool pushAtTarget;//Mục tiêu -> true = 1 quái nào đó theo kiểu tìm kiểm, false = kiểu lao về hướng trước mặt
    public bool autoFindTarget; // Tự động tìm mục tiêu

    [Space(10)]
    [Header("Thông tin khác")]
    public AudioClip sfxButt; //Âm thanh beep beep...
    public float speedPush; //Tốc độ lao
    public float speedComeback; //Tốc độ quay về
    public GameObject auraAttack; //Ấu ra Pet color
    public ParticleSystem trail; //Hiệu ứng bay 
    public IPetController myPetController; // Điều khiển pet
    //------------------------------------------------
    public System.Action callbackStartPush;
    public System.Action callbackPushFinished;
    public System.Action callbackComeBackFinished;

    GameObject targetLocked;// Mục tiêu bị Lock
    public override TypeGun typeGun
    {
        get
        {
            return TypeGun.butt;
        }
    }

    /// <summary>
    /// Gives 0 when the gun is not installed, has no gunValueDetail or has attack speed 0, so there
    /// is never a division by zero. Attack speed 2 gives 0.5 s. Values set here are ignored.
    /// </summary>
    public float timeDelayToButt
    {
        get
        {
            if (!isInstalled || gunValueDetail == null || currentAttackSpeed == 0)
            {
                return 0;
            }
            return 1 / currentAttackSpeed;
        }
        set { }
    }

    private bool canButt = false; //Cho phép luỵ pet (nhào)

    void Awake()
    {
        ResetData();
    }

    public override void ResetData()
    {
        base.ResetData();
        myBulletInfo.ResetData();
        state = State.none;
        currentSubState = SubState.none;
        canButt = false;
        isInstalled = false;
        tempoShot = 1;
        countTimeButt = 0;
        auraAttack.SetActive(false);
        if (trail != null)
        {
            trail.Stop();
        }
        targetLocked = null;
        // Callbacks are dropped on every reset, so subscribers must register again after each
        // ResetData.
        callbackStartPush = null;
        callbackPushFinished = null;
        callbackComeBackFinished = null;
        // The forward dash moves along the compass's local up, so after a reset it heads along
        // world +y.
        myCompass.rotation = Quaternion.identity;
        // Runs last, so a reset during an attack stops the loop after every field is already
        // cleared.
        StopAllCoroutines();
    }

    public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null)
    {
        // A second Install has no effect until ResetData clears isInstalled.
        if (isInstalled) return; // Nếu cài rồi thì thôi
        currentLevelOfBullet = _lvBullet; // Thu được thì lưu lại level
        // With no GunInfo the previous gunValueDetail is kept for the new level.
        if(_gunInfo != null)
        {
            gunValueDetail = new GunValueDetail(_gunInfo, currentLevelOfBullet);
        }
        whoShot = _whoShot; //Lưu thằng đã gọi
        isInstalled = true;
        //---CHỈ số ban đầu
        if (gunValueDetail != null && gunValueDetail.gunsLevelDetail != null &&
            currentLevelOfBullet - 1 >= 0 &&
            currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count)
        {
            // Status effects are set up only when the level is in 1..gunsLevelDetail.Count.
            gunValueDetail.freezeStatusEffect.Init(currentLevelOfBullet);
            gunValueDetail.poisonStatusEffect.Init(currentLevelOfBullet);
            gunValueDetail.burnStatusEffect.Init(currentLevelOfBullet);
        }
        myBulletInfo.Init(this);
    }

    public override void SetInfoAgain()
    {
        myBulletInfo.Init(this);
    }

    public void SetTarget(GameObject _target)
    {
        targetLocked = _target;
    }

    public override void SetUpShot()
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        // Repeated calls while shooting don't start a second attack loop.
        if (currentState != State.shot)
        {
            currentState = State.shot;
            canButt = true;
            countTimeButt = 0;
            StartCoroutine(DoActionAttack());
        }
    }

    /// <summary>
    /// Waits out any dash or return still running from an earlier loop, so two loops never move the
    /// pet at once.
    /// </summary>
    private IEnumerator DoActionAttack()
    {
        if (numButtLoop == 0)
        {
            SetUpStopShot();
            yield break;
        }
        while (currentSubState == SubState.push)
        {
            yield return Yielders.FixedUpdate;
        }
        while (currentSubState == SubState.comeBack)
        {
            yield return Yielders.FixedUpdate;
        }
        while (state == State.shot)
        {
            bool _hasAction = false;
            // While paused (canButt false) nothing dashes or counts. The loop just ticks each
            // fixed step.
            if (canButt) //phát shot luôn
            {
                if (pushAtTarget) //Mục tiêu là quái bất kì
                {
                    // autoFindTarget refreshes the target every cycle and prefers a locked target
                    // over a new search. Without it, the target from SetTarget is used.
                    if (autoFindTarget && findTargetController != null)
                    {
                        if (findTargetController.HasLockedTarget)
                        {
                            targetLocked = findTargetController.TargetLocked;
                        }
                        else
                        {
                            targetLocked = findTargetController.FindTarget();
                        }
                    }
                    if (targetLocked != null && targetLocked.activeSelf)
                    {
                        _hasAction = true;
                        yield return StartCoroutine(DoActionPush());
                        yield return StartCoroutine(DoActionComeBack());
                    }
                }
                else //mục tiêu là hướng trước mặt
                {
                    _hasAction = true;
                    yield return StartCoroutine(DoActionPush());
                    yield return StartCoroutine(DoActionComeBack());
                }
                // Cycles skipped for lack of a live target are not counted. numButtLoop 3 stops
                // after the third return.
                if (_hasAction && numButtLoop >= 0)
                {
                    countTimeButt++;
                    if (countTimeButt >= numButtLoop)
                    {
                        SetUpStopShot();
                        break;
                    }
                }
            }
            // A stop during a dash takes effect only after that dash and its return finish.
            if (state != State.shot)
            {
                break;
            }
            if (_hasAction)
            {
                // Delay is 1 / attack speed / tempoShot. Attack speed 2 and tempo 2 give 0.25 s.
                yield return Yielders.Get(timeDelayToButt / tempoShot); // Delay giữa lia đạn
            }
            else
            {
                yield return Yielders.FixedUpdate;
            }
        }
    }

    /// <summary>
    /// Turns damage on and following off for the whole dash. Both are set even when no movement
    /// follows.
    /// </summary>
    IEnumerator DoActionPush()
    {
        if (currentSubState == SubState.push)
        {
            yield break;
        }
        currentSubState = SubState.push;
        myPetController.canMakeDamage = true;
        myPetController.canFollow = false;
        if (auraAttack != null)
        {
            auraAttack.SetActive(true);
        }
        if (trail != null)
        {
            trail.Play();
        }
        if (pushAtTarget)
        {
            if (targetLocked != null && targetLocked.activeSelf)//Kiểm tra mục tiêu Còn tồn tại ko
            {
                if (Vector2.Distance(transform.position, targetLocked.transform.position) > rangePush) // vs lại tầm push
                {
                    currentSubState = SubState.none; // lệnh chuyển phần sau từ none => comeBack
                }
                else // Tìm thấy mục tiêu và nó trong tầm push
                {//---Xoay nó qua mục tiêu
                    if (callbackStartPush != null)
                    {
                        callbackStartPush();
                    }
                    Vector3 dir = targetLocked.transform.position - myCompass.position;
                    dir.Normalize();
                    // Atan2 measures from +x, but the dash runs along local +y, hence -90. A
                    // target straight right gives 0 - 90 = -90, turning +y onto +x.
                    float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                    myCompass.rotation = Quaternion.Euler(0, 0, zAngle);
                    Vector3 _des = transform.position; // Vị trí mục tiêu = pos của nó
                    // The length is the distance from the pet to the target. The direction is
                    // measured from the compass, so the end point matches the target only when the
                    // compass sits on the pet.
                    Vector3 velocity = new Vector3(0, Vector2.Distance(targetLocked.transform.position, transform.position), 0);
                    _des += myCompass.rotation * velocity;
                    // Travel time is distance / speedPush. 3 units at speed 6 take 0.5 s.
                    float _timeToMove = Vector2.Distance(transform.position, _des) / speedPush;
                    LeanTween.move(gameObject, _des, _timeToMove) // Di chuyển di chuyển đến nó
                    .setOnComplete(() =>
                    {
                        // Only this callback ends the dash. The wait loop below blocks until the
                        // tween completes.
                        currentSubState = SubState.none; //khi đến rồi thì để lệnh chuyển comeBack
                        if (callbackPushFinished != null)
                        {
                            callbackPushFinished();
                        }
                    });
                }
            }
            else //Ko tìm thấy mục tiêu hoặc mục tiêu ko tồn tại
            {
                currentSubState = SubState.none; // lệnh chuyển phần sau từ none => comeBack
            }
        }
        else //mục tiêu là hướng trước mặt
        {
            if (callbackStartPush != null)
            {
                callbackStartPush();
            }
            Vector3 _des = transform.position; // Vị trí mục tiêu = pos của nó
            // A forward dash always covers exactly rangePush along the compass direction.
            Vector3 velocity = new Vector3(0, rangePush, 0);
            _des += myCompass.rotation * velocity;
            float _timeToMove = Vector2.Distance(transform.position, _des) / speedPush;
            LeanTween.move(gameObject, _des, _timeToMove) // Di chuyển di chuyển đến nó

            .setOnComplete(() =>
             {
                 currentSubState = SubState.none; //khi đến rồi thì để lệnh chuyển comeBack
                 if (callbackPushFinished != null)
                 {
                     callbackPushFinished();
                 }
             });
        }
        // Holds the attack loop until a tween callback or the out-of-range branch clears the push.
        while (currentSubState == SubState.push)
        {
            yield return Yielders.FixedUpdate;
        }
        yield return null;
    }

    /// <summary>
    /// Damage is switched off before the pet moves back, so the return hits nothing.
    /// </summary>
    IEnumerator DoActionComeBack()
    {
        if (currentSubState == SubState.comeBack)
        {
            yield break;
        }
        currentSubState = SubState.comeBack;
        myPetController.canMakeDamage = false;
        if (auraAttack != null)
        {
            auraAttack.SetActive(false);
        }
        if (trail != null)
        {
            trail.Stop();
        }
        // Straightens the pet over 0.1 s while it travels back.
        LeanTween.rotate(gameObject, Vector3.zero, 0.1f); //Xoay nó trở lại ban đầu
        while (currentSubState == SubState.comeBack)
        {
            yield return Yielders.FixedUpdate;
            // With nothing to follow, the routine leaves with subState still comeBack, canFollow
            // false, and without callbackComeBackFinished.
            if (myPetController.objFollow == null) // Nếu ko tìm thấy bé pet
            {
                yield break; // Out ra
            }
            Vector3 dir = myPetController.objFollow.transform.position - gameObject.transform.position; // Vị trí cần đến  - vị trí hiện tại của nó
            dir.Normalize();
            float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
            // Aims at the followed object every tick, so the return tracks a moving pet.
            Quaternion _rotCompass = Quaternion.Euler(0, 0, zAngle);
            Vector3 _pos = transform.position;
            // Step per fixed tick is speedComeback * fixedDeltaTime. 5 units/s at 0.02 s gives 0.1
            // per tick.
            Vector3 _velocity = new Vector3(0, speedComeback * Time.fixedDeltaTime, 0);
            _pos += _rotCompass * _velocity;
            transform.position = _pos;
            //// Nếu đến chốn thì 
            if (Vector2.Distance(transform.position, myPetController.objFollow.transform.position) < 0.1f)
            {
                // Snaps onto the followed object once within 0.1, then hands movement back to
                // following.
                transform.position = myPetController.objFollow.transform.position; // Thì gắn nó vào vị trí của pet;
                myPetController.canFollow = true;
                break;
            }
        }
        currentSubState = SubState.none;
        if (callbackComeBackFinished != null)
        {
            callbackComeBackFinished();
        }
        yield return null;
    }

    /// <summary>
    /// Only blocks new dashes. A dash or return in progress still finishes.
    /// </summary>
    public override void PauseShot()
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        if (state == State.shot)
        {
            canButt = false;
        }
    }

    public override void ResumeShot()
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        if (state == State.shot)
        {
            canButt = true;
        }
    }

    /// <summary>
    /// Doesn't stop the coroutine. The loop leaves at its next state check.
    /// </summary>
    public override void SetUpStopShot()
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        if (state == State.shot)
        {
            state = State.none;
            canButt = false;
        }
    }

    //Bài dưới này nói về xử lý timeDelayToShot
    public override void SetUpTempoShotInfo(float _ratio)
    {
        base.SetUpTempoShotInfo(_ratio);
    }

    public override void SetTempoShotAgain()
    {
        base.SetTempoShotAgain();
    }

    public override void SetStyleAuraOfBullet(int _indexStyle)
    {
        base.SetStyleAuraOfBullet(_indexStyle);
    }
}
