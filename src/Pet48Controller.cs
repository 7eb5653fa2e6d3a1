/*
 * Fires the pet's gun in bursts that kills trigger, not all the time. Install subscribes once to
 * the gameplay enemy-death callback. While the pet is in the fly state, each death is counted, and
 * after ten DoActionShot waits until an active enemy is in view and silence has ended. It then
 * fires one shot and resets the count. Every public method returns early until Install has set
 * isInstalled, so InstallGun only works after Install.
 */
using UnityEngine;
using System.Collections;

public class Pet48Controller : IPetController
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

	public GunController gunController;
	/// <summary>
	/// Number of kills needed for one shot; ResetData and Install both set it to 10.
	/// </summary>
	private int enemiesBeKilledNeedToShot;
	private int countEnemiesBeKilled;

	/// <summary>
	/// Handle of the pending DoActionShot, or null when none is pending; while it is set, kills are
	/// not counted.
	/// </summary>
	private IEnumerator actionShot;
	/// <summary>
	/// Stops Install from adding the death handler twice. ResetData leaves it set, so a later
	/// Install reuses the existing subscription.
	/// </summary>
	private bool hasSetCallbackCountCountEnemiesDie = false;
	
	public override void ResetData ()
	{
		base.ResetData();
		
		countEnemiesBeKilled = 0;
		enemiesBeKilledNeedToShot = 10;
		actionShot = null;
		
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
				Debug.Log ("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
			}
			
			currentLevel = _level;
			currentLevelEvolution = _levelEvolution;
			maxPowerUpCanCollect = _maxPowerUpCanCollect;
			powerUpCollected = 0;
			
			countEnemiesBeKilled = 0;
			enemiesBeKilledNeedToShot = 10;
			actionShot = null;

			if (!hasSetCallbackCountCountEnemiesDie)
			{
				GamePlayManager.instance.callbackManager.callbackEnemyDie += SetCountEnemiesDie;
				hasSetCallbackCountCountEnemiesDie = true;
			}
				
			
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
			// Damage grows linearly with level: basic 10 and additional 2 at level 3 give 10 + 2*2
			// = 14. Level must be at least 1 and within gunsLevelDetail, because the entry at
			// currentLevel - 1 is overwritten.
			float _dame = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _dame;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(gameObject, currentLevel, null);	
		}
		
		
		// Waves per shot rise by one per evolution level: evolution 1 gives 3 and evolution 3
		// gives 5.
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;

		if (gunController.typeGun == GunController.TypeGun.normal)
		{
			if (gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab != null && 
			    gunController.currentAttackSpeed > 0)
			{
				// Makes sure the player bullet pool holds this prefab. A new pool is created only
				// when none exists, preloaded with the attack speed rounded up, so 2.5 gives 3
				// instances.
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
	}
	
	public override void SetUpFly()
	{
		if (!isInstalled) return;
		
		if (currentState != State.fly)
		{
			currentState = State.fly;
			// The kill count restarts only on the change into fly; repeated calls keep the current
			// count.
			countEnemiesBeKilled = 0;
		}
	}

	void SetCountEnemiesDie()
	{
		try
		{
			// A destroyed Unity object compares equal to null, so the handler unsubscribes itself.
			// The catch below does the same for any exception.
			if (this.gameObject == null)
			{
				hasSetCallbackCountCountEnemiesDie = false;
				GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
			}
			else
			{
				if (!gameObject.activeSelf) return;

				if (currentState == State.none) return;

				// Kills that happen while a shot is pending do not count toward the next one.
				if (actionShot == null)
				{
					countEnemiesBeKilled++;

					if (countEnemiesBeKilled >= enemiesBeKilledNeedToShot)
					{
						actionShot = DoActionShot();
						StartCoroutine(actionShot);
					}
				}
			}
		}
		catch
		{
			hasSetCallbackCountCountEnemiesDie = false;
			GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
			return;
		}
	}
	
	IEnumerator DoActionShot()
	{
		// The camera position is read once, so the visibility box stays the one from when the
		// coroutine started.
		Vector3 _posCam = Camera.main.transform.position;
		
		while (true)
		{
			yield return Yielders.FixedUpdate;	
			
			bool _hasBreak = false;
			
			if (GamePlayManager.instance.enemyContainer.listEnemies.Count > 0)
			{
				for (int i = 0; i < GamePlayManager.instance.enemyContainer.listEnemies.Count; i++)
				{
					GameObject _tmpEnemy = GamePlayManager.instance.enemyContainer.listEnemies[i];
					
					if (_tmpEnemy != null && _tmpEnemy.activeSelf && _tmpEnemy.CompareTag("Enemy"))
					{
						Vector3 _posEnemy = _tmpEnemy.transform.position;
						
						// An enemy counts as visible inside the gameplay area centred on that
						// camera position, widened by 0.5 units on each side.
						if (_posEnemy.x >= _posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f &&
							_posEnemy.x <= _posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f &&
						    _posEnemy.y >= _posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f &&
							_posEnemy.y <= _posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f)
						{
							_hasBreak = true;
							break;
						}
					}
				}
			}
			
			if (_hasBreak) break;
		}
		
		// Even after a target is found, the shot waits here while silent; SetUpFinishSilent
		// releases it.
		while (currentSubState == SubState.silent)
		{
			yield return Yielders.FixedUpdate;	
		}
		
		gunController.SetUpShot();
		
		countEnemiesBeKilled = 0;
		// Clearing the handle lets SetCountEnemiesDie count again and start the next shot.
		actionShot = null;
	}
	
	public override void SetUpSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState != SubState.silent)
		{
			currentSubState = SubState.silent;
		}
	}
	
	public override void SetUpFinishSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState == SubState.silent)
		{
			currentSubState = SubState.none;
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.none;
		currentSubState = SubState.none;
		
		CancelInvoke();
		// StopAllCoroutines drops any pending DoActionShot, so actionShot is nulled below to let
		// counting begin again after revive.
		StopAllCoroutines();
		gunController.SetUpStopShot();
		
		actionFollow = null;
		actionShot = null;
		
		transform.position = objFollow.transform.position;
		SetUpFollow(objFollow);
	}
	
	public override void SetUpRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.fly;
		countEnemiesBeKilled = 0;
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
			// The gun is installed again at the new level, then its damage is recomputed with the
			// same formula as in InstallGun.
			gunController.Install(gameObject, currentLevel, null);

			PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
			float _dame = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = _dame;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(gameObject, currentLevel, null);	
		}
		
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;
		
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
	    }
	}
}
