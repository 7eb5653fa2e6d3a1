/*
 * Drives a pet that follows a host and shoots through a SprayGunController. Install records the
 * level and power-up cap a single time. InstallGun depends on it: it writes the gun's damage from
 * the pet's stats and may create a bullet pool. SetUpFly and SetUpRevive start firing, the silent
 * pair pauses and resumes it, and HideAndWaitToRevive stops it and returns the pet to its slot.
 * GetItemLevelUp lifts the level until the cap is reached.
 */
using UnityEngine;

public class Pet39Controller : IPetController
{
    private State currentState;
    private SubState currentSubState;
    public SprayGunController gunController;

    public Pet39Controller()
    {
    }

    /// <summary>
    /// Resetting the flags means a later SetUpFly will call SetUpShot again.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        this.currentState = State.none;
        this.currentSubState = SubState.none;
        gunController.ResetData();
    }

    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
                Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);

            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;
            this.currentState = State.none;
            this.currentSubState = SubState.none;
            isInstalled = true;
        }
    }
    public override void InstallGun()
    {
        if (!isInstalled) return;

        gunController.SetParameterBonusFromHost(parameterBonus);
        if (petDetail != null)
        {
            gunController.Install(gameObject, currentLevel);

            PetStat stat = petDetail.myInfo.MainStat(currentLevel);
            // At level 1 only basicDamage counts. With basicDamage 5, additionalDamage 1 and level
            // 2 the result is 5 + 1 * 1 = 6.
            float damage = stat.basicDamage + stat.additionalDamage * (currentLevel - 1);

            // The index is level minus one, so currentLevel must be at least 1 and within the
            // gunsLevelDetail length, or it throws.
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;

            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;

            gunController.SetInfoAgain();
        }
        else
            gunController.Install(gameObject, currentLevel);

        // Applies only to a spray gun with a bullet prefab and positive attack speed. A pool is
        // added only if BulletsOfPlayer lacks one for that prefab, so repeat calls reuse it.
        if (gunController.typeGun == SprayGunController.TypeGun.spray)
        {
            if (gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab != null)
            {
                if (gunController.currentAttackSpeed > 0)
                {
                    PathologicalGames.PrefabPool pp = PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab);
                    if (pp == null)
                    {
                        pp = new PathologicalGames.PrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab.transform);
                        // Attack speed rounded up sets the preload count, so 0.4 gives 1.
                        pp.preloadAmount = Mathf.CeilToInt(gunController.currentAttackSpeed);
                        PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(pp);
                    }
                }
            }
        }
    }
    public override void SetUpFly()
    {
        if (!isInstalled) return;

        // Guarding on the state means SetUpShot runs once per switch into fly.
        if (this.currentState != State.fly)
        {
            this.currentState = State.fly;

            gunController.SetUpShot();
        }
    }
    public override void SetUpSilent()
    {
        if (!isInstalled) return;

        if (this.currentSubState != SubState.silent)
        {
            this.currentSubState = SubState.silent;

            this.gunController.PauseShot();
        }
    }
    public override void SetUpFinishSilent()
    {
        if (!isInstalled) return;

        // Only a gun paused by SetUpSilent is resumed; otherwise the call does nothing.
        if (this.currentSubState == SubState.silent)
        {
            this.currentSubState = SubState.none;

            this.gunController.ResumeShot();
        }

    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled) return;

        this.currentState = State.none;
        this.currentSubState = SubState.none;

        this.CancelInvoke();
        this.StopAllCoroutines();

        // Stopping, not pausing, here is why SetUpRevive restarts with SetUpShot rather than
        // ResumeShot.
        gunController.SetUpStopShot();

        actionFollow = null;

        this.transform.position = objFollow.transform.position;
        this.SetUpFollow(objFollow);
    }
    public override void SetUpRevive()
    {
        if (!isInstalled) return;

        this.currentState = State.fly;

        gunController.SetUpShot();
    }

    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (!isInstalled) return;

        // Pickups are counted against maxPowerUpCanCollect; at the cap, and always when the cap is
        // 0, they are ignored.
        if (powerUpCollected >= maxPowerUpCanCollect) return;
        powerUpCollected++;

        // Increased before InstallAgain and MainStat so both work at the new level, which must
        // exist in gunsLevelDetail.
        currentLevel++;
        if (petDetail != null)
        {
            gunController.InstallAgain(gameObject, currentLevel);

            PetStat stat = petDetail.myInfo.MainStat(currentLevel);
            float damage = stat.basicDamage + stat.additionalDamage * (currentLevel - 1);

            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;

            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;

            gunController.SetInfoAgain();
        }
        else
            gunController.InstallAgain(gameObject, currentLevel);

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
    }

    private enum State
    {
        none = 0,
        fly = 1,
    }

    private enum SubState
    {
        none = 0,
        silent = 1,
    }
}
