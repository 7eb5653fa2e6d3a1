/// <summary>
/// Controls a pet armed with a ping-pong gun. Install only records the levels. InstallGun sets the
/// gun's damage for the current level, adds the evolution bonus to maxCountPingPong, and creates
/// the player bullet pool if it is missing. The fly, silent and revive methods start, pause and
/// resume shooting, and GetItemLevelUp raises the level and repeats the gun setup through
/// InstallAgain. Every method except ResetData returns early until Install has run, so InstallGun
/// must follow Install.
/// </summary>
public class Pet34Controller : IPetController
{
    private enum State
    {
        none,
        fly
    }

    private enum SubState
    {
        none,
        silent
    }

    private State currentState;
    private SubState currentSubState;
    public GunPingPongController gunController;
   

    public override void ResetData()
    {
        base.ResetData();
        this.currentState = State.none;
        this.currentSubState = SubState.none;
        gunController.ResetData();
    }

    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        if (isInstalled == false)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                UnityEngine.Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
            }
            // The raw levels are stored; nothing is derived from them here.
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
        if (isInstalled == false)
            return;
        gunController.SetParameterBonusFromHost(parameterBonus);
        // get petinfo to customize gun
        if (petDetail != null)
        {
            // With pet details, the gun's damage at this level comes from the pet's stat; without
            // them, the gun's table values stay.
            gunController.Install(this.gameObject, currentLevel);
            PetStat _petStat = petDetail.myInfo.MainStat(currentLevel);
            // Example: basicDamage 5, additionalDamage 1.5, level 3 gives 8.
            float _damage = _petStat.basicDamage + _petStat.additionalDamage * (currentLevel - 1);
            // Levels count from 1, so level 3 writes index 2.
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.Install(this.gameObject, currentLevel);
        }
        // Adds currentLevelEvolution - 1 on top of the installed value; evolution 2 adds 1.
        gunController.maxCountPingPong += (currentLevelEvolution - 1) * 1;           // set theo mo ta 01/06/20
        // Only a normal gun with a bullet prefab at its current bullet level and positive attack
        // speed uses the pool.
        if (gunController.typeGun == GunController.TypeGun.normal && gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab != null && gunController.currentAttackSpeed > 0)
        {
            // check if the pool doesn't contain pool we need, we need to create it.
            PathologicalGames.PrefabPool _prefabPool = PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab);
            // A pool is created only when none exists for this prefab under that name.
            if (_prefabPool == null)
            {
                _prefabPool = new PathologicalGames.PrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab.transform);
                // Attack speed 0.5 still preloads 1 bullet after rounding up.
                _prefabPool.preloadAmount = (int)UnityEngine.Mathf.Ceil(gunController.currentAttackSpeed);
                PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(_prefabPool);
            }
        }
    }

    public override void SetUpFly()
    {
        if (isInstalled == false)
            return;
        if (currentState != State.fly)
        {
            // Shooting starts only on the change into fly.
            currentState = State.fly;
            gunController.SetUpShot();
        }
    }

    public override void SetUpSilent()
    {
        if (isInstalled == false)
            return;
        if (currentSubState != SubState.silent)
        {
            // Pauses only on entering silence, so the matching resume runs once.
            currentSubState = SubState.silent;
            gunController.PauseShot();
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
        // The gun is paused alongside the stopped coroutines and invokes; the pet then snaps to
        // its target and follows it again.
        gunController.PauseShot();
        actionFollow = null;

        transform.position = objFollow.transform.position;
        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (isInstalled == false)
            return;
        currentState = State.fly;
        // Resumes the paused gun instead of calling SetUpShot.
        gunController.ResumeShot();
    }

    [UnityEngine.ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (isInstalled == false)
            return;
        // Returns early once powerUpCollected has reached the cap.
        if (powerUpCollected >= maxPowerUpCanCollect)
            return;
        powerUpCollected++;
        currentLevel++;
        // get petinfo to customize gun
        if (petDetail != null)
        {
            // Installs the gun again at the raised level, then applies the stat damage the same
            // way as InstallGun.
            gunController.InstallAgain(this.gameObject, currentLevel);
            PetStat _petStat = petDetail.myInfo.MainStat(currentLevel);
            float _damage = _petStat.basicDamage + _petStat.additionalDamage * (currentLevel - 1);
            gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _damage;
            gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.InstallAgain(this.gameObject, currentLevel);

        }
        // The same increase, applied to the value left after InstallAgain.
        gunController.maxCountPingPong += (currentLevelEvolution - 1) * 1;           // set theo mo ta 01/06/20
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            UnityEngine.Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
        }
    }
}
