/*
 * Path-following monster that fires on a timer. StartShot launches a loop that triggers the Shot
 * animation, whose event calls OnAnimationShotEventTriggered to fire the gun, and then waits
 * timeDelayToShot before the next shot. canShot gates both the trigger and the countdown, so
 * freezing holds the loop in place and unfreezing lets it continue. Slow lengthens the delay,
 * Retreat and Reset stop the loop, and Install turns shooting back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster28Controller : MonsterWithCustomPathController
{
    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    [Header("Gun Setting")]
    public GunController gun;
    public float baseTimeDelayToShot;
    public AudioClip sfxShot;

    float timeDelayToShot;
    /// <summary>
    /// The level-adjusted delay is kept here so that slow is always computed from it and never
    /// compounds.
    /// </summary>
    float saveTimeDelayToShot;

    bool canShot;

    IEnumerator actionShot;

    #region OVERRIDE FUNCTION
    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_28;
        }
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;

        gun.Install(gameObject, 1, null);
        gun.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(gun, level);
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
        // The delay shrinks as the level's shot rate grows: a base of 2 s with ratio 1.25 gives
        // 1.6 s.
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
        if(actionShot != null)
        {
            StopCoroutine(actionShot);
            actionShot = null;
        }
    }

    #endregion

    #region ACTION MOVE

    public void Intro()
    {
        StartMove();
    }
    #endregion

    #region ACTION SKILL

    public void StartShot()
    {
        // The guard keeps a single shot loop running even if StartShot is called repeatedly.
        if (actionShot == null)
        {
            actionShot = DoActionShot();
            StartCoroutine(actionShot);
        }

    }

    private IEnumerator DoActionShot()
    {
        while (true)
        {
            if (canShot)
            {
                myAnimator.SetTrigger("Shot");
                yield return StartCoroutine(DoActionWaitToNextShot());
            }
            else
            {
                yield return null;
            }
        }
    }


    /// <summary>
    /// Counts fixed steps only while canShot is true, so a freeze pauses the countdown instead of
    /// skipping it. The limit is reread each step, so a slow applied mid-wait takes effect at once.
    /// </summary>
    private IEnumerator DoActionWaitToNextShot()
    {
        float _tmpTime = 0;
        while (_tmpTime < timeDelayToShot)
        {
            yield return Yielders.FixedUpdate;
            if (canShot)
            {
                _tmpTime += Time.fixedDeltaTime;
            }
        }
    }

    public void OnAnimationShotEventTriggered()
    {
        gun.SetUpShot();
    }

    #endregion

    #region EVENT SLOW, FREEZE, DIE
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // Dividing by the remaining speed fraction lengthens the delay: 1.6 s with
        // totalPercentSlowSpeed 20 becomes 1.6 / 0.8 = 2 s.
        timeDelayToShot = saveTimeDelayToShot / ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        timeDelayToShot = saveTimeDelayToShot / ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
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
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
        // Shooting stays off until the next Install sets canShot again.
        canShot = false;
        //Stop All Action
        if (actionShot != null)
            StopCoroutine(actionShot);
        actionShot = null;
        myEventScheduler.Reset();
        gun.ResetData();
    }
    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster28Killed++;
    }
    #endregion
}
