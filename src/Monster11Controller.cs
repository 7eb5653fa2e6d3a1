/*
 * Drives a teleporting enemy that fires on an animation event, with its shot sound picked at
 * random on each Install. Level scaling shortens the gun's wave delay, sets the scheduler speed
 * and multiplies the animator speed. Slow and freeze are passed on to both the gun and the
 * scheduler, and Retreat stops the gun.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Monster11Controller : MonsterMoveWithTeleportController
{
	#region Const



	#endregion
	#region Event



	#endregion

	#region Get Set
	public override IEnemyController.TypeEnemy typeEnemy
	{
		get
		{
			return IEnemyController.TypeEnemy.Monster_11;
		}
	}

	#endregion

	#region Monobehaviour




	#endregion

    [Space(10)]
    public UnityEventScheduler myEventScheduler;

	[Header("Gun Setting")]
    public GunController gun;
    public List<AudioClip> listRandomSfxShot;

	//Save some params before apply change
	private float saveTimeDelayForEachWaveOfGun = -1f;

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        gun.Install(gameObject, 1, null);
        // Random.Range with ints excludes the upper bound, so every chosen index is valid; an
        // empty list throws here.
        gun.SetSfxShot(listRandomSfxShot[UnityEngine.Random.Range(0, listRandomSfxShot.Count)]);
        ChangeSpeedForGunBaseOnLevel(gun, atkLevel);
		// A value of -1 marks that the gun's original wave delay has not been captured yet; it is
		// stored once, so later Installs scale from it and not from an already scaled value.
		if(saveTimeDelayForEachWaveOfGun == -1f)
		{
			saveTimeDelayForEachWaveOfGun = gun.timeDelayForEachWave;
		}
		// For example, a saved delay of 2 s and a ratio of 1.25 give 1.6 s between waves.
		gun.timeDelayForEachWave = saveTimeDelayForEachWaveOfGun / GetShotRateSpeedRatioForLevel(atkLevel);
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
        animatorSpeed *= GetShotRateSpeedRatioForLevel(level);
        myAnimator.speed = animatorSpeed;
    }

    public override void SetUpDie()
    {
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    public override void Retreat()
    {
        base.Retreat();
        gun.SetUpStopShot();
    }

    public void Shot()
    {
        myAnimator.SetTrigger("Shot");
    }

    public void OnAnimShotEventFired()
    {
        gun.SetUpShot();
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // The factor is the speed fraction left; a 30 percent slow gives 0.7 for both the gun and
        // the scheduler.
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        gun.PauseShot();
		myEventScheduler.Pause();
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        gun.ResumeShot();
		myEventScheduler.Resume();
    }

   

    public override void Reset()
    {
        base.Reset();
		myEventScheduler.Reset();
        gun.ResetData();
    }

    //Call when the monster die
    public override void CallEventDie()
    {
        base.CallEventDie();

        GamePlayManager.instance.collectionInfo.numMonster11Killed++;
    }
}
