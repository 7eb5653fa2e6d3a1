/*
 * Drives a pet whose weapon, gunController, fires automatically; this class only starts, pauses
 * and resumes it. Install stores level and power-up cap and must come before InstallGun, which
 * returns early until isInstalled is set. InstallGun configures the gun and, when petDetail
 * exists, overrides its damage with stat-based values. SetUpFly starts shooting once, silence and
 * hiding pause it, and finishing silence or reviving resumes it.
 */
using System;
using Lean;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pet53Controller : IPetController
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

    private State currentState = State.none;

    /// <summary>
    /// Kept apart from currentState so silence can pause and resume shooting without leaving fly.
    /// </summary>
    private SubState currentSubState = SubState.none;

    public IGunController gunController;

    public override void ResetData()
    {
        base.ResetData();
        currentState = State.none;
        currentSubState = SubState.none;
        gunController.ResetData();
    }
    
    public override void Install(int _level, int _levelEvolution,int _maxPowerUpCanCollect)
    {
        // Repeat calls are ignored while isInstalled is true, so level and cap keep their first
        // values.
        if (!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
                Debug.Log("INSTALL PET! - level: "+_level+" - PowerUp Can Collect: "+_maxPowerUpCanCollect);
            
            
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
        if (!isInstalled)
            return;

        // The bonus is passed before Install so the gun can use it while building its stats.
        gunController.SetParameterBonusFromHost(parameterBonus);
        if (petDetail != null)
        {
            gunController.Install(gameObject, currentLevel, null);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            // Damage grows linearly per level: basic 10 and additional 2 at level 3 give 10 + 2 *
            // 2 = 14.
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);

            // The level table is zero-based, so level 3 writes index 2; SetInfoAgain then
            // reapplies the gun's info with the new value.
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
            gunController.Install(gameObject, currentLevel, null);
     

    }

    public override void SetUpFly()
    {
        if (!isInstalled)
            return;

        if (currentState != State.fly)
        {
            this.currentState = State.fly;
            
           gunController.SetUpShot();
        }
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
            return;

        if (currentSubState != SubState.silent)
        {
            this.currentSubState = SubState.silent;
            gunController.PauseShot();
        }
    }

    public override void SetUpFinishSilent()
    {
        if (!isInstalled)
            return;

        // Resumes only if silence was active, so a stray finish call does not restart a gun paused
        // by HideAndWaitToRevive.
        if (currentSubState == SubState.silent)
        {
            this.currentSubState = SubState.none;
            gunController.ResumeShot();
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled)
            return;

        currentState = State.none;
        currentSubState = SubState.none;
        // Everything scheduled on this component is cancelled before the pet is parked on
        // objFollow, which must be set because its position is read directly.
        CancelInvoke();
        StopAllCoroutines();
        
        this.gunController.PauseShot();
        this.actionFollow = null;
        transform.position = objFollow.transform.position;
        this.SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
            return;

        // Sets fly directly instead of calling SetUpFly, so SetUpShot is not called again and
        // ResumeShot continues the gun paused on hide.
        currentState = State.fly;
       gunController.ResumeShot();
    }
    
    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (!isInstalled)
            return;

        // Pickups past the cap change nothing: starting at level 1 with cap 2, the pet stops at
        // level 3.
        if (powerUpCollected >= maxPowerUpCanCollect)
            return;
        powerUpCollected++;
        currentLevel++;
        if (petDetail != null)
        {
            gunController.InstallAgain(gameObject, currentLevel);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);

            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
            gunController.InstallAgain(gameObject, currentLevel);

        
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel +" --- Damage: "+ gunController.currentDamageOfBullet);
    }

}
