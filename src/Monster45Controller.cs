/*
 * Drives a path-following enemy with three guns that fire in turn, a short gap between guns and a
 * longer pause after each round. Install gives all three guns one random sound, scales gun speed
 * and both delays by the level ratio, and saves the unslowed delays for slow. DoActionShot sets
 * the "Shot" trigger and advances indexGun, waiting on fixed-update steps. OnAnimShotEvent fires
 * whichever gun indexGun selects at that moment. Freeze halts the timers through canShot, and
 * Retreat and Reset stop the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster45Controller : MonsterWithCustomPathController
{
    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    #region Gun

    [Header("Gun Setting")]
	public GunController gunMiddle;
	public GunController gunLeft;
	public GunController gunRight;

	public List<AudioClip> listRandomSfxShot;

	bool canShot = false;
	float timeDelayChangeNextGun;
	float shotDelay;

	/// <summary>
	/// Default gap between guns within a round, before level scaling.
	/// </summary>
	public float baseTimeDelayChangeNextGun = 0.2f;
	/// <summary>
	/// Default pause after a full round, before level scaling.
	/// </summary>
	public float baseShotDelay = 2f;

	float saveTimeDelayChangeNextGun;
	float saveShotDelay;

	/// <summary>
	/// Selects the gun OnAnimShotEvent fires, cycling through 0, 1 and 2.
	/// </summary>
	int indexGun = 0;
	IEnumerator actionShot;

    #endregion

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_45;
        }
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        canShot = true;

        // One clip is drawn and shared by all three guns.
        int _randIndexSfxShot = UnityEngine.Random.Range(0, listRandomSfxShot.Count);
		indexGun = 0;

        gunMiddle.Install(gameObject, 1, null);
        gunMiddle.SetSfxShot(listRandomSfxShot[_randIndexSfxShot]);

		gunLeft.Install(gameObject, 1, null);
		gunLeft.SetSfxShot(listRandomSfxShot[_randIndexSfxShot]);

		gunRight.Install(gameObject, 1, null);
		gunRight.SetSfxShot(listRandomSfxShot[_randIndexSfxShot]);


		ChangeSpeedForGunBaseOnLevel (gunMiddle, level);
		ChangeSpeedForGunBaseOnLevel (gunLeft, level);
		ChangeSpeedForGunBaseOnLevel (gunRight, level);

		timeDelayChangeNextGun = baseTimeDelayChangeNextGun / GetShotRateSpeedRatioForLevel(level);
		// Example: at a ratio of 1.25 the 2 second round pause becomes 1.6 seconds and the 0.2
		// second gap becomes 0.16.
		shotDelay = baseShotDelay / GetShotRateSpeedRatioForLevel (level);

		saveTimeDelayChangeNextGun = timeDelayChangeNextGun;
		saveShotDelay = shotDelay;

		myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);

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
        if (actionShot != null) {
			StopCoroutine (actionShot);
        }
        actionShot = null;
        
    }

    public void Intro()
    {
        StartMove();
    }

	public void StartShot()
	{
		if (actionShot == null) {
			actionShot = DoActionShot ();
			StartCoroutine (actionShot);
		}
		
	}


	IEnumerator DoActionShot()
	{
		// The loop ends if the object is destroyed or deactivated, and then clears actionShot so
		// StartShot can run again.
		while (gameObject != null && gameObject.activeSelf) {
			if (canShot) {
				myAnimator.SetTrigger ("Shot");
				// indexGun advances right after the trigger is set, so an event fired after this
				// sees the new value. From 0 that gives right, then middle, then left, with the
				// long pause after left.
				indexGun = indexGun + 1;
				// Wrapping to 0 marks the end of a round, so the long shotDelay is used instead of
				// the short gap.
				if (indexGun > 2) {
					indexGun = 0;
					yield return StartCoroutine (DoActionWaitToNextShot (shotDelay));
				} else {
					yield return StartCoroutine (DoActionWaitToNextShot (timeDelayChangeNextGun));
				}
			} else {
				// While frozen, the loop polls once per fixed step.
				yield return Yielders.FixedUpdate;
			}
		}
		actionShot = null;
	}

	IEnumerator DoActionWaitToNextShot(float _time)
	{
		float _tmpTime = 0f;
		while (_tmpTime < _time) {
			yield return Yielders.FixedUpdate;
			if (canShot) {
				// Time advances in fixed steps and only while canShot is true.
				_tmpTime += Time.fixedDeltaTime;
			}
		}
		// Adds one more frame after the wait before the loop continues.
		yield return null;
	}

    #endregion

	public void OnAnimShotEvent() {
            // Maps 0, 1 and 2 to left, right and middle; any other value fires nothing.
            switch (indexGun) {
			case 0:
				gunLeft.SetUpShot ();
				break;
			case 1:
				gunRight.SetUpShot ();
				break;
			case 2:
				gunMiddle.SetUpShot ();
				break;
			}
	}

	#region Slow
	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		// Both delays are rebuilt from their saved values by dividing by the remaining speed
		// fraction, so repeated slows do not compound.
		timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100-totalPercentSlowSpeed)/100);
		shotDelay = saveShotDelay / ((100-totalPercentSlowSpeed)/100);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	public override void FinishSlow(float _percentSpeedSlow)
	{
		base.FinishSlow(_percentSpeedSlow);
		timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100-totalPercentSlowSpeed)/100);
		shotDelay = saveShotDelay / ((100-totalPercentSlowSpeed)/100);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	#endregion

	#region Freeze
	public override void SetUpFreeze(float time)
	{
		base.SetUpFreeze(time);
		// Stops both wait timers and the trigger loop from advancing until FinishFreeze.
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
        // Applies the Idle pose at once with a 0.1 step before base death handling.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
     
        base.SetUpDie();
    }

    #endregion

    public override void Reset()
    {
        base.Reset();
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }

        actionShot = null;
        // Shooting stays off until the next Install; all three guns are reset below.
        canShot = false;
        myEventScheduler.Reset();
        gunMiddle.ResetData();
		gunLeft.ResetData();
		gunRight.ResetData();
    }

	public override void CallEventDie () {
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster45Killed += 1;
	}
}
