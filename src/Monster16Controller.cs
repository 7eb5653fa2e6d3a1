/*
 * Drives a path-following enemy whose body part grows as it loses health and which fires a final
 * gun when it is destroyed after dying. Each hit overload calls the base damage logic first, then
 * rescales scaledBodyPartOnHit from hp / maxHp. Death is delayed: SetUpDie stops damage and
 * movement, plays Die, and runs the base death only after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Monster16Controller : MonsterWithCustomPathController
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
			return IEnemyController.TypeEnemy.Monster_16;
		}
	}

	#endregion

	#region Monobehaviour




	#endregion

	[Space(10)]
	public IGunController finalGun;
	public UnityEventScheduler myEventScheduler;
    public Transform scaledBodyPartOnHit;
    public float maxScale = 2f;

	public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
		finalGun.Install(gameObject, 1, null);
        AdjustScaleBaseOnHp();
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

	public override void DestroyEnemy()
	{
		if(state == IEnemyController.State.die)
		{
			// The final gun fires only when destruction follows a death.
			finalGun.SetUpShot();
		}
		base.DestroyEnemy();
	}

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
        finalGun.ResetData();
        myAnimator.Play("Idle");
        // Stepping the animator a full second applies the Idle pose immediately, so the next run
        // starts from Idle rather than the Die pose.
        myAnimator.Update(1f);
    }


    public override void SetUpDie()
    {
        canBeDamaged = false;
        PauseMoving();
        myAnimator.Play("Die");
        SetUpDelayDie(0.5f);
    }

    public override void SetUpDelayDie(float _time)
    {
        // The null guard prevents a second death timer if SetUpDie is called again during the
        // delay.
        if (actionDelayToDie == null)
        {
            actionDelayToDie = DoActionDelayToDie(_time);
            StartCoroutine(actionDelayToDie);
        }
    }

    private IEnumerator DoActionDelayToDie(float _time)
    {
        yield return Yielders.Get(_time);
        base.SetUpDie();
        actionDelayToDie = null;
    }

    public override void SetUpHit(BulletParticleInfo _bulletInfo, UnityEngine.Vector3 _posOfHit)
    {
        base.SetUpHit(_bulletInfo, _posOfHit);
        AdjustScaleBaseOnHp();
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        base.SetUpHit(_bodyOfBullet);
        AdjustScaleBaseOnHp();
    }

    private void AdjustScaleBaseOnHp()
    {
        // Full hp gives a scale of 1 and zero hp gives maxScale; with maxScale 2 and half hp, the
        // scale is (2 - 1) * 0.5 + 1 = 1.5.
        float _tmpHpRatio = hp / maxHp;
        float _tmpScale = (maxScale - 1f) * (1f - _tmpHpRatio) + 1f ;
        // Z stays at 1, so only the 2D footprint grows.
        scaledBodyPartOnHit.localScale = new Vector3(_tmpScale, _tmpScale, 1f);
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

	//Call when the monster die
	public override void CallEventDie()
	{
		base.CallEventDie();

        GamePlayManager.instance.collectionInfo.numMonster16Killed++;
	}
}
