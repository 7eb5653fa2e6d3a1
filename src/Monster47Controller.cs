/*
 * An enemy that follows a custom path and fires a gun on a repeating timer. Install chooses a
 * random shot sound and scales gun speed, scheduler speed and shot delay by level. StartShot runs
 * one looping coroutine that shoots, then counts timeDelayToShot using only frames where canShot
 * is true. Slow rescales the delay from the saved level-scaled value, and freeze halts the
 * countdown and the scheduler. Retreat and Reset stop the loop and null its handle, which lets
 * StartShot start again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SWS;
using DG.Tweening;

public class Monster47Controller : MonsterWithCustomPathController
{
    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
    [Header("Gun Setting")]
    public GunController gun;
    public List<AudioClip> listRandomSfxShot;
    /// <summary>
    /// Shot interval at a level ratio of 1, in seconds; Install divides it by
    /// GetShotRateSpeedRatioForLevel.
    /// </summary>
    public float baseTimeDelayToShot;

    private float timeDelayToShot;
    /// <summary>
    /// Unslowed level-scaled delay; slow calculations always start from this value, so repeated
    /// slows do not stack on each other.
    /// </summary>
    private float saveTimeDelayToShot;
    bool canShot;
    IEnumerator actionShot;

    #region implemented abstract members of IEnemyController

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_47;
        }
    }

    public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;

        // Integer Random.Range never returns Count, so any non-empty list gives a valid index;
        // with an empty list the access below throws.
        int randomSfxShotIndex = Random.Range(0, listRandomSfxShot.Count);

        gun.Install(gameObject, 1, null);
        gun.SetSfxShot(listRandomSfxShot[randomSfxShotIndex]);
        ChangeSpeedForGunBaseOnLevel(gun, level);

        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);

        // Example: base 3s at a ratio of 1.5 gives a 2s delay.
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
        // Calling StartShot again while a loop runs does nothing; the handle is cleared only by
        // Retreat or Reset.
        if (actionShot == null) {
            actionShot = DoActionShot();
            StartCoroutine(actionShot);
        }
    }

    IEnumerator DoActionShot() {
        while (true) {
            if (canShot) {
                gun.SetUpShot();

                // The next iteration waits for the nested coroutine, which keeps shots a full
                // delay apart.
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

            // Time is added only while canShot is true, so time spent frozen is not counted toward
            // the next shot.
            if (canShot) {
                _tmpTime += Time.deltaTime;
            }
        }
    }

    #region include slow or freeze have effect to gun

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);

        // Example: a 2s saved delay with a total slow of 50 becomes 2 / 0.5 = 4s, and the
        // scheduler speed scale is 0.5.
        timeDelayToShot = saveTimeDelayToShot / ((100f - (float)totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100f - (float)totalPercentSlowSpeed) / 100);
    }

    public override void FinishSlow(float _percentSpeedSlow) 
    {
        base.FinishSlow(_percentSpeedSlow);

        // The delay is recomputed from the remaining total slow, so with no slow left it equals
        // saveTimeDelayToShot again.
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

    public override void Reset()
    {
        base.Reset();

        // The next Install sets canShot back to true; until then the enemy cannot shoot.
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
        GamePlayManager.instance.collectionInfo.numMonster47Killed += 1;
    }
}
