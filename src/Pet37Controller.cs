/*
 * Drives a pet that shoves out from its host through a ButtController whenever a protect collider
 * calls back. InstallGun parents colliderCheckToProtect one unit above the host, sets it as the
 * push target, and points its callbackProtect at OnEventProttectPlayer. That handler pushes only
 * when the pet is flying, not silent and off cooldown. While pushing, the pet's collider borrows
 * the protect collider's radius. After the pet comes back, the radius saved in Awake is restored
 * and a cooldown of timeDelayToProtect starts.
 */
using UnityEngine;

public class Pet37Controller : IPetController
{
    private State currentState;
    private SubState currentSubState;
    public ButtController buttController;
    public ColliderCheckToProtectMountController colliderCheckToProtect;
    public CircleCollider2D myCollider;
    public GameObject effAuraPrefabWhenPushFinish;
    public float timeDelayToProtect;
    /// <summary>
    /// _timeDelay holds the cooldown length and _tmpTime its start time. For example, a
    /// timeDelayToProtect of 3 and a return at t = 20 block protect events until t = 23.
    /// </summary>
    float _timeDelay;
    float _tmpTime;

    float _saveRadiusCollider;

    private void Awake()
    {
        // Captures the radius set on the component before any push changes it; Install and the
        // come-back callback restore this value.
        _saveRadiusCollider = myCollider.radius;
    }

    public Pet37Controller()
    {
    }

    public override void ResetData()
    {
        base.ResetData();
        this.currentState = State.none;
        this.currentSubState = SubState.none;
        buttController.ResetData();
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
            // Undoes any enlarged radius left by an interrupted push. A zero delay lets the first
            // protect event through straight away.
            myCollider.radius = _saveRadiusCollider;
            _timeDelay = 0;
            _tmpTime = Time.time;
            this.currentState = State.none;
            this.currentSubState = SubState.none;
            isInstalled = true;
        }
    }
    public override void InstallGun()
    {
        if (!isInstalled) return;

        buttController.SetParameterBonusFromHost(parameterBonus);
        if (petDetail != null)
        {
            buttController.Install(gameObject, currentLevel);

            PetStat stat = petDetail.myInfo.MainStat(currentLevel);
            float damage = stat.basicDamage + stat.additionalDamage * (currentLevel - 1);

            buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;

            buttController.basicDamage = buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;

            buttController.SetInfoAgain();
        }
        else
            buttController.Install(gameObject, currentLevel);

        _timeDelay = 0;
        _tmpTime = Time.time;

        // These delegates are overwritten each time InstallGun runs.
        buttController.callbackStartPush = delegate ()
        {
            myCollider.radius = colliderCheckToProtect.myCollider.radius;
        };

        buttController.callbackPushFinished = delegate ()
        {
            if (effAuraPrefabWhenPushFinish != null)
                GamePlayManager.instance.effectManager.CreateEffect(effAuraPrefabWhenPushFinish, transform.position);
        };

        buttController.callbackComeBackFinished = delegate ()
        {
            myCollider.radius = _saveRadiusCollider;
            _timeDelay = timeDelayToProtect;
            _tmpTime = Time.time;
        };

        // Once parented, the protect collider follows the host. Its local x and y become 0 and 1,
        // and z is left as it was.
        colliderCheckToProtect.transform.SetParent(host.transform);
        var tmpLocalPosProtect = colliderCheckToProtect.transform.localPosition;
        tmpLocalPosProtect.x = 0;
        tmpLocalPosProtect.y = 1;
        colliderCheckToProtect.transform.localPosition = tmpLocalPosProtect;

        buttController.SetTarget(colliderCheckToProtect.gameObject);

        colliderCheckToProtect.callbackProtect = OnEventProttectPlayer;
    }
    public override void SetUpFly()
    {
        if (!isInstalled) return;

        // Only records the state; pushing is started by protect events.
        if (this.currentState != State.fly)
        {
            this.currentState = State.fly;
        }
    }
    public override void SetUpSilent()
    {
        if (!isInstalled) return;

        if (this.currentSubState != SubState.silent)
        {
            this.currentSubState = SubState.silent;
        }
    }
    public override void SetUpFinishSilent()
    {
        if (!isInstalled) return;

        if (this.currentSubState == SubState.silent)
        {
            this.currentSubState = SubState.none;
        }

    }

    public void OnEventProttectPlayer()
    {
        // Since Time.time never goes below _tmpTime, a _timeDelay of 0 lets every event past this
        // check.
        if (Time.time - _tmpTime < _timeDelay)
        {
            return;
        }
        if (this.currentState == State.none) return;
        if (this.currentSubState == SubState.silent) return;
        buttController.SetUpShot();

        // With the delay back at 0, the check does not block events until callbackComeBackFinished
        // starts the real cooldown.
        _tmpTime = Time.time;
        _timeDelay = 0;
    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled) return;

        this.currentState = State.none;
        this.currentSubState = SubState.none;

        this.CancelInvoke();
        this.StopAllCoroutines();

        // Stops the butt controller. SetUpRevive does not restart it, so pushing resumes only on
        // the next protect event.
        buttController.SetUpStopShot();

        actionFollow = null;

        this.transform.position = objFollow.transform.position;
        this.SetUpFollow(objFollow);
    }
    public override void SetUpRevive()
    {
        if (!isInstalled) return;

        this.currentState = State.fly;
    }

    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (!isInstalled) return;

        // Every accepted pickup counts against maxPowerUpCanCollect, and a cap of 0 refuses them
        // all.
        if (powerUpCollected >= maxPowerUpCanCollect) return;
        powerUpCollected++;

        // Incremented first so InstallAgain and MainStat both see the new level; gunsLevelDetail
        // must have an entry for it.
        currentLevel++;
        if (petDetail != null)
        {
            buttController.InstallAgain(gameObject, currentLevel);

            PetStat stat = petDetail.myInfo.MainStat(currentLevel);
            float damage = stat.basicDamage + stat.additionalDamage * (currentLevel - 1);

            buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;

            buttController.basicDamage = buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;

            buttController.SetInfoAgain();
        }
        else
            buttController.InstallAgain(gameObject, currentLevel);

        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + buttController.currentDamageOfBullet);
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
