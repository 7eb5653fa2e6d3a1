/*
 * A path-following enemy whose animation speed scales with level, which may drop an item when hit,
 * and whose event scheduler is kept in step with slows, freezes and resets. Run starts the base
 * behaviour and then the scheduler. Intro starts movement and PlaySfxMove plays the move sound,
 * but nothing in this file calls either of them.
 */
using System.Collections;
using System.Collections.Generic;
using SWS;
using UnityEngine;

public class Monster17Controller : MonsterWithCustomPathController
{
	[Range(0f, 1f)]
	public float itemDropRateWhenHit;

	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	public AudioClip sfxMove;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_17;
		}
	}

	public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		float moveSpeedRatioForLevel = GetMoveSpeedRatioForLevel(level);
		// The level ratio is applied after base.Install, on top of whatever animatorSpeed holds at
		// that point. The result is then pushed to the animator.
		animatorSpeed *= moveSpeedRatioForLevel;
		myAnimator.speed = animatorSpeed;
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

	public void PlaySfxMove()
	{
		AudioManager.PlaySound(sfxMove);
	}

	public override IEnumerator DoActionHit(float _time)
	{
		// The roll is skipped when the rate is zero or there is nothing to drop.
		if (itemDropRateWhenHit > 0f && listItemCanDrop != null && listItemCanDrop.Count > 0)
		{
			float value = UnityEngine.Random.Range(0f, 1f);
			// With a rate of 0.25, a roll of 0.2 drops an item and a roll of 0.3 does not.
			if (value <= itemDropRateWhenHit)
			{
				// The item is created at the monster's own position and aimed at a point up to 0.5
				// to either side and 2 to 3 units above it.
				Vector3 position = base.transform.position;
				position.x += UnityEngine.Random.Range(-0.5f, 0.5f);
				position.y += UnityEngine.Random.Range(2f, 3f);
				GamePlayManager.instance.itemManager.CreateItem(listItemCanDrop, base.transform.position, position, hpLevel);
			}
		}
		// The base coroutine is returned, not yielded, so the caller runs the normal hit handling
		// after the drop roll.
		return base.DoActionHit(_time);
	}

	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		// The scale is computed after the base call so it uses the updated total; for example, a
		// total slow of 30 percent gives a scheduler scale of 0.7.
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

	public override void DestroyEnemy()
	{
		base.DestroyEnemy();
	}

	public override void Reset()
	{
		base.Reset();
		myEventScheduler.Reset();
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		// Counts this kill in the collection stats after the base death event.
		GamePlayManager.instance.collectionInfo.numMonster17Killed++;
	}
}
