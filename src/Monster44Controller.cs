/*
 * Drives a path-following enemy that fires one gun on a steady interval with a randomly chosen
 * sound. Install scales gun speed, scheduler speed and timeDelayToShot by the level ratio and
 * keeps an unslowed copy of the delay. StartShot runs a loop that sets the "Shot" trigger and then
 * waits, while OnAnimShotEvent performs the shot. Slow, freeze, Retreat and Reset respectively
 * stretch, pause or stop that loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster44Controller : MonsterWithCustomPathController
{

	[Space(10)]
	public UnityEventScheduler myEventScheduler;

	#region Gun

	[Header("Gun Setting")]
	public GunController gun;
	public List<AudioClip> listRandomSfxShot;	

	public float baseTimeDelayToShot;
	float timeDelayToShot;
	/// <summary>
	/// The unslowed, level-scaled delay that both slow handlers divide from.
	/// </summary>
	float saveTimeDelayToShot = 0f;

	bool canShot = false;
	IEnumerator actionShot;

	#endregion

	public override IEnemyController.TypeEnemy typeEnemy {
		get {
			return IEnemyController.TypeEnemy.Monster_44;
		}
	}

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;

        // Picks one clip per Install. The int Range excludes Count, so the index is valid for a
        // non-empty list.
        int _randIndexSfxShot = UnityEngine.Random.Range(0, listRandomSfxShot.Count);
        gun.Install(gameObject, 1, null);
        gun.SetSfxShot(listRandomSfxShot[_randIndexSfxShot]);

		ChangeSpeedForGunBaseOnLevel (gun, level);

		myEventScheduler.speed = GetShotRateSpeedRatioForLevel (level);
		timeDelayToShot = baseTimeDelayToShot / GetShotRateSpeedRatioForLevel(level);
		// Example: a base delay of 3 at a ratio of 1.5 gives 2 seconds between triggers.
		saveTimeDelayToShot = timeDelayToShot;
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    #region Move

    public override void Retreat()
    {
        base.Retreat();

		// Stopping and nulling lets a later StartShot start over.
		if (actionShot != null) {
			StopCoroutine (actionShot);
			actionShot = null;
		}

    }

    public void Intro()
    {
        StartMove();
    }

	public void StartShot()
	{
		// Repeated StartShot calls reuse the running loop and do not start another.
		if (actionShot == null) {
			actionShot = DoActionShot ();
			StartCoroutine (actionShot);
		}
		
	}


	IEnumerator DoActionShot()
	{
		while (true) {
			if (canShot) {
				myAnimator.SetTrigger ("Shot");
				// The outer loop resumes only after the whole wait finishes.
				yield return StartCoroutine (DoActionWaitToNextShot ());
			} else {
				yield return null;
			}
		}
	}

	IEnumerator DoActionWaitToNextShot()
	{
		float _tmpTime = 0f;
		// Counts only frames where canShot is true, and reads timeDelayToShot fresh each frame.
		while (_tmpTime < timeDelayToShot) {
			yield return null;
			if (canShot) {
				_tmpTime += Time.deltaTime;
			}
		}
	}

    #endregion

	public void OnAnimShotEvent() {
            gun.SetUpShot();
	}

	#region Slow
	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		// Recomputed from the saved value: a 2 second delay at a 50 percent slow becomes 4
		// seconds.
		timeDelayToShot = saveTimeDelayToShot / ((100-totalPercentSlowSpeed)/100);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	public override void FinishSlow(float _percentSpeedSlow)
	{
		base.FinishSlow(_percentSpeedSlow);
		timeDelayToShot = saveTimeDelayToShot / ((100-totalPercentSlowSpeed)/100);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	#endregion

	#region Freeze
	public override void SetUpFreeze(float time)
	{
		base.SetUpFreeze(time);
		// Shooting halts without ending the coroutine; FinishFreeze sets canShot back so it
		// continues.
		canShot = false;
		myEventScheduler.Pause ();
	}
	public override void FinishFreeze()
	{
		base.FinishFreeze();
		canShot = true;
		myEventScheduler.Resume ();
	}
	#endregion

    #region SetUp Die

    public override void SetUpDie()
    {
        // Applies the Idle pose at once with a 0.1 step, then runs base death handling.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
     
        base.SetUpDie();
    }

    #endregion

    public override void Reset()
    {
        base.Reset();
        canShot = false;
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }

        // Cleared so a fresh loop can start after the next Install.
        actionShot = null;
        myEventScheduler.Reset();
        gun.ResetData();
    }

	public override void CallEventDie () {
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster44Killed += 1;
	}
}
