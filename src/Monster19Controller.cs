/*
 * A path-following enemy that fires short bursts. Each StartShot call runs at most one burst of
 * maxNumberOfShot shots. Each shot sets the "Shot" trigger, and the animation event then calls the
 * gun. Shots are spaced by timeDelayToShot, which is shortened by the level's shot-rate ratio and
 * lengthened by slows. Freezing stops both shot counting and the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using SWS;
using UnityEngine;

public class Monster19Controller : MonsterWithCustomPathController
{
	[Header("Gun Setting")]
	public GunController gun;

	public float baseTimeDelayToShot;

	public AudioClip sfxShot;

	private float timeDelayToShot;

	/// <summary>
	/// Keeps the level-adjusted delay so that slows always scale from it rather than from an
	/// already slowed value.
	/// </summary>
	private float saveTimeDelayToShot;

	private bool canShot;

	private IEnumerator actionShot;

	private int maxNumberOfShot = 2;

	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_19;
		}
	}

	public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		canShot = true;
		gun.Install(base.gameObject, 1);
		gun.SetSfxShot(sfxShot);
		ChangeSpeedForGunBaseOnLevel(gun, level);
		// For example, a base delay of 2 s with a ratio of 1.25 gives 1.6 s.
		timeDelayToShot = baseTimeDelayToShot / GetShotRateSpeedRatioForLevel(level);
		saveTimeDelayToShot = timeDelayToShot;
		myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
	}

	public override void Run()
	{
		base.Run();
		myEventScheduler.Run();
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

	private IEnumerator DoActionShot()
	{
		int numberOfShot = 0;
		// A shot only counts when canShot is true, so a frozen loop waits without using up a shot.
		// A wait follows every shot, including the last one.
		while (numberOfShot < maxNumberOfShot)
		{
			if (canShot)
			{
				numberOfShot++;
				myAnimator.SetTrigger("Shot");
			}
			yield return StartCoroutine(DoActionWaitToNextShot());
		}
		// Clearing this field lets a later StartShot begin a new burst.
		actionShot = null;
	}

	private IEnumerator DoActionWaitToNextShot()
	{
		float time = 0f;
		while (time < timeDelayToShot)
		{
			yield return Yielders.FixedUpdate;
			if (canShot)
			{
				time += Time.fixedDeltaTime;
			}
		}
		yield return null;
	}

	public void OnAnimationShotEventTriggered()
	{
		gun.SetUpShot();
	}

	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		// For example, a saved delay of 1.6 s with a 20 percent total slow gives 1.6 / 0.8 = 2.0
		// s.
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
		// Pauses both the shot count and the wait timer.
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
		// Forces the Idle pose immediately before the base death logic runs.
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
		myEventScheduler.Reset();
		gun.ResetData();
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster19Killed++;
	}
}
