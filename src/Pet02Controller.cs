/*
 * Controls a pet that turns to face along its path while its gun fires. Install stores the level
 * and power-up limits, and InstallGun and every state method return early until it has run.
 * SetUpFly and SetUpRevive start a single rotation coroutine and keep it in actionRotateAndShot so
 * it is not started twice. HideAndWaitToRevive stops all coroutines, clears that handle, resets
 * the rotation and restarts following. SetUpSilent and SetUpFinishSilent pause and resume the gun
 * as a pair, and GetItemLevelUp raises the level up to the power-up cap and rewrites the gun's
 * damage for the new level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pet02Controller : IPetController
{
	private enum State
	{
		none,
		fly
	}

	private enum SubState
	{
		none,
		silent
	}

	/// <summary>
	/// Checked by SetUpFly, so repeated calls while already flying do not call SetUpShot again.
	/// </summary>
	private Pet02Controller.State currentState;

	private Pet02Controller.SubState currentSubState;

	public IGunController gunController;

	public float rotSpeed;

	/// <summary>
	/// Handle to the running rotation coroutine. Null means none has been started, which SetUpFly
	/// and SetUpRevive check before starting one.
	/// </summary>
	private IEnumerator actionRotateAndShot;

	/// <summary>
	/// Position at the last sample that had moved at least 0.1 units; the facing angle is measured
	/// from here.
	/// </summary>
	private Vector3 lastPostition;

	private float zAngle;

	private float lastZAngle;

	public override void ResetData()
	{
		base.ResetData();
        base.transform.rotation = Quaternion.identity;
		this.currentState = Pet02Controller.State.none;
		this.currentSubState = Pet02Controller.SubState.none;
		this.gunController.ResetData();
		// Clearing the handle lets the next SetUpFly or SetUpRevive create a fresh rotation
		// coroutine.
		this.actionRotateAndShot = null;
	}

	public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		// The guard makes Install run once: later calls keep the first level and power-up limits.
		if (!this.isInstalled)
		{
			this.currentLevel = _level;
			this.currentLevelEvolution = _levelEvolution;
            this.maxPowerUpCanCollect = _maxPowerUpCanCollect;
            this.powerUpCollected = 0;
			currentState = State.none;
			this.isInstalled = true;
		}
	}

	public override void InstallGun()
	{
		if (!this.isInstalled)
		{
			return;
		}
		gunController.SetParameterBonusFromHost(this.parameterBonus);
		if (petDetail != null)
		{
			gunController.Install(this.gameObject, this.currentLevel, null);
			PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
			// Damage grows linearly with level. For example, basic 10, additional 2 and level 3
			// give 10 + 2 * 2 = 14.
			float newDmg = sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1);
			// The level table is zero-based, so level 1 uses entry 0; currentLevel must be at
			// least 1 and no larger than the table.
			this.gunController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage = newDmg;				//update damage
			this.gunController.basicDamage = this.gunController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(this.gameObject, this.currentLevel, null);
		}
	}

    public override void SetUpFly()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentState != Pet02Controller.State.fly)
		{
			this.currentState = Pet02Controller.State.fly;
            gunController.SetUpShot();
			if (this.actionRotateAndShot == null)
			{
				this.actionRotateAndShot = this.DoActionRotateAndShot();
				base.StartCoroutine(this.actionRotateAndShot);
			}
		}
	}

	/// <summary>
	/// Runs once per fixed step until StopAllCoroutines ends it, and it never exits by itself.
	/// </summary>
	private IEnumerator DoActionRotateAndShot()
	{
		this.lastPostition = base.transform.position;
		this.zAngle = 0f;
		this.lastZAngle = 0f;
        Quaternion desiredRot = Quaternion.identity;
        while (true)
		{
            yield return Yielders.FixedUpdate;
            // Moves under 0.1 units leave desiredRot and lastPostition unchanged, so jitter does
            // not turn the pet. Slow drift still adds up until it crosses the threshold.
            if (Vector2.Distance(base.transform.position, this.lastPostition) >= 0.1f)
            {
                Vector3 dir = this.lastPostition - base.transform.position;
                dir.Normalize();
                // dir points back toward the earlier position, and subtracting 90 turns local +y
                // toward it. Moving right gives dir (-1, 0), atan2 180° and z 90°, so local up
                // faces left, behind the motion.
                zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
                desiredRot = Quaternion.Euler(0, 0, zAngle);
                this.lastPostition = base.transform.position;
                this.lastZAngle = this.zAngle;
            }
            // RotateTowards limits each step's turn. With rotSpeed 360 and fixedDeltaTime 0.02,
            // the pet turns at most 7.2 degrees per fixed step.
            base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, desiredRot, this.rotSpeed * Time.fixedDeltaTime);
        }
	}

	public override void SetUpSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentSubState != Pet02Controller.SubState.silent)
		{
			this.currentSubState = Pet02Controller.SubState.silent;
			this.gunController.PauseShot();
		}
	}

	public override void SetUpFinishSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentSubState == Pet02Controller.SubState.silent)
		{
			this.currentSubState = Pet02Controller.SubState.none;
			this.gunController.ResumeShot();
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		this.currentState = Pet02Controller.State.none;
		this.currentSubState = Pet02Controller.SubState.none;
		base.CancelInvoke();
		// This ends the rotation coroutine and every other coroutine on this component, so both
		// handles are nulled below to allow a restart.
		base.StopAllCoroutines();
		this.gunController.PauseShot();
		this.actionRotateAndShot = null;
		this.actionFollow = null;
		this.lastPostition = base.transform.position;
		base.transform.rotation = Quaternion.identity;
		this.lastZAngle = (this.zAngle = 0f);
		// Following is restarted because the stop above ended it.
		SetUpFollow(this.objFollow);
	}

	public override void SetUpRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Revive sets the fly state directly and only resumes the gun; SetUpShot is not called
		// again.
		this.currentState = Pet02Controller.State.fly;
		this.gunController.ResumeShot();
		if (this.actionRotateAndShot == null)
		{
			this.actionRotateAndShot = this.DoActionRotateAndShot();
			base.StartCoroutine(this.actionRotateAndShot);
		}
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Level-ups stop at the cap. With a maximum of 3, the fourth pickup returns without
		// changing anything.
		if (this.powerUpCollected >= this.maxPowerUpCanCollect)
		{
			return;
		}
		this.powerUpCollected++;
		this.currentLevel++;
        if (petDetail != null)
        {
            // The gun is reinstalled at the new level before its damage entry is overwritten with
            // the recomputed value.
            gunController.InstallAgain(this.gameObject, this.currentLevel);
            PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
            float newDmg = sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1);
            this.gunController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage = newDmg;				//update damage
            this.gunController.basicDamage = this.gunController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage;
            gunController.SetInfoAgain();
        }
        else
        {
            gunController.InstallAgain(this.gameObject, this.currentLevel);
        }
        if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("Pet Level Up: " + this.currentLevel + " --- Damage: " + this.gunController.currentDamageOfBullet);
		}
	}
}
