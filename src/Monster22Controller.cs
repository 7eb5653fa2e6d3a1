/*
 * A path-following enemy whose death is deferred to its animation. SetUpDie stops it and plays
 * "Die". The animation event OnAnimationDieFinished then spawns an explosion scaled by
 * maxHp/baseHp and runs the real base death. isDying blocks repeated death calls until Reset
 * clears it.
 */
using SWS;
using UnityEngine;

public class Monster22Controller : MonsterWithCustomPathController
{
	public GameObject explosionWhenDiePrefab;

	public float explosionDamage;

	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	private bool isDying;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_22;
		}
	}

	public override void Install(int level, int index, PathManager movePath, PathManager retreatPath, PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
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
		if (!isDying)
		{
			isDying = true;
			// Stops further damage and every running coroutine while the Die clip plays.
			canBeDamaged = false;
			PauseMoving();
			StopAllCoroutines();
			if (myAnimator != null)
			{
				// Sets the animator to plain animatorSpeed, dropping any other factor set on it
				// earlier. This lets the Die clip run to its finishing event.
				myAnimator.speed = 1f * animatorSpeed;
			}
			ResetBodyColor();
			ResetPiecesOfBody();
			myAnimator.SetTrigger("Die");
		}
	}

	public override void Reset()
	{
		base.Reset();
		isDying = false;
		myEventScheduler.Reset();
	}

	public void OnAnimationDieFinished()
	{
		ExplosionController explosionController = GamePlayManager.instance.explosionManager.CreateExplosionA(explosionWhenDiePrefab, base.transform.position);
		// For example, 20 × 500 / 100 = 100.
		explosionController.info.valueDetail.damageBasic = explosionDamage * maxHp / baseHp;
		// The actual base death happens only here, after the clip ends.
		base.SetUpDie();
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster22Killed++;
	}
}
