/*
 * Controls a path-following enemy with two guns that fire in turn. Install picks one random shot
 * sound for both guns and divides both delays by the level's shot-rate ratio. The coroutine
 * started by StartShot sets the Shot trigger twice per cycle, first after a short gap and then
 * after a long pause, and OnAnimShotEvent alternates which gun fires. A freeze stops the loop's
 * clock, slows stretch both delays, and Reset restarts the alternation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster35Controller : MonsterWithCustomPathController
{
    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_35;
        }
    }

    [Space(10f)]
    public UnityEventScheduler myEventScheduler;

    [Header("Gun Setting")]
    public GunController gunA;
    public GunController gunB;
    public List<AudioClip> listRandomSfxShot;
    private int indexGun;
    bool canShot;
    /// <summary>
    /// This is the gap between the two Shot triggers of one cycle; baseShotDelay is the pause after
    /// the second trigger.
    /// </summary>
    public float baseTimeDelayChangeNextGun = 0.2f;
    public float baseShotDelay = 2f;
    private float timeDelayChangeNextGun;
    private float shotDelay;

    private float saveTimeDelayChangeNextGun;
    private float saveShotDelay;

    IEnumerator actionShot;
    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count - 1. An
        // empty list gives 0, and the lookup then throws.
        int alength = Random.Range(0, listRandomSfxShot.Count);
        gunA.Install(gameObject, 1, null);
        gunA.SetSfxShot(listRandomSfxShot[alength]);
        ChangeSpeedForGunBaseOnLevel(gunA, level);
        gunB.Install(gameObject, 1, null);
        gunB.SetSfxShot(listRandomSfxShot[alength]);
        ChangeSpeedForGunBaseOnLevel(gunB, level);

        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
        timeDelayChangeNextGun = baseTimeDelayChangeNextGun / GetShotRateSpeedRatioForLevel(level);
        // With the defaults 0.2 and 2 and a ratio of 2, the gap becomes 0.1 seconds and the pause
        // 1 second.
        shotDelay = baseShotDelay / GetShotRateSpeedRatioForLevel(level);
        saveTimeDelayChangeNextGun = timeDelayChangeNextGun;
        saveShotDelay = shotDelay;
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
                // One cycle sets the trigger, waits the gap, sets it again and waits the pause. At
                // ratio 1 the triggers fall at 0, 0.2 and then 2.2 seconds.
                myAnimator.SetTrigger("Shot");

                yield return StartCoroutine(DoActionWaitToNextShot(timeDelayChangeNextGun));
                myAnimator.SetTrigger("Shot");
                yield return StartCoroutine(DoActionWaitToNextShot(shotDelay));
            }
            else
            {
                yield return null;
            }
        }
    }

    IEnumerator DoActionWaitToNextShot(float _time)
    {
        float _tmpTime = 0;

        // The wait adds deltaTime only while canShot is true, so time spent frozen does not count.
        while (_tmpTime < _time)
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
        // An even indexGun fires gunA and an odd one fires gunB, so consecutive events alternate
        // guns whichever trigger caused them.
        if (indexGun % 2 == 0)
        {
            gunA.SetUpShot();
        }
        else
        {
            gunB.SetUpShot();
        }
        indexGun++;
    }
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // Both delays are rebuilt from their saved level-scaled values, so repeated slows never
        // compound.
        timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100 - totalPercentSlowSpeed) / 100);
        shotDelay = saveShotDelay / ((100 - totalPercentSlowSpeed) / 100);
        myEventScheduler.SetSpeedScale((100 - totalPercentSlowSpeed) / 100);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100 - totalPercentSlowSpeed) / 100);
        shotDelay = saveShotDelay / ((100 - totalPercentSlowSpeed) / 100);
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
        // Idle is forced and evaluated at once, so base.SetUpDie starts from that pose and not
        // from a shot animation.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
        canShot = false;
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }
        actionShot = null;
        // Starting again at 0 makes the first event after a reset fire gunA.
        indexGun = 0;
        gunA.ResetData();
        gunB.ResetData();
        myEventScheduler.Reset();
    }


    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster35Killed += 1;
    }
}
