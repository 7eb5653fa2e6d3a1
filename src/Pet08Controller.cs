/*
 * Controls a pet whose attack is driven by buttController, which takes the same install, damage
 * and shot calls that the other pets make on their guns. Install stores the level and power-up
 * limits and logs them in test mode, and InstallGun and every state method return early until it
 * has run. InstallGun passes the host bonus and writes level-based damage into the butt
 * controller's level table. SetUpFly starts the attack once, and the silent pair pauses and
 * resumes it. HideAndWaitToRevive moves the pet to the followed object and restarts following.
 * GetItemLevelUp raises the level until the power-up cap is reached.
 */
using UnityEngine;

public class Pet08Controller : IPetController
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
	/// Checked by SetUpFly so that SetUpShot runs only on the first change into flying.
	/// </summary>
	private Pet08Controller.State currentState;

	private Pet08Controller.SubState currentSubState;

	public ButtController buttController;

	public override void ResetData()
	{
		base.ResetData();
		this.currentState = Pet08Controller.State.none;
		this.currentSubState = Pet08Controller.SubState.none;
		this.buttController.ResetData();
	}

	public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		// One-shot install: the log and assignments happen only on the first call.
		if (!this.isInstalled)
		{
			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
			}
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
		// The bonus is set before Install so the install uses it.
		buttController.SetParameterBonusFromHost(this.parameterBonus);
		if (petDetail != null)
		{
			buttController.Install(this.gameObject, this.currentLevel, null);
			PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
			// Linear level scaling. For example, basic 6, additional 2 and level 3 give 6 + 4 =
			// 10.
			float newDmg = sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1);
			// Zero-based table: level 1 writes entry 0, so currentLevel must be at least 1 and
			// within the table.
			this.buttController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage = newDmg;				//update damage
			this.buttController.basicDamage = this.buttController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage;
			buttController.SetInfoAgain();
		}
		else
		{
			buttController.Install(this.gameObject, this.currentLevel, null);
		}
	}

    public override void SetUpFly()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentState != Pet08Controller.State.fly)
		{
			this.currentState = Pet08Controller.State.fly;
			this.buttController.SetUpShot();
		}
	}

	public override void SetUpSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		if (this.currentSubState != Pet08Controller.SubState.silent)
		{
			this.currentSubState = Pet08Controller.SubState.silent;
			this.buttController.PauseShot();
		}
	}

	public override void SetUpFinishSilent()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Resumes only after a matching SetUpSilent; otherwise this call does nothing.
		if (this.currentSubState == Pet08Controller.SubState.silent)
		{
			this.currentSubState = Pet08Controller.SubState.none;
			this.buttController.ResumeShot();
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		this.currentState = Pet08Controller.State.none;
		this.currentSubState = Pet08Controller.SubState.none;
		base.CancelInvoke();
		// Ends every coroutine on this component, including following, which is why actionFollow
		// is cleared next.
		base.StopAllCoroutines();
		this.buttController.PauseShot();
		this.actionFollow = null;
		// The pet is placed on the followed object before following restarts.
		base.transform.position = this.objFollow.transform.position;
		SetUpFollow(this.objFollow);
	}

	public override void SetUpRevive()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// Revive sets the fly state directly and resumes the attack without calling SetUpShot.
		this.currentState = Pet08Controller.State.fly;
		this.buttController.ResumeShot();
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		if (!this.isInstalled)
		{
			return;
		}
		// With a maximum of 2, any pickup after the second is ignored.
		if (this.powerUpCollected >= this.maxPowerUpCanCollect)
		{
			return;
		}
		this.powerUpCollected++;
		this.currentLevel++;
        if (petDetail != null)
        {
            // The controller is reinstalled at the raised level before its damage entry is
            // overwritten.
            buttController.InstallAgain(this.gameObject, this.currentLevel);
            PetStat sttemp = petDetail.myInfo.MainStat(this.currentLevel);
            float newDmg = sttemp.basicDamage + sttemp.additionalDamage * (this.currentLevel - 1);
            this.buttController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage = newDmg;				//update damage
            this.buttController.basicDamage = this.buttController.gunValueDetail.gunsLevelDetail[this.currentLevel - 1].damage;
            buttController.SetInfoAgain();
        }
        else
        {
            buttController.InstallAgain(this.gameObject, this.currentLevel);
        }
        if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			// Logged only in test mode, after the damage update, so it reports the new level's
			// bullet damage.
			Debug.Log("Pet Level Up: " + this.currentLevel + " --- Damage: " + this.buttController.currentDamageOfBullet);
		}
	}
}
