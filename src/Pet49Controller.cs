/*
 * Drives a lightning-gun pet whose damage and beam width depend on how still it stays. InstallGun
 * sets up the gun and saves its full damage. SetUpFly starts shooting and starts DoActionFly.
 * Every 0.1 s that coroutine compares the pet's position with the last sample and steps width and
 * damage up when nearly still, or down when moving. Silence pauses the gun but leaves the
 * coroutine running. HideAndWaitToRevive stops both until SetUpRevive starts them again.
 */
using UnityEngine;
using System.Collections;

public class Pet49Controller : IPetController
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

	public GunLightningController gunController;
	/// <summary>
	/// Handle of the running DoActionFly; null means a new one may be started.
	/// </summary>
	private IEnumerator actionFly;
	/// <summary>
	/// Full damage for the current level; it is the ceiling for the movement-based scaling.
	/// </summary>
	private float _saveDamageOfGun;

	public override void ResetData ()
	{
		base.ResetData();
		
		actionFly = null;
		
		currentState = State.none;
		currentSubState = SubState.none;
		
		gunController.ResetData();

	}

	public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		if (!isInstalled)
		{
			currentLevel = _level;
			currentLevelEvolution = _levelEvolution;
			maxPowerUpCanCollect = _maxPowerUpCanCollect;
			powerUpCollected = 0;
			
			actionFly = null;
			
			currentState = State.none;
			currentSubState = SubState.none;
			
			isInstalled = true;
		}
	}

	public override void InstallGun()
	{
		if (!isInstalled) return;
		
		gunController.SetParameterBonusFromHost(parameterBonus);
		
		if (petDetail != null)
		{
			gunController.Install(gameObject, currentLevel, null);

			PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
			// Damage is basic + additional * (level - 1), so basic 8 and additional 3 at level 4
			// give 8 + 3*3 = 17.
			float _dame = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _dame;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(gameObject, currentLevel, null);	
		}

		
		if (gunController.typeGun == GunController.TypeGun.normal)
		{
			if (gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab != null && 
			    gunController.currentAttackSpeed > 0)
			{
				PathologicalGames.PrefabPool pool = PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(
					gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab);
				if (pool == null)
				{
					pool = new PathologicalGames.PrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab.transform);
					pool.preloadAmount = Mathf.CeilToInt(gunController.currentAttackSpeed);
					PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(pool);
				}
			}
		}

		// Saved after all setup, so it holds the gun's final basic damage for this level.
		_saveDamageOfGun = gunController.basicDamage;
	}
	
	public override void SetUpFly()
	{
		if (!isInstalled) return;
		
		if (currentState != State.fly)
		{
			currentState = State.fly;
			// Shooting starts at once; DoActionFly only adjusts its strength afterwards.
			gunController.SetUpShot();
			
			if (actionFly == null)
			{
				actionFly = DoActionFly();
				StartCoroutine(actionFly);
			}
		}
	}

	IEnumerator DoActionFly()
	{
		Vector3 _lastPos = transform.position;
		
		while (true)
		{
			yield return Yielders.Get(0.1f);	
			
			float _delta = Vector3.Distance(_lastPos, transform.position);
			// Moving 0.05 units or less within 0.1 s counts as standing still.
			if (_delta <= 0.05f)
			{
				// Tang
				gunController.widthLightning += 0.2f * 1f;
				// Width rises 0.2 per still sample up to 1, and moving lowers it 0.2 per sample to
				// a floor of 0.1.
				if (gunController.widthLightning > 1f)
				{
					gunController.widthLightning = 1f;
				}
				
				// Each step changes damage by 20% of the saved value. With 50 saved, moving gives
				// 40, 30, 20, 10, then holds at the floor of 5. Standing still climbs back through
				// 15, 25, 35, 45 to 50.
				gunController.basicDamage += _saveDamageOfGun * 0.2f;
				if (gunController.basicDamage > _saveDamageOfGun)
				{
					gunController.basicDamage = _saveDamageOfGun;
				}
			}
			else
			{
				// Giam
				gunController.widthLightning -= 0.2f * 1f;
				if (gunController.widthLightning < 0.1f)
				{
					gunController.widthLightning = 0.1f;
				}
				
				gunController.basicDamage -= _saveDamageOfGun * 0.2f;
				if (gunController.basicDamage < _saveDamageOfGun / 10f)
				{
					gunController.basicDamage = _saveDamageOfGun / 10f;
				}
			}
			// Taking a new sample each tick measures movement per 0.1 s interval, not from where
			// the pet started.
			_lastPos = transform.position;
		}
	}
	
	public override void SetUpSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState != SubState.silent)
		{
			currentSubState = SubState.silent;
			gunController.PauseShot();
		}
	}
	
	public override void SetUpFinishSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState == SubState.silent)
		{
			currentSubState = SubState.none;
			gunController.ResumeShot();
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.none;
		currentSubState = SubState.none;
		
		CancelInvoke();
		StopAllCoroutines();
		gunController.PauseShot();
		
		actionFollow = null;
		// StopAllCoroutines ended DoActionFly, so the handle is cleared to let SetUpRevive start a
		// new one.
		actionFly = null;
		
		transform.position = objFollow.transform.position;
		SetUpFollow(objFollow);
	}
	
	public override void SetUpRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.fly;
		// Revive resumes the paused gun and does not call SetUpShot again.
		gunController.ResumeShot();
		
		if (actionFly == null)
		{
			actionFly = DoActionFly();
			StartCoroutine(actionFly);
		}
	}
	
	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		if (!isInstalled) return;
		
		if (powerUpCollected >= maxPowerUpCanCollect)
		{
			return;
		}
		
		powerUpCollected++;
		
		currentLevel++;
		
		if (petDetail != null)
		{
			// InstallAgain moves the gun to the new level instead of running a fresh Install.
			gunController.InstallAgain(gameObject, currentLevel);

			PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
			float _dame = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _dame;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
			// The saved damage is updated only in this branch; without petDetail the previous
			// value remains the ceiling.
			_saveDamageOfGun = gunController.basicDamage;
		}
		else
		{
			gunController.InstallAgain(gameObject, currentLevel);	
		}
		
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
	    }
	}
}
