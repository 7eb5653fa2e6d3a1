/*
 * Runs a pet that starts its gun when it begins flying and otherwise fires continuously, pausing
 * during silent gas or while hidden for revival and resuming afterwards. The gun field uses the
 * base IGunController type, so any gun type can be assigned. Install must precede InstallGun,
 * which sets level damage from the pet's stats.
 */
using UnityEngine;

public class Pet29Controller : IPetController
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

	private State currentState;

	private SubState currentSubState;

	/// <summary>
	/// Declared as the base gun type; every call here goes through IGunController members.
	/// </summary>
	public IGunController gunController;

	public override void ResetData()
	{
		base.ResetData();
		currentState = State.none;
		currentSubState = SubState.none;
		gunController.ResetData();
	}

	public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		if (!isInstalled)
		{
			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				UnityEngine.Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
			}
			currentLevel = _level;
			currentLevelEvolution = _levelEvolution;
			maxPowerUpCanCollect = _maxPowerUpCanCollect;
			powerUpCollected = 0;
			currentState = State.none;
			currentSubState = SubState.none;
			isInstalled = true;
		}
	}

	public override void InstallGun()
	{
		if (!isInstalled)
		{
			return;
		}
		gunController.SetParameterBonusFromHost(parameterBonus);
		if (petDetail != null)
		{
			gunController.Install(base.gameObject, currentLevel);
			PetStat petStat = petDetail.myInfo.MainStat(currentLevel);
			// Damage is basic + additional * (level - 1), for example 5 + 1 * 4 = 9 at level 5. It
			// is stored at index currentLevel - 1.
			float damage = petStat.basicDamage + petStat.additionalDamage * (float)(currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(base.gameObject, currentLevel);
		}
	}

	public override void SetUpFly()
	{
		if (isInstalled && currentState != State.fly)
		{
			currentState = State.fly;
			// Firing begins only when the pet was not already flying.
			gunController.SetUpShot();
		}
	}

	public override void SetUpSilent()
	{
		if (isInstalled && currentSubState != SubState.silent)
		{
			currentSubState = SubState.silent;
			// Paused rather than stopped, so SetUpFinishSilent can resume it.
			gunController.PauseShot();
		}
	}

	public override void SetUpFinishSilent()
	{
		if (isInstalled && currentSubState == SubState.silent)
		{
			currentSubState = SubState.none;
			gunController.ResumeShot();
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (isInstalled)
		{
			currentState = State.none;
			currentSubState = SubState.none;
			// Clears pending invokes and coroutines, then pauses the gun so SetUpRevive can resume
			// it.
			CancelInvoke();
			StopAllCoroutines();
			gunController.PauseShot();
			actionFollow = null;
			base.transform.position = objFollow.transform.position;
			SetUpFollow(objFollow);
		}
	}

	public override void SetUpRevive()
	{
		if (isInstalled)
		{
			currentState = State.fly;
			gunController.ResumeShot();
		}
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		// Pickups stop levelling once the cap set in Install is reached.
		if (!isInstalled || powerUpCollected >= maxPowerUpCanCollect)
		{
			return;
		}
		powerUpCollected++;
		currentLevel++;
		if (petDetail != null)
		{
			// Reinstalls at the new level and recomputes damage with the same formula as
			// InstallGun.
			gunController.InstallAgain(base.gameObject, currentLevel);
			PetStat petStat = petDetail.myInfo.MainStat(currentLevel);
			float damage = petStat.basicDamage + petStat.additionalDamage * (float)(currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.InstallAgain(base.gameObject, currentLevel);
		}
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			UnityEngine.Debug.Log("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
		}
	}
}
