/*
 * Controls a pet whose only action is its gun, and splits each shot's damage across the gun's
 * waves. Install stores the level and power-up limits, and InstallGun and every state method
 * return early until it has run. SetUpFly starts the gun once, and the silent pair pauses and
 * resumes it. HideAndWaitToRevive stops coroutines, moves the pet onto the followed object and
 * restarts following, and SetUpRevive only resumes shooting. GetItemLevelUp raises the level up to
 * the power-up cap and recomputes the per-wave damage.
 */
using UnityEngine;

public class Pet03Controller : IPetController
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
	/// Checked by SetUpFly so that SetUpShot is not repeated while already flying.
	/// </summary>
	private Pet03Controller.State currentState;

	private Pet03Controller.SubState currentSubState;

	public GunController gunController;

	public override void ResetData()
	{
		base.ResetData();
		this.currentState = Pet03Controller.State.none;
		this.currentSubState = Pet03Controller.SubState.none;
		this.gunController.ResetData();
	}

	public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		// The guard makes Install run once: later calls keep the first values.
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

        // The bonus is handed to the gun before Install, so the install sees it.
        gunController.SetParameterBonusFromHost(this.parameterBonus);
        if (petDetail != null)
		{
			gunController.Install(this.gameObject, this.currentLevel, null);
			PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
			// Total level damage is divided across waves. Basic 10, additional 2, level 3 and
			// numWavePerShot 2 give (10 + 4) / 2 = 7 per wave.
			float newDmg = (sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1)) / this.gunController.numWavePerShot;
			// Zero-based table: level 1 writes entry 0, so currentLevel must be at least 1.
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
		if (this.currentState != Pet03Controller.State.fly)
		{
			this.currentState = Pet03Controller.State.fly;
			this.gunController.SetUpShot();
		}
	}

	public override void SetUpSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentSubState != Pet03Controller.SubState.silent)
		{
			this.currentSubState = Pet03Controller.SubState.silent;
			this.gunController.PauseShot();
		}
	}

	public override void SetUpFinishSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Only a pet that is currently silent resumes, so an unmatched finish call does nothing.
		if (this.currentSubState == Pet03Controller.SubState.silent)
		{
			this.currentSubState = Pet03Controller.SubState.none;
			this.gunController.ResumeShot();
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		this.currentState = Pet03Controller.State.none;
		this.currentSubState = Pet03Controller.SubState.none;
		base.CancelInvoke();
		// Stops every coroutine on this component, including any following routine, which is why
		// actionFollow is cleared next.
		base.StopAllCoroutines();
		this.gunController.PauseShot();
		this.actionFollow = null;
		// The pet snaps onto the followed object before following restarts.
		base.transform.position = this.objFollow.transform.position;
		SetUpFollow(this.objFollow);
	}

	public override void SetUpRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Revive sets the fly state directly and resumes the paused gun without calling SetUpShot.
		this.currentState = Pet03Controller.State.fly;
		this.gunController.ResumeShot();
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// At the cap, for example 3 of 3 collected, the pickup is ignored.
		if (this.powerUpCollected >= this.maxPowerUpCanCollect)
		{
			return;
		}
		this.powerUpCollected++;
		this.currentLevel++;
        if (petDetail != null)
        {
            gunController.InstallAgain(this.gameObject, this.currentLevel);
            PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
            // The same per-wave split is applied at the new level after the gun is reinstalled.
            float newDmg = (sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1)) / this.gunController.numWavePerShot;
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
