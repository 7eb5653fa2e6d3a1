/*
 * A path monster whose shots are paced by animation. StartShot runs a loop that sets the Shot
 * trigger on the animator at the gun's shot interval, and a separate trigger component calls
 * ShotAround, which fires the gun. A second animator on the body follows slows and freezes through
 * its speed, and the scheduler is rescaled and paused alongside it. Retreat stops all coroutines,
 * which ends the shot loop.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Monster05Controller : MonsterWithCustomPathController
{
    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
    public GunController gun;
	public Animator animatorOfBody;
    public AudioClip sfxShot;
    public override IEnemyController.TypeEnemy typeEnemy { get { return IEnemyController.TypeEnemy.Monster_05; } }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        gun.Install(this.gameObject, 1);
        gun.SetSfxShot(sfxShot);
        ChangeSpeedForGunBaseOnLevel(gun, level);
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
        // This is what ends the endless DoActionStartShot loop started by StartShot.
        StopAllCoroutines();
    }

    public void Intro()
    {
		StartMove();
	}

	public void StartShot()
    {
		StartCoroutine (DoActionStartShot ());
    }

	IEnumerator DoActionStartShot()
	{
		while (true)
		{
			myAnimator.SetTrigger("Shot");
			// Triggers again after gun.timeDelayToShot seconds, a value read anew on each pass.
			yield return Yielders.Get(gun.timeDelayToShot);
		}
	}

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
		// Skipped while frozen so the frozen body speed of 0 is kept; FinishFreeze applies the
		// slow factor later.
		if (!isFreeze && animatorOfBody != null)
			animatorOfBody.speed = 1 * ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
		if (!isFreeze && animatorOfBody != null)
			animatorOfBody.speed = 1 * ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        gun.PauseShot();
        myEventScheduler.Pause();
		if (animatorOfBody != null)	animatorOfBody.speed = 0;
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        gun.ResumeShot();
        myEventScheduler.Resume();
		// Restores the body animator to full speed, or to the slow factor if a slow is still
		// active, e.g. 0.6 for a 40 percent total slow.
		if (!isSlow)
		{
			if (animatorOfBody != null) animatorOfBody.speed = 1;
		}
		else
		{
			if (animatorOfBody != null) animatorOfBody.speed = 1 * ((100f - totalPercentSlowSpeed) / 100f);
		}
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();
    }

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
        gun.ResetData();
		if (animatorOfBody != null)	animatorOfBody.speed = 1;
    }

    public virtual void ShotAround()
    {
        gun.SetUpShot();
    }

    public override void SetUpDie()
    {
        // Forces the Idle pose and advances the animator by 0.1 seconds, so the pose is applied
        // before the base death handling runs.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster05Killed++;
	}
}
