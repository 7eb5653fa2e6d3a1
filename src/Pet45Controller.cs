/*
 * A pet that fires its gun once for every ten enemy kills it counts while flying.
 * SetCountEnemiesDie is subscribed to the enemy-die callback by Install; it increments a counter
 * and, at the threshold, starts DoActionShot. That coroutine waits until a child of the enemy
 * container is visible and silence has ended, then calls SetUpShot. InstallGun must run after
 * Install to set damage, wave count and the bullet pool. Hiding stops the coroutine and the
 * shooting, and reviving resets the counter and restores fly.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Pet45Controller : IPetController {

	private enum State{

		none	=	0, 

		fly,

	}

	private enum SubState{

		none	=	0, 

		silent,

	}

	private State currentState;

	private SubState currentSubState;

	public GunController gunController;

	/// <summary>
	/// Kills needed per shot, set to 10 by both ResetData and Install.
	/// </summary>
	private int enemiesBeKilledNeedToShot;
	private int countEnemiesBeKilled;
	/// <summary>
	/// Non-null only while DoActionShot is pending. SetCountEnemiesDie checks it to avoid starting
	/// a second coroutine.
	/// </summary>
	IEnumerator actionShot;

	/// <summary>
	/// Set after subscribing and cleared when the handler removes itself. This prevents double
	/// subscription, which would count each kill twice.
	/// </summary>
	bool hasSetCallbackCountCountEnemiesDie;

	
	public Pet45Controller(){}
	
	public override void ResetData ()
	{
		base.ResetData ();

		countEnemiesBeKilled = 0;

		enemiesBeKilledNeedToShot = 10;

		actionShot = null;

		currentState = State.none;

		currentSubState = SubState.none;

		gunController.ResetData ();

	}
	
	/// <summary>
	/// Ignored once installed. It sets level data and counters, and subscribes the kill handler if
	/// it is not already subscribed.
	/// </summary>
	public override void Install (int _level, int _levelEvolution, int _maxPowerUpCanCollect)
	{
		if (!isInstalled) {
			
			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log ("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
			}
			
			currentLevel = _level;
			currentLevelEvolution = _levelEvolution;
			maxPowerUpCanCollect = _maxPowerUpCanCollect;
			powerUpCollected = 0;
			
			countEnemiesBeKilled = 0;
			
			enemiesBeKilledNeedToShot = 10;
			
			actionShot = null;
			
			if (!hasSetCallbackCountCountEnemiesDie) {
				GamePlayManager.instance.callbackManager.callbackEnemyDie += SetCountEnemiesDie;
				hasSetCallbackCountCountEnemiesDie = true;
			}
			
			currentState = State.none;
			
			currentSubState = SubState.none;
			
			isInstalled = true;
			
		}
	}
	
	/// <summary>
	/// Returns at once before Install. A pet detail overrides the table damage for the current
	/// level; without one, the gun keeps the table values.
	/// </summary>
	public override void InstallGun ()
	{
		if (!isInstalled)
			return;

		gunController.SetParameterBonusFromHost (parameterBonus);	

		if (petDetail != null) {
			
			gunController.Install (gameObject, currentLevel, null);
			
			PetStat mainStat = petDetail.myInfo.MainStat (currentLevel);
			// For example, base 8, additional 1.5 and level 5 give 8 + 1.5 * 4 = 14. The value is
			// stored at index level - 1 and copied into basicDamage.
			float newBasicDamage = mainStat.basicDamage + mainStat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = newBasicDamage;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			
			gunController.SetInfoAgain ();
			
		} else {
			
			gunController.Install (gameObject, currentLevel, null);
			
		}
		
		// Evolution 2 gives 4 waves per shot.
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;
		
		if (gunController.typeGun == GunController.TypeGun.normal) {
			
			if (gunController.gunValueDetail.gunsLevelDetail [gunController.currentLevelOfBullet - 1].bulletPrefab != null) {
				
				// The pool is created only when attack speed is positive and none exists for the
				// prefab. Preload is the attack speed rounded up, so 1.2 preloads 2.
				if (gunController.currentAttackSpeed > 0) {
					var prefabPool = PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].bulletPrefab.transform);

					if (prefabPool == null) {
						prefabPool = new PrefabPool (gunController.gunValueDetail.gunsLevelDetail [gunController.currentLevelOfBullet - 1].bulletPrefab.transform);
						prefabPool.preloadAmount = Mathf.CeilToInt (gunController.currentAttackSpeed);
						
						PoolManager.Pools ["BulletsOfPlayer"].CreatePrefabPool (prefabPool);
					}
					
				}
				
			}
			
		}
		
	}
	
	public override void SetUpFly ()
	{
		if (!isInstalled)
			return;

		// Re-entering fly restarts the kill count from zero; a repeat call keeps it.
		if (currentState != State.fly) {
			
			currentState = State.fly;
			
			countEnemiesBeKilled = 0;
		}
	}
	
	/// <summary>
	/// Does nothing while inactive, not flying, or with a shot pending. A null gameObject or any
	/// exception unsubscribes the handler and clears the flag, so this pet stops counting.
	/// </summary>
	void SetCountEnemiesDie()
	{
		try{
			if (gameObject == null) {
				hasSetCallbackCountCountEnemiesDie = false;
				GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
				return;
			}
			
			if (!gameObject.activeSelf)
				return;
			
			if (currentState == State.none)
				return;
			
			if (actionShot == null) {
				countEnemiesBeKilled++;
				// Uses >= so the shot still starts if the count has somehow passed the threshold.
				if (countEnemiesBeKilled >= enemiesBeKilledNeedToShot) {
					
					actionShot = DoActionShot ();
					StartCoroutine (actionShot);
				}
			}
		}catch{
			
			hasSetCallbackCountCountEnemiesDie = false;
			GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
			return;
		}
	}
	
	/// <summary>
	/// Scans the enemy container's children each FixedUpdate until one active child lies inside the
	/// camera view widened by 0.5 per side. Then it waits for silence to end, shoots, and clears
	/// the counter and handle.
	/// </summary>
	IEnumerator DoActionShot()
	{
		while (true) {
			yield return Yielders.FixedUpdate;

			bool _hasBreak = false;

			// No tag filter: any active child counts as an enemy.
			if (GamePlayManager.instance.enemyContainer.transform.childCount != 0) {
				for (int i = 0; i < GamePlayManager.instance.enemyContainer.transform.childCount; i++) {
					GameObject _tmpEnemy = GamePlayManager.instance.enemyContainer.transform.GetChild (i).gameObject;
					if (_tmpEnemy != null && _tmpEnemy.activeSelf) {
						// Camera.main is read on every comparison, so the bounds follow a moving
						// camera. With camera y 4 and height 12, enemy y must be between -2.5 and
						// 10.5.
						if (_tmpEnemy.transform.position.x >= Camera.main.transform.position.x - Constant.sizeOfSceneGamePlay.x / 2f - 0.5f
							&& _tmpEnemy.transform.position.x <= Camera.main.transform.position.x + Constant.sizeOfSceneGamePlay.x / 2f + 0.5f) {
							if (_tmpEnemy.transform.position.y >= Camera.main.transform.position.y - Constant.sizeOfSceneGamePlay.y / 2f - 0.5f
								&& _tmpEnemy.transform.position.y <= Camera.main.transform.position.y + Constant.sizeOfSceneGamePlay.y / 2f + 0.5f) {
								_hasBreak = true;
								break;
							}
						}
					}		
				}
			}

			if(_hasBreak)
				break;
		}

		// A pending shot waits here through silence instead of being dropped.
		while (currentSubState == SubState.silent) {
			yield return Yielders.FixedUpdate;
		}

		gunController.SetUpShot ();

		// Both resets must happen here, or counting would stay blocked or restart from a stale
		// total.
		countEnemiesBeKilled = 0;
		actionShot = null;
	}
	
	public override void SetUpSilent ()
	{
		if (!isInstalled)
			return;

		if (currentSubState != SubState.silent) {
			
			currentSubState = SubState.silent;

		}
	}
	
	public override void SetUpFinishSilent ()
	{
		if (!isInstalled)
			return;

		if (currentSubState == SubState.silent) {
			
			currentSubState = SubState.none;
			
		}
	}
	
	/// <summary>
	/// StopAllCoroutines can end DoActionShot mid-wait, so actionShot is nulled explicitly to let
	/// the handler count again after revive.
	/// </summary>
	public override void HideAndWaitToRevive()
	{
		if (!isInstalled)
			return;

		currentState = State.none;
		
		currentSubState = SubState.none;
		
		CancelInvoke ();
		
		StopAllCoroutines ();
		
		gunController.SetUpStopShot ();
		
		actionFollow = null;
		actionShot = null;
		
		transform.position = objFollow.transform.position;
		
		SetUpFollow (objFollow);
	}
	
	/// <summary>
	/// Restores fly and zeroes the kills, so the next shot needs a full ten new kills.
	/// </summary>
	public override void SetUpRevive()
	{
		if (!isInstalled)
			return;

		currentState = State.fly;
		
		countEnemiesBeKilled = 0;
	}
	
	/// <summary>
	/// Capped by maxPowerUpCanCollect. It reinstalls the gun at the new level and recomputes damage
	/// and waves, but leaves the bullet pool as it is.
	/// </summary>
	[ContextMenu ("Get Level Up")]
	public override void GetItemLevelUp ()
	{
		if (!isInstalled)
			return;

		if (powerUpCollected >= maxPowerUpCanCollect)
			return;
		
		powerUpCollected++;
		
		currentLevel++;
		
		if (petDetail != null) {
			
			gunController.Install (gameObject, currentLevel, null);
			
			PetStat mainStat = petDetail.myInfo.MainStat (currentLevel);
			float newBasicDamage = mainStat.basicDamage + mainStat.additionalDamage * (currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = newBasicDamage;
			
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			gunController.SetInfoAgain();
			
		} else {
			
			gunController.Install (gameObject, currentLevel, null);
			
		}
		
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;
		
		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
		}
	}
}
