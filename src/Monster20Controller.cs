/*
 * Holds an animation-event relay and a path-following enemy. The relay forwards clip events to the
 * controller. The controller's scheduler runs at the level's move-speed ratio. Attack pauses path
 * movement and plays "Attack" only while the base state is attack. OnAttackFinished, reached
 * through the relay, resumes movement under the same condition.
 */
using SWS;
using UnityEngine;

public class Monster20AnimationEventTrigger : MonoBehaviour
{
	public Monster20Controller monster20;

	/// <summary>
	/// Called by an animation event on the attack clip.
	/// </summary>
	public void OnAttackFinished()
	{
		monster20.OnAttackFinished();
	}

	public void OnPlaySfxAttack()
	{
		monster20.PlaySfxAttack();
	}
}
public class Monster20Controller : MonsterWithCustomPathController
{
	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	public AudioClip sfxAtk;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_20;
		}
	}

	public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		// Uses the move-speed ratio, not the shot-rate ratio, for the scheduler.
		myEventScheduler.speed = GetMoveSpeedRatioForLevel(level);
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

	public void Attack()
	{
		if (state == State.attack)
		{
			PauseMoving();
			myAnimator.SetTrigger("Attack");
		}
	}

	public void OnAttackFinished()
	{
		// If the state changed during the clip, movement stays paused.
		if (state == State.attack)
		{
			ResumeMoving();
		}
	}

	public void PlaySfxAttack()
	{
		AudioManager.PlaySound(sfxAtk);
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
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster20Killed++;
	}
}
