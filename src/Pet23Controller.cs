/*
 * Controls a pet whose gun fires while the pet flies, is paused by silence and on hiding, and
 * gains a level per collected power-up up to maxPowerUpCanCollect. Install stores the level data
 * once, InstallGun must follow it to set up the gun and its damage, and SetUpFly then starts
 * shooting.
 */
using UnityEngine;

public class Pet23Controller : IPetController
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
    State currentState;
    SubState currentSubState;

    /// <summary>
    /// Installed with a null third argument in InstallGun, while level-ups call the two-argument
    /// InstallAgain.
    /// </summary>
    public IGunController gunController;

    public override void ResetData()
    {
        base.ResetData();

        currentState = State.none;
        currentSubState = SubState.none;

        gunController.ResetData();
    }

    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;


            currentState = State.none;
            currentSubState = SubState.none;



            isInstalled = true;
        }
    }

    public override void InstallGun()
    {
        // Install must run first, since it sets the currentLevel that picks the damage row.
        if (!isInstalled)
        {
            return;
        }

        gunController.SetParameterBonusFromHost(parameterBonus);

        if(petDetail != null)
        {
            gunController.Install(gameObject, currentLevel, null);
            var statOfThisPetAtCurrentLevel = petDetail.myInfo.MainStat(currentLevel);
            // Damage rises linearly: basic 5, additional 1.5, level 4 gives 5 + 1.5 * 3 = 9.5,
            // stored at row index 3.
            float _damageShot = statOfThisPetAtCurrentLevel.basicDamage + statOfThisPetAtCurrentLevel.additionalDamage * (currentLevel - 1);
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.Install(gameObject, currentLevel, null);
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

            // Guarded by the state so repeated fly calls start shooting only once.
            gunController.SetUpShot();
        }
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentSubState != SubState.silent)
        {
            currentSubState = SubState.silent;

            // Silence pauses rather than stops, pairing with ResumeShot in SetUpFinishSilent.
            gunController.PauseShot();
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
            currentSubState = SubState.none;

            gunController.ResumeShot();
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
        // The gun is only paused after this, so SetUpRevive resumes it rather than starting it
        // again.
        StopAllCoroutines();

        //Dừng tất cả Skill
        gunController.PauseShot();

        actionFollow = null;
        // objFollow is read with no null check and must be set before this call.
        transform.position = objFollow.transform.position;

        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
        {
            return;
        }

        // Revive goes straight to fly; silence was cleared on hiding, so ResumeShot alone restarts
        // fire.
        currentState = State.fly;
        gunController.ResumeShot();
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

        // One collected power-up equals one level: from level 2 with a max of 3, three calls reach
        // level 5 and later calls do nothing.
        powerUpCollected++;
        currentLevel++;

        //Gun
        if(petDetail != null)
        {
            gunController.InstallAgain(gameObject, currentLevel);
            var statOfThisPetAtCurrentLevel = petDetail.myInfo.MainStat(currentLevel);
            float _damageShot = statOfThisPetAtCurrentLevel.basicDamage + statOfThisPetAtCurrentLevel.additionalDamage * (currentLevel - 1);
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damageShot;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.InstallAgain(gameObject, currentLevel);
        }
        

        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
        }
    }
    #endregion
}
