/*
 * Runs a pet with two guns. idleGun fires while the pet flies with its followed object, and
 * gunController fires a timed burst after a power-up is collected. While flying, a coroutine looks
 * for a target each FixedUpdate. When an active one is found, the pet pauses idleGun, drops
 * following, chases the target and watches for a collider overlap. On overlap, the callback built
 * in Install hands the item on and then starts the burst, or the return when silent. The burst
 * lasts up to timeShot seconds, after which the pet moves back to objFollow, resumes following and
 * flies again. Each coroutine loops only while its state holds, so every state change ends the
 * previous loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pet20Controller : IPetController
{
    /// <summary>
    /// The usual cycle is fly, collectPowerUp, shot, none, comeBack and back to fly. collectPowerUp
    /// can also go straight to comeBack when the target vanishes or when the pet is silent at the
    /// time of collection.
    /// </summary>
    private enum State
    {
        none,

        fly,
        collectPowerUp,
        comeBack, 
        shot,
    }

    private enum SubState
    {
        none,
        silent,
    }


    private State currentState;
    private SubState currentSubState;

    public GunController idleGun;
    public GunController gunController;

    /// <summary>
    /// Burst length in seconds, counted in fixedDeltaTime steps. The default 3 with a 0.02 s fixed
    /// step is about 150 steps.
    /// </summary>
    public float timeShot = 3f;

    /// <summary>
    /// Divides distance to give SmoothDamp's smooth time. For example, 4 units at speed 8 gives 0.5
    /// s.
    /// </summary>
    public float speedCollectPowerUp;

    public MyCollider2D myCollider;

    public FindTargetController findTargetController;
    /// <summary>
    /// The chased target. It is kept across FixedUpdates and searched again only when null or
    /// inactive.
    /// </summary>
    private GameObject powerUpLocked;

    /// <summary>
    /// Built in Install and cleared in ResetData. While null, an overlap during collection does
    /// nothing.
    /// </summary>
    public Action<PowerUpController> onCollectPowerUp;

    void Start()
    {
        powerUpLocked = null;
    }

    public override void ResetData()
    {
        base.ResetData();
        currentState = State.none;
        currentSubState = SubState.none;
        gunController.ResetData();
        idleGun.ResetData();

        // The target and callback are cleared here, so the callback exists again only after
        // Install rebuilds it.
        powerUpLocked = null;
        onCollectPowerUp = null;
    }

    // level [1 - ..]
    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if(!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
                Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);

            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;

            powerUpCollected = 0;

            currentState = State.none;
            currentSubState = SubState.none;

            powerUpLocked = null;
            onCollectPowerUp = null;
            // The item and the player's mount controller go to XuLyAnItem. The completion action
            // then picks the next step from the sub state at that moment: a burst when not silent,
            // otherwise a direct return to objFollow.
            onCollectPowerUp = (PowerUpController _powerUpController) => 
            {
                _powerUpController.XuLyAnItem(GamePlayManager.instance.playerManager.mountController, () => {
                    if (currentSubState != SubState.silent)
                    {
                        SetUpShot();
                    }
                    else
                    {
                        SetUpComeBack();
                    }
                });
            };

            isInstalled = true;
        }
    }

    public override void InstallGun()
    {
        if(isInstalled)
        {
            gunController.SetParameterBonusFromHost(parameterBonus);
            idleGun.SetParameterBonusFromHost(parameterBonus);
            if (petDetail != null)
            {
                //put index into currentLevel because it need level 
                gunController.Install(gameObject, currentLevel, (GunInfo)null);
                //change value damage in gun
                PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
                // Both guns receive this same value. For example, basicDamage 6, additionalDamage
                // 2 and currentLevel 3 give 10.
                float basicDamage = _stat.basicDamage + (_stat.additionalDamage * (currentLevel - 1));
                //find gun level damage & set value
                gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
                gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
                gunController.SetInfoAgain();


                // The idle gun is installed at the same level and gets the same damage.
                idleGun.Install(gameObject, currentLevel, (GunInfo)null);
                //find gun level damage & set value
                idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
                idleGun.basicDamage = idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
                idleGun.SetInfoAgain();
            }
            else
            {
                gunController.Install(gameObject, currentLevel, (GunInfo)null);
                idleGun.Install(gameObject, currentLevel, (GunInfo)null);
            }
        }
    }

    public override void SetUpFly()
    {
        if (isInstalled == false)
            return;

        // The guard keeps a second DoActionCheckFindPowerUp from starting while one is already
        // running in fly.
        if (currentState != State.fly)
        {
            currentState = State.fly;

            idleGun.SetUpShot();

            StartCoroutine(DoActionCheckFindPowerUp());
        }
    }

    IEnumerator DoActionCheckFindPowerUp()
    {
        while(currentState == State.fly)
        {
            yield return Yielders.FixedUpdate;

            // Rechecked after the wait because the state may have changed meanwhile. While silent,
            // the loop keeps running but neither searches nor chases.
            if(currentState == State.fly && currentSubState != SubState.silent)
            {
                // A locked target that is still active is kept instead of being searched again.
                if(powerUpLocked == null || !powerUpLocked.activeSelf)
                {
                    powerUpLocked = findTargetController.FindTarget();
                }

                if(powerUpLocked != null && powerUpLocked.activeSelf)
                {
                    // This switches the state to collectPowerUp, so the loop ends on its next
                    // check.
                    SetUpCollectPowerUp();
                }
            }
        }
    }

    public void SetUpCollectPowerUp()
    {
        if (isInstalled == false)
            return;

        // Collection starts only from fly and never while silent.
        if (currentState != State.fly)
            return;

        if (currentSubState == SubState.silent)
            return;

        currentState = State.collectPowerUp;

        idleGun.PauseShot();

        // canFollow stays false until DoActionComeBack reaches objFollow and sets it back to true.
        canFollow = false;

        // Both coroutines run only while the state is collectPowerUp, and both stop once it
        // changes.
        StartCoroutine(DoActionCollectPowerUp());
        StartCoroutine(DoActionFollowPowerUp());
    }

    IEnumerator DoActionCollectPowerUp()
    {
        // Reads powerUpLocked once at the start. If the component is missing, this coroutine ends,
        // but DoActionFollowPowerUp keeps chasing.
        PowerUpController _powerUpController = powerUpLocked.GetComponent<PowerUpController>();
        if(_powerUpController == null)
        {
            Debug.LogError("DoActionCollectPowerUp Wrong!!");
            yield break;
        }

        while (currentState == State.collectPowerUp)
        {
            yield return Yielders.FixedUpdate;

            // The overlap is tested each FixedUpdate. Until canBeCollected turns false or the
            // state leaves collectPowerUp, the callback can fire on more than one step.
            if(_powerUpController.canBeCollected && myCollider.IsOverLap(_powerUpController.myPhysic2DController.myCollider))
            {
                if(onCollectPowerUp != null)
                {
                    onCollectPowerUp(_powerUpController);
                }
            }
        }
    }

    IEnumerator DoActionFollowPowerUp()
    {
        // velocity carries SmoothDamp's state between steps, so it is declared outside the loop.
        Vector3 velocity = Vector3.zero;

        while (currentState == State.collectPowerUp)
        {
            yield return Yielders.FixedUpdate;

            // A vanished or inactive target sends the pet back. Otherwise it moves with a smooth
            // time proportional to the remaining distance.
            if(powerUpLocked == null || !powerUpLocked.activeSelf)
            {
                SetUpComeBack();
                yield break;
            }

            //move
            transform.position = Vector3.SmoothDamp(transform.position, powerUpLocked.transform.position, ref velocity, Vector2.Distance(transform.position, powerUpLocked.transform.position) / speedCollectPowerUp);
        }
    }

    public void SetUpComeBack()
    {
        if (isInstalled == false)
            return;

        // Never entered from fly or shot. DoActionShot sets the state to none first so that this
        // call goes through.
        if (currentState == State.fly)
            return;

        if (currentState == State.shot)
            return;

        // The guard keeps a second DoActionComeBack from starting.
        if (currentState != State.comeBack)
        {
            currentState = State.comeBack;

            canMakeDamage = false;

            // LeanTween turns the pet back to zero rotation over 0.1 s.
            LeanTween.rotate(gameObject, Vector3.zero, 0.1f);

            currentState = State.comeBack;

            StartCoroutine(DoActionComeBack());
        }
    }

    IEnumerator DoActionComeBack()
    {
        Vector3 velocity = Vector3.zero;

        while(currentState == State.comeBack)
        {
            yield return Yielders.FixedUpdate;

            // If objFollow is missing, the coroutine ends without reaching SetUpFly, and the state
            // stays comeBack.
            if(objFollow == null)
            {
                yield break;
            }


            //move
            transform.position = Vector3.SmoothDamp(transform.position, objFollow.transform.position, ref velocity, Vector2.Distance(transform.position, objFollow.transform.position) / speedCollectPowerUp);


            //check overlap with main pet
            if(Vector2.Distance(transform.position, objFollow.transform.position) < 0.1f)
            {
                // Within 0.1 units the pet snaps exactly onto objFollow, and following is allowed
                // again.
                transform.position = objFollow.transform.position;

                canFollow = true;    //allow pet follow
                // When silent, idleGun stays paused here, and SetUpFinishSilent resumes it later.
                if (currentSubState != SubState.silent)
                {
                    idleGun.ResumeShot();
                }
                break;
            }
        }

        // Reached after the break. The state is comeBack, so SetUpFly switches to fly, restarts
        // idleGun and starts a new search loop.
        SetUpFly();
    }

    public void SetUpShot()
    {
        if (isInstalled == false)
            return;

        // Only the first call starts the burst and its coroutine.
        if (currentState != State.shot)
        {
            currentState = State.shot;

            gunController.SetUpShot();

            StartCoroutine(DoActionShot());
        }
    }

    IEnumerator DoActionShot()
    {
        float _tmpTime = 0f;

        // The loop ends when the state changes, the gun leaves its shot state or the timer reaches
        // timeShot.
        while (currentState == State.shot && gunController.currentState == IGunController.State.shot &&_tmpTime < timeShot)
        {
            yield return Yielders.FixedUpdate;

            // Silence ends the burst early. SetUpStopShot is then called once more after the loop.
            if(currentSubState == SubState.silent)
            {
                gunController.SetUpStopShot();
                break;
            }

            _tmpTime += Time.fixedDeltaTime;
        }

        gunController.SetUpStopShot();

        // SetUpComeBack returns early while the state is shot, so the state is set to none first.
        currentState = State.none;

        SetUpComeBack();
    }

    public override void SetUpSilent()
    {
        if (isInstalled == false)
            return;

        if (currentSubState != SubState.silent)
        {
            currentSubState = SubState.silent;

            // Both guns pause, whichever one is active.
            gunController.PauseShot();

            idleGun.PauseShot();
        }
    }

    public override void SetUpFinishSilent()
    {
        if (isInstalled == false)
            return;

        if (currentSubState == SubState.silent)
        {
            currentSubState = SubState.none;

            gunController.ResumeShot();

            idleGun.ResumeShot();
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (isInstalled == false)
            return;

        currentState = State.none;
        currentSubState = SubState.none;

        CancelInvoke();
        StopAllCoroutines();

        // Both guns are stopped rather than paused, and SetUpRevive restarts idleGun with
        // SetUpShot.
        gunController.SetUpStopShot();

        idleGun.SetUpStopShot();

        actionFollow = null;

        // objFollow must be set. The pet is placed on it before following restarts.
        transform.position = objFollow.transform.position;
        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (isInstalled == false)
            return;

        // Sets fly directly and starts the search loop itself, since the state was none after
        // hiding.
        currentState = State.fly;

        idleGun.SetUpShot();

        StartCoroutine(DoActionCheckFindPowerUp());
    }

    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (isInstalled == false)
            return;

        // At the limit, level and both guns stay unchanged.
        if (powerUpCollected >= maxPowerUpCanCollect)
            return;

        powerUpCollected++;
        currentLevel++;
        if (petDetail != null)
        {
            //put index into currentLevel because it need level 
            gunController.InstallAgain(gameObject, currentLevel);
            //change value damage in gun
            PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
            // Going from level 2 to 3 with basicDamage 6 and additionalDamage 2 changes the damage
            // from 8 to 10.
            float basicDamage = _stat.basicDamage + (_stat.additionalDamage * (currentLevel - 1));
            //find gun level damage & set value
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();


            // The idle gun is reinstalled at the new level and given the same damage as the burst
            // gun.
            idleGun.InstallAgain(gameObject, currentLevel);
            //find gun level damage & set value
            idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            idleGun.basicDamage = idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            idleGun.SetInfoAgain();
        }
        else
        {
            gunController.InstallAgain(gameObject, currentLevel);
            idleGun.InstallAgain(gameObject, currentLevel);
        }

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
    }
}
