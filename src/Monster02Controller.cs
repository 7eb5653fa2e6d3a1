/*
 * A path monster with one gun and an event scheduler. Install prepares the gun with a random shot
 * sound and level-scaled speeds, and sets the scheduler speed from the same level ratio. StartShot
 * starts firing and Retreat stops it. Slows rescale the gun tempo and the scheduler by the same
 * factor, freezes pause both, and Reset clears both before reuse. CallEventDie increments the
 * Monster02 kill counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Monster02Controller : MonsterWithCustomPathController
{
    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
	[Header("Gun Setting")]
	public GunController gun;
    public List<AudioClip> listRandomSfxShot;
	public override IEnemyController.TypeEnemy typeEnemy { get { return IEnemyController.TypeEnemy.Monster_02; } }

	public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		gun.Install (this.gameObject, 1);
        // Random.Range with int bounds excludes the upper bound, so the index is valid for any
        // non-empty list; an empty list leaves no valid index.
        gun.SetSfxShot(listRandomSfxShot[UnityEngine.Random.Range(0, listRandomSfxShot.Count)]);
		ChangeSpeedForGunBaseOnLevel (gun, level);
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
	}

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

	public override void Retreat ()
	{
		base.Retreat ();
		gun.SetUpStopShot ();
	}

    public void Intro()
    {
        StartMove();
    }

    public void StartShot()
    {
		gun.SetUpShot ();
    }

	public override void SetUpSlow (float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow (_time, _percentSpeedSlow);
		// Uses the same factor as the scheduler below, so a total slow of 25 percent gives 0.75 to
		// both and keeps shot tempo and scheduled events in step.
		gun.SetUpTempoShotInfo ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

	public override void FinishSlow (float _percentSpeedSlow)
	{
		base.FinishSlow (_percentSpeedSlow);
		gun.SetUpTempoShotInfo ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

	public override void SetUpFreeze (float time)
	{
		base.SetUpFreeze (time);
		gun.PauseShot ();
        myEventScheduler.Pause();
    }

	public override void FinishFreeze ()
	{
		base.FinishFreeze ();
		gun.ResumeShot ();
        myEventScheduler.Resume();
    }

	public override void DestroyEnemy ()
	{
		base.DestroyEnemy ();
	}

	public override void Reset ()
    {
        base.Reset();
        myEventScheduler.Reset();
        gun.ResetData();
	}

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster02Killed++;
	}
}
