/*
 * An enemy that follows a custom path and fires a spiral gun from one of two holders. The firing
 * loop picks a side from the world x position and sets the matching animator trigger. It then
 * waits timeDelayToShot before the next pass. The actual shot happens in the animator event
 * methods. These move the gun to the left or right holder, set its spin direction and start angle,
 * and call SetUpShot. Level, slow and freeze change the delay and the event scheduler from saved
 * values, and Retreat and Reset stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SWS;
using DG.Tweening;

public class Monster49Controller : MonsterWithCustomPathController
{
    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
    [Header("Gun Setting")]
    public GunSpiralType02Controller gun;
    public AudioClip sfxShot;
    public float baseTimeDelayToShot;

    public Transform gunHolderOnLeft;
    /// <summary>
    /// Transforms whose positions the gun moves to before each left or right shot.
    /// </summary>
    public Transform gunHolderOnRight;

    private float timeDelayToShot;
    private float saveTimeDelayToShot;
    /// <summary>
    /// The gun's start angle as set before any shot, captured so each side can compute its angle
    /// from the same base.
    /// </summary>
    private float baseStartAngle;
    bool canShot;
    IEnumerator actionShot;

    #region implemented abstract members of IEnemyController

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_49;
        }
    }

    void Awake()
    {
        base.Awake();

        // This is read once in Awake because OnAnimShotLeftEvent overwrites gun.degreeStart on
        // every left shot.
        baseStartAngle = gun.degreeStart;
    }

    public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;

        gun.Install(gameObject, 1, null);
        gun.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(gun, level);

        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);

        // Example: base 2.4s at a ratio of 1.2 gives a 2s delay.
        timeDelayToShot = baseTimeDelayToShot / GetShotRateSpeedRatioForLevel(level);
        saveTimeDelayToShot = timeDelayToShot;
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    public override void Retreat()
    {
        base.Retreat();
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
            actionShot = null;
        }
    }

    public void Intro() {
        StartMove();
    }

    #endregion

    public void StartShot() {
        // Only one firing loop can run; Retreat and Reset null actionShot so a new one can start.
        if (actionShot == null) {
            actionShot = DoActionShot();
            StartCoroutine(actionShot);
        }
    }

    IEnumerator DoActionShot() {
        while (true) {
            if (canShot) {
                // World x of 0 divides the sides: left of it plays ShotLeft, and 0 or more plays
                // ShotRight.
                if (transform.position.x < 0f)
                {
                    myAnimator.SetTrigger("ShotLeft");
                }
                else
                {
                    myAnimator.SetTrigger("ShotRight");
                }

                // The wait starts when the trigger is set, not when the animation event fires the
                // gun.
                yield return StartCoroutine(DoActionWaitToNextShot());
            } else {
                yield return null;
            }
        }
    }

    IEnumerator DoActionWaitToNextShot() {
        float _tmpTime = 0f;

        while (_tmpTime < timeDelayToShot) {
            yield return null;

            // Only unfrozen frames count, so a freeze pauses the countdown in place.
            if (canShot) {
                _tmpTime += Time.deltaTime;
            }
        }
    }

    #region include slow or freeze have effect to gun

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);

        // Example: a 2s saved delay under a 20% total slow becomes 2 / 0.8 = 2.5s.
        timeDelayToShot = saveTimeDelayToShot / ((100f - (float)totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100f - (float)totalPercentSlowSpeed) / 100);
    }

    public override void FinishSlow(float _percentSpeedSlow) 
    {
        base.FinishSlow(_percentSpeedSlow);

        timeDelayToShot = saveTimeDelayToShot / ((100f - (float)totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100f - (float)totalPercentSlowSpeed) / 100);
    }


    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);

        canShot = false;
        myEventScheduler.Pause();
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();

        canShot = true;
        myEventScheduler.Resume();
    }


    public override void SetUpDie()
    {
        // The Idle pose is applied right away by advancing the animator 0.1s before base death
        // handling.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);

        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();

        // Shooting stays off until the next Install sets canShot to true.
        canShot = false;
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }
        actionShot = null;

        myEventScheduler.Reset();
        gun.ResetData();
    }

    #endregion

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster49Killed += 1;
    }

    #region animator event

    public void OnAnimShotLeftEvent() {
        gun.styteRotate = GunSpiralController.StyteRotate.counter_Clockwise;
        // Example: a base angle of 90 and an angleZ of 30 give a start of 60, paired with
        // counter-clockwise spin.
        gun.degreeStart = baseStartAngle - gun.angleZ;
        // The gun is moved to the holder before SetUpShot, so the shot begins from that side.
        gun.transform.position = gunHolderOnLeft.position;
        gun.SetUpShot();
    }

    public void OnAnimShotRightEvent() {
        gun.styteRotate = GunSpiralController.StyteRotate.clockwise;
        // Both events rewrite degreeStart on every shot, so the previous side's value never
        // carries over.
        gun.degreeStart = baseStartAngle;
        gun.transform.position = gunHolderOnRight.position;
        gun.SetUpShot();
    }

    #endregion
}
