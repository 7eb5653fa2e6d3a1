/*
 * Runs a pet that shoots with an idle gun while flying, chases a power-up, and on touching it
 * passes the power-up to XuLyAnItem with the mount controller, then drops a timed fire hole
 * carrying the explosion launcher's bullet stats before flying back. Control cycles through
 * currentState: SetUpFly starts a search loop, which calls SetUpCollectPowerUp on finding a
 * target, and the overlap check invokes onCollectPowerUp. That callback's completion leads to
 * SetUpExplode or SetUpComeBack; the fire hole's finish also leads to SetUpComeBack, and arrival
 * calls SetUpFly again. The collect, follow and return coroutines end once currentState leaves
 * their stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pet21Controller : IPetController
{
    /// <summary>
    /// Main stage of the cycle; assigning a new value also ends the coroutine serving the old stage
    /// at its next fixed step.
    /// </summary>
    enum State
    {
        none,
        fly,
        collectPowerUp,
        comeBack,
        explode
    }
    /// <summary>
    /// Runs beside State: silent keeps the idle gun paused, blocks new hunts, and makes a finished
    /// pickup return instead of exploding.
    /// </summary>
    enum SubState
    {
        none,
        silent
    }
    State currentState;
    SubState currentSubState;

    public GunController idleGun;

    [Header("FireHole Setting")]
    public FireHoleController myFireHole;
    public float basicDurationOfFireHole;
    public float additionalDurationOfFireHole;

    [Header("Pet Setting")]
    public ExplosionLauncherController explosionLauncher;
    public float speedCollectPowerUp;
    public MyCollider2D myCollider;
    public FindTargetController findTargetController;

    /// <summary>
    /// Target shared by the search, follow and collect coroutines; null or inactive means a new
    /// search is needed.
    /// </summary>
    GameObject powerUpLocked;
    /// <summary>
    /// Kept so SetUpFly and SetUpRevive can stop the old search loop before starting another, so
    /// two never poll at once.
    /// </summary>
    Coroutine checkFindPowerUpCoroutine;
    /// <summary>
    /// Built in Install and cleared in ResetData; while null, touching a power-up does nothing.
    /// </summary>
    public System.Action<PowerUpController> onCollectPowerUp;

    public override void ResetData()
    {
        base.ResetData();

        currentState = State.none;
        currentSubState = SubState.none;


        myFireHole.ResetData();
        explosionLauncher.ResetData();
        idleGun.ResetData();

        powerUpLocked = null;

        onCollectPowerUp = null;
    }

    private void Start()
    {
        powerUpLocked = null;
    }

    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
            }

            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;

            currentState = State.none;
            currentSubState = SubState.none;

            

            powerUpLocked = null;
            onCollectPowerUp = null;

            // The completion passed to XuLyAnItem picks the next stage: fire hole when not silent,
            // otherwise straight back.
            onCollectPowerUp = (PowerUpController _powerUpController) =>
            {
                
                _powerUpController.XuLyAnItem(GamePlayManager.instance.playerManager.mountController, () =>
                {
                    if(currentSubState != SubState.silent)
                    {
                        SetUpExplode();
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
        // Install must run first, since it sets the currentLevel that selects the damage row.
        if (!isInstalled)
        {
            return;
        }

        explosionLauncher.SetParameterBonusFromHost(parameterBonus);
        idleGun.SetParameterBonusFromHost(parameterBonus);


        if(petDetail != null)
        {
            explosionLauncher.Install(gameObject, currentLevel);
            var statOfThisPetAtCurrentLevel = petDetail.myInfo.MainStat(currentLevel);
            // Damage grows linearly: basic 10, additional 2 at level 3 gives 10 + 2 * 2 = 14,
            // shared by both guns; row index currentLevel - 1 means level 1 uses row 0.
            float _damageShot = statOfThisPetAtCurrentLevel.basicDamage + statOfThisPetAtCurrentLevel.additionalDamage * (currentLevel - 1);
            explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            explosionLauncher.basicDamage = explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            explosionLauncher.SetInfoAgain();

            idleGun.Install(gameObject, currentLevel);
            idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            idleGun.basicDamage = idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            idleGun.SetInfoAgain();
        }
        else
        {
            explosionLauncher.Install(gameObject, currentLevel);
            idleGun.Install(gameObject, currentLevel);
        }
        
    }

    public override void SetUpFly()
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState != State.fly)
        {
            currentState = State.fly;

            // Shooting starts even when silent and is paused at once, so ending silence only needs
            // ResumeShot.
            idleGun.SetUpShot();
            if (currentSubState == SubState.silent)
            {
                idleGun.PauseShot();
            }

            if (checkFindPowerUpCoroutine != null)
            {
                StopCoroutine(checkFindPowerUpCoroutine);
            }
            checkFindPowerUpCoroutine = StartCoroutine(DoActionCheckFindPowerUp());
        }
    }

    /// <summary>
    /// Polls every fixed step and never exits; it acts only in fly and not silent, keeps the
    /// current target while active, and otherwise asks findTargetController again, retrying next
    /// step if none comes back.
    /// </summary>
    IEnumerator DoActionCheckFindPowerUp()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            if(currentState == State.fly && currentSubState != SubState.silent)
            {
                if(powerUpLocked == null || !powerUpLocked.activeSelf)
                {
                    powerUpLocked = findTargetController.FindTarget();
                }

                if (powerUpLocked != null && powerUpLocked.activeSelf)
                {
                    // The state leaves fly here, so this loop idles until the pet flies again.
                    SetUpCollectPowerUp();
                }
            }
        }
    }

    public void SetUpCollectPowerUp()
    {
        if (!isInstalled)
        {
            return;
        }

        if(currentState != State.fly)
        {
            return;
        }

        if(currentSubState == SubState.silent)
        {
            return;
        }


        currentState = State.collectPowerUp;
        idleGun.PauseShot();

        // Hands movement from base following to the two coroutines below; DoActionComeBack turns
        // following back on at arrival.
        canFollow = false;

        StartCoroutine(DoActionCollectPowerUp());
        StartCoroutine(DoActionFollowPowerUp());
    }

    IEnumerator DoActionCollectPowerUp()
    {


        PowerUpController _powerUpController = powerUpLocked.GetComponent<PowerUpController>();

        if(_powerUpController == null)
        {
            Debug.LogError("DoActionCollectPowerUp Wrong!!");

            yield break;
        }

        while (currentState == State.collectPowerUp)
        {
            yield return Yielders.FixedUpdate;
            
            // Pickup needs the power-up to allow collection and the colliders to overlap; the
            // check repeats each fixed step until the callback's completion moves the state on.
            if (_powerUpController.canBeCollected && myCollider.IsOverLap(_powerUpController.myPhysic2DController.myCollider))
            {
                if(onCollectPowerUp != null)
                {
                    onCollectPowerUp.Invoke(_powerUpController);
                }
            }
        }
    }

    IEnumerator DoActionFollowPowerUp()
    {
        Vector3 velocity = Vector3.zero;
        while (currentState == State.collectPowerUp)
        {
            yield return Yielders.FixedUpdate;

            // If the target vanishes mid-chase the pet returns, and the collect loop ends too
            // since the state is no longer collectPowerUp.
            if (powerUpLocked == null || !powerUpLocked.activeSelf)
            {
                SetUpComeBack();

                yield break;
            }

            // Smoothing time is distance divided by speedCollectPowerUp: at 4 units with speed 8
            // it is 0.5, shrinking as the pet closes in.
            transform.position = Vector3.SmoothDamp(transform.position, powerUpLocked.transform.position,
                ref velocity, Vector2.Distance(transform.position, powerUpLocked.transform.position) / speedCollectPowerUp);
        }
    }

    public void SetUpComeBack()
    {
        if (!isInstalled)
        {
            return;
        }

        // Return is accepted only from none or collectPowerUp; during explode the fire hole's
        // onFinished resets the state to none first so this call passes.
        if (currentState == State.fly)
        {
            return;
        }

        if (currentState == State.explode)
        {
            return;
        }

        if (currentState != State.comeBack)
        {
            currentState = State.comeBack;

            // Nothing in this class sets damage back on after this.
            canMakeDamage = false;

            LeanTween.rotate(gameObject, Vector3.zero, 0.1f);

            currentState = State.comeBack;
            StartCoroutine(DoActionComeBack());
        }
    }

    IEnumerator DoActionComeBack()
    {
        Vector3 velocity = Vector3.zero;
        while (currentState == State.comeBack)
        {
            yield return Yielders.FixedUpdate;

            // With no follow target the loop ends without calling SetUpFly, leaving the pet in
            // comeBack.
            if (objFollow == null)
            {
                yield break;
            }

            transform.position = Vector3.SmoothDamp(transform.position, objFollow.transform.position,
                ref velocity, Vector2.Distance(transform.position, objFollow.transform.position) / speedCollectPowerUp);

            // Within 0.1 units the pet snaps onto the target and following resumes; the idle gun,
            // paused since the hunt began, resumes only if not silent.
            if (Vector2.Distance(transform.position, objFollow.transform.position) < 0.1f)
            {
                transform.position = objFollow.transform.position;
                canFollow = true;

                if (currentSubState != SubState.silent)
                {
                    idleGun.ResumeShot();
                }
                break;
            }
        }

        // Reached on arrival or when the state changes elsewhere mid-return; either way the pet
        // re-enters fly and the search restarts.
        SetUpFly();
    }

    public void SetUpExplode()
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState != State.explode)
        {
            currentState = State.explode;

            SetUpCreateFireHole();
        }
    }

    public void SetUpCreateFireHole()
    {
        myFireHole.Install();
        // With base 3, additional 1.5 and 2 collected, the hole lasts 3 + 2 * 1.5 = 6.
        myFireHole.timeDuration = basicDurationOfFireHole + powerUpCollected * additionalDurationOfFireHole;
        // The state goes to none first because SetUpComeBack refuses to act during explode.
        myFireHole.onFinished = () =>
        {
            currentState = State.none;
            SetUpComeBack();
        };

        //Set FireHole Info
        if(myFireHole.info != null)
        {
            // The hole takes the launcher's bullet stats as they stand now, so its hits follow the
            // launcher's current damage and effects.
            myFireHole.info.canPenetrated = true;
            myFireHole.info.canExplode = false;

            myFireHole.info.valueDetail.element = explosionLauncher.currentElementOfBullet;
            myFireHole.info.valueDetail.damageBasic = explosionLauncher.currentDamageOfBullet;
            myFireHole.info.valueDetail.armorPierceDamage = explosionLauncher.currentArmorPierceDamage;
            myFireHole.info.valueDetail.criticalChance = explosionLauncher.currentCriticalChance;
            myFireHole.info.valueDetail.freezingChance = explosionLauncher.currentFreezingChance;
            myFireHole.info.valueDetail.timeFreezing = explosionLauncher.currentTimeFreezing;

            myFireHole.info.valueDetail.slowChance = explosionLauncher.currentSlowChance;
            myFireHole.info.valueDetail.timeSlow = explosionLauncher.currentTimeSlow;
            myFireHole.info.valueDetail.percentSpeedSlow = explosionLauncher.currentPercentSpeedSlow;

            myFireHole.info.valueDetail.poisonChance = explosionLauncher.currentPoisonChance;
            myFireHole.info.valueDetail.timePoison = explosionLauncher.currentTimePoison;
            myFireHole.info.valueDetail.damagePoison = explosionLauncher.currentDamagePoison;

            myFireHole.info.valueDetail.burnChance = explosionLauncher.currentBurnChance;
            myFireHole.info.valueDetail.timeBurn = explosionLauncher.currentTimeBurn;
            myFireHole.info.valueDetail.percentDamageBonusWhenBurn = explosionLauncher.currentPercentDamageBonusWhenBurn;

            myFireHole.info.valueDetail.knockBackInfo = explosionLauncher.currentKnockBackInfo;

            myFireHole.info.parameterBonus.Copy(explosionLauncher.parameterBonus);

            myFireHole.info.hasSetCritical = true;

            // The int overload of Random.Range excludes its upper bound, so this rolls 0 to 99.
            myFireHole.info._tmpTyLeCritical = Random.Range(0, 100);

            myFireHole.info.whoShot = explosionLauncher.whoShot;

            myFireHole.info.hasCheckedShotMiss = false;
        }

        

        myFireHole.SetUpExplode();
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
        {
            return;
        }

        if(currentSubState != SubState.silent)
        {
            currentSubState = SubState.silent;

            if(myFireHole != null && myFireHole.state == ExplosionController.State.explode)
            {
                myFireHole.ForcedFinish();
            }

            idleGun.PauseShot();
        }
    }

	public override void SetUpFinishSilent()
	{
		if (!isInstalled)
		{
			return;
		}

		if (currentSubState == SubState.silent)
		{
			// Resumes the idle gun whatever the stage, including collectPowerUp where it had been
			// paused.
			currentSubState = SubState.none;

			idleGun.ResumeShot();
		}
	}

	#region Revive
	public override void HideAndWaitToRevive()
    {
        if (!isInstalled)
        {
			return;
		}

		//Pet
		currentState = State.none;
        currentSubState = SubState.none;

        CancelInvoke();
        // This also ends the search loop, which SetUpRevive then restarts.
        StopAllCoroutines();

        //Dừng tất cả Skill
        myFireHole.ForcedFinish();

        idleGun.SetUpStopShot();

        actionFollow = null;
        // objFollow is read with no null check, so it must be set before hiding.
        transform.position = objFollow.transform.position;

        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
        {
			return;
		}

		// Enters fly directly and repeats SetUpFly's gun start and search restart; silence was
		// already cleared on hiding.
		currentState = State.fly;
        idleGun.SetUpShot();
        if (checkFindPowerUpCoroutine != null)
        {
            StopCoroutine(checkFindPowerUpCoroutine);
        }
        checkFindPowerUpCoroutine = StartCoroutine(DoActionCheckFindPowerUp());
    }
	#endregion

	#region Level Up
	[ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (!isInstalled)
        {
			return;
		}

		//Can't Collect More
		if (powerUpCollected >= maxPowerUpCanCollect)
        {
            return;
        }

        // Each level-up counts as one collected power-up, so it raises the gun row and lengthens
        // later fire holes by additionalDurationOfFireHole; with a max of 3 the fourth call
        // returns above.
        powerUpCollected++;
        currentLevel++;


        if(petDetail != null)
        {
            explosionLauncher.InstallAgain(gameObject, currentLevel);
            var statOfThisPetAtCurrentLevel = petDetail.myInfo.MainStat(currentLevel);
            // Same formula and order as InstallGun, applied at the new level after InstallAgain.
            float _damageShot = statOfThisPetAtCurrentLevel.basicDamage + statOfThisPetAtCurrentLevel.additionalDamage * (currentLevel - 1);
            explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            explosionLauncher.basicDamage = explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            explosionLauncher.SetInfoAgain();

            idleGun.InstallAgain(gameObject, currentLevel);
            idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            idleGun.basicDamage = idleGun.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            idleGun.SetInfoAgain();
        }
        else
        {
            explosionLauncher.InstallAgain(gameObject, currentLevel);
            idleGun.InstallAgain(gameObject, currentLevel);
        }
        


        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + explosionLauncher.currentDamageOfBullet);
        }
    }
    #endregion
}
