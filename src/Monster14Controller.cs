/*
 * Drives a path-following enemy that fires on a coroutine-timed rhythm, taking the delay between
 * shots from the gun itself. StartShot starts DoActionShot once. Each cycle sets the Shot trigger,
 * the animation event OnAnimationShotEventTriggered fires the gun, and the wait counts
 * fixed-timestep time. canShot is the shared freeze switch, and slow and freeze also reach the gun
 * and the event scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Monster14Controller : MonsterWithCustomPathController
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
			return IEnemyController.TypeEnemy.Monster_14;
		}
	}

    #endregion

	#region Monobehaviour



	#endregion

	[Space(10)]
	public UnityEventScheduler myEventScheduler;

	[Header("Gun Setting")]
    public GunController gun;
    public AudioClip sfxShot;

    private float timeDelayToShot;

    private bool canShot;
    private IEnumerator actionShot;

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        canShot = true;
        gun.Install(gameObject, 1, null);
        gun.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(gun, level);
        // Copied after ChangeSpeedForGunBaseOnLevel, so the level scaling is already included in
        // the gun's delay.
        timeDelayToShot = gun.timeDelayToShot;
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
        gun.SetUpStopShot();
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

    private IEnumerator DoActionShot()
    {
        while (true)
        {
            if (canShot)
            {
                myAnimator.SetTrigger("Shot");
                // Yielding on the nested coroutine holds this loop until the full delay has
                // passed.
                yield return StartCoroutine(DoActionWaitToNextShot());
            }
            else
            {
                yield return null;
            }
        }
    }

    private IEnumerator DoActionWaitToNextShot()
    {
        float _tmpTime = 0f;
        while (_tmpTime < timeDelayToShot)
        {
            // Counts in FixedUpdate steps using fixedDeltaTime; for example, a 1 s delay at a 0.02
            // s step needs 50 unfrozen steps.
            yield return Yielders.FixedUpdate;
            if (canShot)
            {
                _tmpTime += Time.fixedDeltaTime;
            }
        }
        // One extra frame passes after the delay before the loop sets the next trigger.
        yield return null;
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        // Re-read after the gun applies the slow tempo, so the wait loop, which checks this value
        // every step, follows the gun's new delay.
        timeDelayToShot = gun.timeDelayToShot;
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        timeDelayToShot = gun.timeDelayToShot;
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        canShot = false;
        // Freeze stops the gun outright instead of pausing it; FinishFreeze only sets canShot
        // again and lets the loop trigger once more.
        gun.SetUpStopShot();
		myEventScheduler.Pause();
	}

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        canShot = true;
		myEventScheduler.Resume();
    }

    public void OnAnimationShotEventTriggered()
    {
        gun.SetUpShot();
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
        // canShot stays false until the next Install turns it back on.
        canShot = false;
        if (actionShot != null)
        {
            StopCoroutine(actionShot);
        }
        actionShot = null;
		myEventScheduler.Reset();
        gun.ResetData();
    }

    //Call when the monster die
    public override void CallEventDie()
    {
        base.CallEventDie();

        GamePlayManager.instance.collectionInfo.numMonster14Killed++;
    }
}
