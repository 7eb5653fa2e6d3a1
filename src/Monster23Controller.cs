/*
 * A path-following shooter. StartShot only sets the "Shot" trigger, and the animation event fires
 * the gun. Its scheduler runs at the level's shot-rate ratio, and slows, freezes and resets keep
 * that scheduler in step.
 */
using SWS;
using UnityEngine;

public class Monster23Controller : MonsterWithCustomPathController
{
	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	[Header("Gun Setting")]
	public GunController gun;

	public AudioClip sfxShot;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_23;
		}
	}

	public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		gun.Install(base.gameObject, 1);
		gun.SetSfxShot(sfxShot);
		ChangeSpeedForGunBaseOnLevel(gun, level);
		// Scheduler events speed up with the level's shot-rate ratio.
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
		// Stops gun fire once the monster starts retreating.
		gun.SetUpStopShot();
	}

	public void Intro()
	{
		StartMove();
	}

	public void StartShot()
	{
		myAnimator.SetTrigger("Shot");
	}

	public void OnAnimationShotEventTriggered()
	{
		gun.SetUpShot();
	}

	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
	}

	public override void FinishSlow(float _percentSpeedSlow)
	{
		base.FinishSlow(_percentSpeedSlow);
		myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
	}

	public override void SetUpFreeze(float time)
	{
		base.SetUpFreeze(time);
		myEventScheduler.Pause();
	}

	public override void FinishFreeze()
	{
		base.FinishFreeze();
		myEventScheduler.Resume();
	}

	public override void SetUpDie()
	{
		// Snaps to the Idle pose before the base death runs.
		myAnimator.Play("Idle");
		myAnimator.Update(0.1f);
		base.SetUpDie();
	}

	public override void Reset()
	{
		base.Reset();
		myEventScheduler.Reset();
		// Clears the gun's state along with the scheduler for reuse.
		gun.ResetData();
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster23Killed++;
	}
}
