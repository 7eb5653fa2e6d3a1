/*
 * Runs a pet with a single gun, driven by a main state (none or fly) and a silent sub state.
 * Install records level and power-up limit once, and InstallGun installs the gun afterward. When
 * pet detail data exists, InstallGun writes the pet's stat damage into the gun's entry for the
 * current level. Both methods do nothing until isInstalled is true, so the call order matters.
 * Flying starts shooting, silence pauses and resumes it, hiding pauses it and resets the pet onto
 * its followed object, and each accepted level-up raises the level and reinstalls the gun.
 */
using UnityEngine;

public class Pet17Controller : IPetController
{
    private enum State
    {
        none,
        fly,
    }

    private enum SubState
    {
        none,
        silent,
    }


    private State currentState;
    private SubState currentSubState;

    /// <summary>
    /// Must be assigned before any method here runs, since each of them calls it without a null
    /// check.
    /// </summary>
    public IGunController gunController;


    public override void ResetData()
    {
        base.ResetData();
        currentState = State.none;
        currentSubState = SubState.none;
        // With both states at none, the next fly or silent request is no longer skipped by its
        // guard.
        gunController.ResetData();
    }

    // level [1 - ..]
    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        // A second Install while installed changes nothing. On first install powerUpCollected
        // starts at 0, so up to _maxPowerUpCanCollect level-ups can follow.
        if(!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
                Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);

            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;

            powerUpCollected = 0;

            currentState = State.none;
            isInstalled = true;
        }
    }

    public override void InstallGun()
    {
        if(isInstalled)
        {
            gunController.SetParameterBonusFromHost(parameterBonus);
            if (petDetail != null)
            {
                //put index into currentLevel because it need level 
                gunController.Install(gameObject, currentLevel, null);
                //change value damage in gun
                PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
                // Linear growth per level. For example, basicDamage 5, additionalDamage 1.5 and
                // currentLevel 4 give 5 + 1.5 * 3 = 9.5. currentLevel below 1 would make the index
                // currentLevel - 1 negative.
                float basicDamage = _stat.basicDamage + (_stat.additionalDamage * (currentLevel - 1));
                //find gun level damage & set value
                gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
                // basicDamage is read back from the entry just written, and SetInfoAgain runs only
                // after both are set.
                gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
                gunController.SetInfoAgain();
            }
            else
            {
                gunController.Install(gameObject, currentLevel, null);
            }
        }
    }

    public override void SetUpFly()
    {
        if (isInstalled == false)
            return;

        // Only the first call while not flying starts the gun, so repeated calls do not call
        // SetUpShot again.
        if (currentState != State.fly)
        {
            currentState = State.fly;

            gunController.SetUpShot();
        }
    }

    public override void SetUpSilent()
    {
        if (isInstalled == false)
            return;

        // Pausing happens once per silent period, however often this is called.
        if (currentSubState != SubState.silent)
        {
            currentSubState = SubState.silent;

            gunController.PauseShot();
        }
    }

    public override void SetUpFinishSilent()
    {
        if (isInstalled == false)
            return;

        // Acts only if silence was entered first, so it never resumes a gun that was not paused
        // here.
        if (currentSubState == SubState.silent)
        {
            currentSubState = SubState.none;

            gunController.ResumeShot();
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (isInstalled == false)
            return;

        currentState = State.none;
        currentSubState = SubState.none;

        // Stops pending invokes and coroutines on this component before the gun is paused and the
        // pet repositioned.
        CancelInvoke();
        StopAllCoroutines();

        gunController.PauseShot();

        actionFollow = null;

        // Relies on objFollow being set. The pet snaps onto it before following is set up again.
        transform.position = objFollow.transform.position;
        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (isInstalled == false)
            return;

        // Goes straight to fly without SetUpShot, so this only undoes the pause from
        // HideAndWaitToRevive.
        currentState = State.fly;
        gunController.ResumeShot();
    }

    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (isInstalled == false)
            return;

        // At the limit, the call returns before touching level or gun.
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
            // Recomputed with the new level. Moving from 1 to 2 with basicDamage 10 and
            // additionalDamage 3 changes the damage from 10 to 13.
            float basicDamage = _stat.basicDamage + (_stat.additionalDamage * (currentLevel - 1));
            //find gun level damage & set value
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.InstallAgain(gameObject, currentLevel);
        }

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
    }
}
