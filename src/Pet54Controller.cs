/*
 * Drives a pet whose weapon, buttController, fires only when the player taps the screen, not on a
 * timer. While the component is enabled it listens to LeanTouch finger-down events. OnFingerDown
 * calls SetUpShot only when the pet is installed, flying and not silent. Fly, silent and revive
 * calls just change the two flags that this check reads, and hiding resets both to none, so taps
 * do nothing until SetUpRevive. Install, InstallGun and GetItemLevelUp set up and level the weapon
 * with the same stat-based damage as Pet53Controller.
 */
using System;
using Lean;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pet54Controller : IPetController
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
    private SubState currentSubState = SubState.none;

    public ButtController buttController;
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable ties the handler to the object's active
    /// lifetime, so a disabled pet neither shoots nor leaves its handler on the static event.
    /// </summary>
    protected void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
    }
    
    protected void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
    }


    public override void ResetData()
    {
        base.ResetData();
        currentState = State.none;
        currentSubState = SubState.none;
        buttController.ResetData();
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
            // Only currentState is reset here; currentSubState keeps its value until ResetData,
            // HideAndWaitToRevive or SetUpFinishSilent clears it.
            currentState = State.none;
            isInstalled = true;
        }

    }

    public override void InstallGun()
    {
        if (!isInstalled)
            return;

        buttController.SetParameterBonusFromHost(parameterBonus);
        if (petDetail != null)
        {
            buttController.Install(gameObject, currentLevel, null);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            // Damage is basic + additional * (level - 1): 8 + 3 * (2 - 1) = 11 at level 2, written
            // to table index 1.
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);

            buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            buttController.basicDamage = buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            buttController.SetInfoAgain();
        }
        else
            buttController.Install(gameObject, currentLevel, null);

    }

    public override void SetUpFly()
    {
        if (!isInstalled)
            return;

        if (currentState != State.fly)
        {
            // Only flips the flag; nothing shoots until OnFingerDown sees fly on a later tap.
            this.currentState = State.fly;
        }
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
            return;

        if (currentSubState != SubState.silent)
        {
            // Silence does not touch buttController; it only makes OnFingerDown skip SetUpShot.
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
        CancelInvoke();
        StopAllCoroutines();
        // With both states back to none, taps are ignored until SetUpRevive sets fly again.
        this.actionFollow = null;
        
        transform.position = objFollow.transform.position;
        this.SetUpFollow(objFollow);
    
    }

    public override void SetUpRevive()
    {
        if (!isInstalled)
            return;

        currentState = State.fly;
    }


    [ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        
        if(!isInstalled)
            return;
        
        // Power-ups beyond maxPowerUpCanCollect are ignored, so the level rises at most that many
        // times after Install.
        if(powerUpCollected >= maxPowerUpCanCollect)
            return;
        powerUpCollected++;
        currentLevel++;
        if (petDetail != null)
        {
            buttController.InstallAgain(gameObject, currentLevel);
            PetStat myStat = petDetail.myInfo.MainStat(currentLevel);
            float basicDamage = myStat.basicDamage + myStat.additionalDamage * (currentLevel - 1);

            buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = basicDamage;
            buttController.basicDamage = buttController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
            buttController.SetInfoAgain();
        }
        else
            buttController.InstallAgain(gameObject, currentLevel);

        
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Pet Level Up: " + currentLevel +" --- Damage: "+ buttController.currentDamageOfBullet);
    }

    public virtual void OnFingerDown(LeanFinger _finger)
    {
        // A tap on the skill or pause button belongs to that button and must not also fire the
        // pet. Each button is checked, while it can be touched, at world depth 20 against its
        // collider rect.
        if (GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.canBeTouched)
            if (Constant.IsOverLap(_finger.GetWorldPosition(20f), GamePlayManager.instance.btnSkill.transform.position,
                    GamePlayManager.instance.btnSkill.myCollider.rect))
                return;
        
        if (GamePlayManager.instance.btnPause != null && GamePlayManager.instance.btnPause.canBeTouched)
            if (Constant.IsOverLap(_finger.GetWorldPosition(20f), GamePlayManager.instance.btnPause.transform.position,
                    GamePlayManager.instance.btnPause.myCollider.rect))
                return;
        
        // No shots while the game is paused or the pet object is inactive.
        if(GamePlayManager.instance.currentSubState == GamePlayManager.SubState.pause)
            return;
        if(!gameObject.activeSelf)
            return;
        
        if (!isInstalled)
            return;

        // Each accepted tap calls SetUpShot once, and only in fly outside silence.
        if (currentState == State.fly && currentSubState != SubState.silent)
        {
            buttController.SetUpShot();
        }
    }

}
