/*
 * Moves a melee pet to enemies and strikes them with slashLauncher instead of always following the
 * player. SetUpFly and SetUpRevive start three fixed-step coroutines that share currentAtkState.
 * DoActionMainControl picks or keeps a target and chooses moveToTarget or comeback.
 * DoActionMoveToTarget steers to the target and strikes when the check collider overlaps it, and
 * DoActionComeBack flies back to objFollow and sets canFollow on arrival. A fourth coroutine, held
 * in actionWaitToNextShot, is the shot cooldown; all loops end once currentState leaves fly.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pet55Controller : IPetController
{
    

    enum State
    {
        none,
        fly
    }

    enum SubState
    {
        none,
        silent
    }

    enum AttackState
    {
        none,
        moveToTarget,
        comeback
    }

    private State currentState = State.none;

    private SubState currentSubState = SubState.none;

    /// <summary>
    /// Written by DoActionMainControl and read by both movement loops; the value none leaves both
    /// of them idle.
    /// </summary>
    private AttackState currentAtkState ;
    
    [Tooltip("Toạ độ kim chỉ nam")]
    public Transform compass;
    
    [Header("Attack Setting")] 
    public FindTargetController findTargetController;
    public float speedPush;
    public float speedComeback;
    public SlashLauncher slashLauncher;
    public MyCollider2D myColliderCheckToAttack;

    /// <summary>
    /// Non-null while a shot cooldown runs; DoActionMoveToTarget strikes only when it is null.
    /// </summary>
    private IEnumerator actionWaitToNextShot;
    private GameObject targetLocked;
    /// <summary>
    /// Captured once in Awake, so IsTargetAvailable measures screen bounds around the camera's
    /// starting position.
    /// </summary>
    private Vector3 posCam;
    /// <summary>
    /// Set by IsTargetAvailable: true once the target is gone or off screen, false while it is
    /// valid. A valid target is therefore kept instead of being searched for again on every step.
    /// </summary>
    private bool canFindNewTarget;
    private Rect rectEnemy;

    /// <summary>
    /// With no compass assigned, the pet's own transform is used, so the steering rotations then
    /// turn the whole pet.
    /// </summary>
    protected Transform myCompass
    {
        get
        {
            if (compass == null)
                return transform;
            return compass;
        }
    }

    private void Awake()
    {
        posCam = Camera.main.transform.position;
        // A 0.4 by 0.4 rect at the origin, passed as the enemy's area to the attack overlap test.
        rectEnemy = new Rect(Vector2.zero, new Vector2(0.4f, 0.4f));
    }

    public override void ResetData()
    {
        base.ResetData();
        canFindNewTarget = true;
        myCompass.rotation = Quaternion.identity;
        currentState = State.none;
        currentSubState = SubState.none;
        currentAtkState = AttackState.none;
        slashLauncher.ResetData();

        actionWaitToNextShot = null;
    }
    
    public override void Install(int _level, int _levelEvolution,int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
                Debug.Log("INSTALL PET! - level: "+_level+" - PowerUp Can Collect: "+_maxPowerUpCanCollect);
            
            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;
            canFindNewTarget = true;
            currentState = State.none;
            currentSubState = SubState.none;
            currentAtkState = AttackState.none;
            isInstalled = true;
        }
    }

    public override void InstallGun()
    {
        if (!isInstalled)
            return;

        slashLauncher.SetParameterBonusFromHost(parameterBonus);
        if (petDetail != null)
        {
            slashLauncher.Install(gameObject, currentLevel, null);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);

            slashLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            slashLauncher.basicDamage = slashLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            slashLauncher.SetInfoAgain();
        }
        else
            slashLauncher.Install(gameObject, currentLevel, null);
    }

    public override void SetUpFly()
    {
        if (!isInstalled)
            return;

        if (currentState != State.fly)
        {
            currentState = State.fly;
            canFindNewTarget = true;
            // The three loops run side by side, and each exits by itself when currentState is no
            // longer fly.
            StartCoroutine(DoActionMainControl());
            StartCoroutine(DoActionComeBack());
            StartCoroutine(DoActionMoveToTarget());
        }
    }

    IEnumerator DoActionMainControl()
    {
        while (currentState == State.fly)
        {
            yield return Yielders.FixedUpdate;
            // Uses the finder's locked target if it has one, otherwise searches; skipped while the
            // current target stays valid.
            if (canFindNewTarget)
            {
                if (findTargetController.HasLockedTarget)
                    targetLocked = findTargetController.TargetLocked;
                else
                    targetLocked = findTargetController.FindTarget();
            }

            // Waits one more frame before judging the target. Silence or a lost target switches to
            // comeback, anything else to moveToTarget.
            yield return null;
            //kiểm tra xem còn là mục tiêu hay lọt ra khỏi màn hình
            if (currentSubState == SubState.silent || !IsTargetAvailable())
                currentAtkState = AttackState.comeback;
            else
                currentAtkState = AttackState.moveToTarget;
        }
    }

    IEnumerator DoActionComeBack()
    {
        while (currentState == State.fly)
        {
            yield return Yielders.FixedUpdate;
            // Without objFollow there is nowhere to return, so this loop ends until the loops are
            // started again.
            if (objFollow == null)
                yield break;

            // Runs only while returning and before arrival; canFollow true means the pet has
            // already reached objFollow.
            if (!canFollow && currentAtkState == AttackState.comeback)
            {
                Vector3 posFollow = objFollow.transform.position - transform.position;
                posFollow.Normalize();
                // Movement is along the compass's local up axis, so 90 degrees is subtracted. A
                // target straight to the right gives atan2 = 0 and angle -90, which turns local
                // (0, 1) into world (1, 0).
                float angle = Mathf.Atan2(posFollow.y, posFollow.x) * Mathf.Rad2Deg - 90f;
                myCompass.rotation = Quaternion.Euler(0, 0, angle);

                Vector3 tempPos = transform.position;
                // One step moves speedComeback * fixedDeltaTime, e.g. 5 * 0.02 = 0.1 units.
                Vector3 addPos = new Vector3(0, speedComeback * Time.fixedDeltaTime, 0f);
                tempPos = tempPos + myCompass.rotation * addPos;
                transform.position = tempPos;

                // Within 0.1 units the pet snaps onto objFollow and sets canFollow, which stops
                // this branch on the next step.
                if (Vector2.Distance(transform.position, objFollow.transform.position) < 0.1f)
                {
                    transform.position = objFollow.transform.position;
                    canFollow = true;
                }
            }
        }
        yield return null;
    }

    IEnumerator DoActionMoveToTarget()
    {
        float countTimeDelayToShot = 0f;
        while (currentState == State.fly)
        {
            yield return Yielders.FixedUpdate;
            if (currentAtkState == AttackState.moveToTarget)
            {
                // Cleared on every attack step, so after the next comeback the pet must reach
                // objFollow again.
                canFollow = false;
                if (IsTargetAvailable())
                {
                    Vector3 posTarget = targetLocked.transform.position;
                    posTarget.y -= 0.5f;
                 
                    Vector3 posPet = this.transform.position;
                    float distance = Vector2.Distance(posTarget, posPet);
                    // Within 2 units the pet eases in with Lerp at speedFollow * fixedDeltaTime
                    // per step; farther away it travels straight at speedPush along the compass.
                    if (distance <= 2f)
                        this.transform.position = Vector3.Lerp(transform.position, posTarget,
                            speedFollow * Time.fixedDeltaTime);
                    else
                    {
                        Vector3 posFollow = posTarget - myCompass.position;
                        posFollow.Normalize();
                        float angle = Mathf.Atan2(posFollow.y, posFollow.x) * Mathf.Rad2Deg - 90f;
                        myCompass.rotation = Quaternion.Euler(0, 0, angle);

                        
                        Vector3 addPos = new Vector3(0, speedPush * Time.fixedDeltaTime, 0f);
                        posPet = posPet + (myCompass.rotation * addPos);
                        this.transform.position = posPet;
                    }

                    // Strikes only when the attack collider overlaps the target and no cooldown
                    // runs; storing the cooldown coroutine makes later overlaps wait.
                    if (CanAttack() && actionWaitToNextShot == null)
                    {
                        slashLauncher.ShotAtTarget(targetLocked);

                        actionWaitToNextShot = DoActionWaitToNextShot();
                        StartCoroutine(actionWaitToNextShot);
                    }
                }
            }
        }
        yield return null;
    }
    IEnumerator DoActionWaitToNextShot()
    {
        float _time = 0f;
        // The cooldown is timeDelayToShot / tempoShot seconds: 1 / 2 = 0.5 s, about 25 fixed steps
        // at 0.02.
        float _timeDelayToNextShot = slashLauncher.timeDelayToShot / slashLauncher.tempoShot;

        while (_time < _timeDelayToNextShot)
        {
            yield return Yielders.FixedUpdate;
            _time += Time.fixedDeltaTime;
        } 
        
        // Clearing the handle is what lets DoActionMoveToTarget strike again.
        actionWaitToNextShot = null;
    }

    bool CanAttack()
    {
        // IsTargetAvailable also updates canFindNewTarget, so a failed check here makes
        // DoActionMainControl search again.
        if(!IsTargetAvailable())
            return false;
        
        if (myColliderCheckToAttack.IsOverLap(targetLocked, rectEnemy))
            return true;

        return false;
    }

    bool IsTargetAvailable()
    {
        //kiểm tra null ? ko tồn tại => bỏ qua
        if (targetLocked == null || !targetLocked.activeSelf)
            {
                canFindNewTarget = true;
                return false;
            }

        //kiểm tra tọa độ position của mục tiêu(target)
        Vector3 pos = targetLocked.transform.position;
        // The target counts as on screen within half the scene size around posCam plus a one-unit
        // margin: posCam.x 0 and width 10 accept x from -6 to 6.
        if (pos.x < posCam.x - Constant.sizeOfSceneGamePlay.x / 2f - 1f
            || pos.x > posCam.x + Constant.sizeOfSceneGamePlay.x / 2f + 1f
            || pos.y < posCam.y - Constant.sizeOfSceneGamePlay.y / 2f - 1f
            || pos.y > posCam.y + Constant.sizeOfSceneGamePlay.y / 2f + 1f)
        {
            canFindNewTarget = true;
            return false;
        }

        //còn tồn tại
        canFindNewTarget = false;
        return true;
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
            return;

        if (currentSubState != SubState.silent)
        {
            // Only sets the flag; DoActionMainControl turns it into comeback on its next pass, so
            // strikes stop while the loops keep running.
            currentSubState = SubState.silent;
        }
    }

    public override void SetUpFinishSilent()
    {
        if (!isInstalled)
            return;

        if (currentSubState == SubState.silent)
        {
            currentSubState = SubState.none;
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled)
            return;

        currentState = State.none;
        currentSubState = SubState.none;
        currentAtkState = AttackState.none;
        // Stopping all coroutines also kills a running cooldown, so actionWaitToNextShot must be
        // nulled or no strike could happen after revive.
        StopAllCoroutines();
        canFindNewTarget = true;
        myCompass.rotation = Quaternion.identity;
        actionFollow = null;
        actionWaitToNextShot = null;
        
        transform.position = objFollow.transform.position;
        this.SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
            return;

        // Fly is set before the loops start, because each loop exits as soon as the state is not
        // fly.
        currentState = State.fly;
        canFindNewTarget = true;
        StartCoroutine(DoActionMainControl());
        StartCoroutine(DoActionComeBack());
        StartCoroutine(DoActionMoveToTarget());

    }
    
    
    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if(!isInstalled)
            return;

        
        if(powerUpCollected >= maxPowerUpCanCollect)
            return;
        powerUpCollected++;
        currentLevel++;
        if (petDetail != null)
        {
            slashLauncher.InstallAgain(gameObject, currentLevel);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            // Same linear damage as InstallGun, recomputed for the raised level and written to
            // index currentLevel - 1.
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);
            slashLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            slashLauncher.basicDamage = slashLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            slashLauncher.SetInfoAgain();
        }
        else
            slashLauncher.InstallAgain(gameObject, currentLevel);

        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + slashLauncher.currentDamageOfBullet);
        }
    }
    
  
}
