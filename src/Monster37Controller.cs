/*
 * Controls a path-following enemy with a pursuing gun and a spreading gun that fire together.
 * Install prepares both guns, gives the shot sound only to the spread gun, and divides the base
 * delay by the level's shot-rate ratio. StartShot runs a coroutine that sets the Shot trigger and
 * then waits out the delay, and OnAnimShotEvent fires both guns at once. A freeze pauses the loop
 * through canShot, slows stretch the delay, and Retreat and Reset stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster37Controller : MonsterWithCustomPathController
{
    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_37;
        }
    }

    [Space(10f)]
    public UnityEventScheduler myEventScheduler;

    [Header("Gun Setting")]
    public GunPursueController gunPursue;
    public GunSpreadController gunSpread;
    public AudioClip sfxShot;
    public float baseTimeDelayToShot;
    private float timeDelayToShot;
    /// <summary>
    /// This is the level-scaled delay. Slow changes always divide this saved value, so stacked
    /// slows do not compound the stretch.
    /// </summary>
    private float saveTimeDelayToShot;
    bool canShot;
    IEnumerator actionShot;
    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        canShot = true;

        gunPursue.Install(gameObject, 1, null);
        gunSpread.Install(gameObject, 1, null);
        gunSpread.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(gunPursue, level);
        ChangeSpeedForGunBaseOnLevel(gunSpread, level);

        // With a ratio of 2, a baseTimeDelayToShot of 4 becomes 2 seconds, and the scheduler speed
        // takes the same ratio.
        timeDelayToShot = baseTimeDelayToShot / GetShotRateSpeedRatioForLevel(level);
        saveTimeDelayToShot = timeDelayToShot;
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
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
        }
        // The field is set to null even when no loop ran, so StartShot can always start a fresh
        // loop afterwards.
        actionShot = null;
    }
    public void Intro()
    {
        StartMove();
    }

    public void StartShot()
    {
        if (actionShot == null)
        {
            actionShot = DoActionShot();
            StartCoroutine(actionShot);
        }
    }

    IEnumerator DoActionShot()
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

    IEnumerator DoActionWaitToNextShot()
    {
        float _tmpTime = 0;

        // The counter starts at 0 and grows only on frames that are not frozen. With a 1 second
        // delay at 60 frames per second, about 60 such frames pass.
        while (_tmpTime < timeDelayToShot)
        {
            yield return null;

            if (canShot)
            {
                _tmpTime += Time.deltaTime;
            }
        }
    }
    
    public void OnAnimShotEvent()
    {
        // Both guns fire from the same event, the spread gun first and then the pursue gun.
        gunSpread.SetUpShot();
        gunPursue.SetUpShot();
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // A ratio of 0.8 turns a saved 2 second delay into 2.5 seconds.
        timeDelayToShot = saveTimeDelayToShot / ((100 - totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100 - totalPercentSlowSpeed) / 100);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        timeDelayToShot = saveTimeDelayToShot / ((100 - totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100 - totalPercentSlowSpeed) / 100);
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
        // Idle is applied and evaluated at once, so base.SetUpDie sees that state rather than a
        // shot animation.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }
        actionShot = null;
        canShot = false;
        gunPursue.ResetData();
        gunSpread.ResetData();
        myEventScheduler.Reset();
    }
    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster37Killed += 1;
    }
}
