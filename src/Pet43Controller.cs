/*
 * A pet that fires only after enough enemy kills. Install subscribes SetCountEnemiesDie to the
 * game's enemy-death callback once. While flying, each death is counted, and at 10 kills the
 * DoActionShot coroutine starts. That coroutine waits until an active enemy is on screen, then
 * waits out any silent period, then calls SetUpShot once and clears the counter. Silent here only
 * delays that shot rather than pausing the gun. HideAndWaitToRevive stops the gun and any pending
 * shot, and revive restarts counting from zero.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class Pet43Controller : IPetController {
	private enum State {
		none = 0,
		fly = 1
	}

	private enum SubState {
		none = 0,
		silent = 1
	}

	private State currentState;
	private SubState currentSubState;

	/// <summary>
	/// The threshold is set to 10 in ResetData and Install, and the count starts again from zero
	/// after each shot.
	/// </summary>
	private int enemiesBeKilledNeedToShot = 0;
	private int countEnemiesBeKilled;

	public override void ResetData ()
	{
		base.ResetData ();
		countEnemiesBeKilled = 0;
		enemiesBeKilledNeedToShot = 10;

		// Clearing actionShot lets the next kill count start a new shot coroutine.
		actionShot = null;

		currentState = State.none;
		currentSubState = SubState.none;

		gunController.ResetData ();
	}

	public override void Install (int _level, int _levelEvolution , int _maxPowerUpCanCollect)
	{
		if (!isInstalled) {
			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				UnityEngine.Debug.Log ("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
			}

			currentLevel = _level;
			currentLevelEvolution = _levelEvolution;
			maxPowerUpCanCollect = _maxPowerUpCanCollect;
			powerUpCollected = 0;

			countEnemiesBeKilled = 0;
			enemiesBeKilledNeedToShot = 10;

			actionShot = null;

			// The flag keeps a second Install from subscribing the handler again, which would
			// count each kill twice.
			if (!hasSetCallbackCountCountEnemiesDie) {
				GamePlayManager.instance.callbackManager.callbackEnemyDie += SetCountEnemiesDie;
				hasSetCallbackCountCountEnemiesDie = true;
			}

			currentState = State.none;
			currentSubState = SubState.none;

			isInstalled = true;
		}
	}

	public GunController gunController;

	public override void InstallGun ()
	{
		if (!isInstalled) {
			return;
		}
		gunController.SetParameterBonusFromHost (parameterBonus);
		if (petDetail != null) {
			gunController.Install (gameObject, currentLevel);
			gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage = petDetail.myInfo.MainStat (currentLevel).basicDamage + petDetail.myInfo.MainStat (currentLevel).additionalDamage * (currentLevel - 1);
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage;
			gunController.SetInfoAgain ();

		} else {
			gunController.Install (gameObject, currentLevel);
		}

		// One extra wave per evolution level above 1: evolution 2 gives 4 waves per shot.
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;

		if (gunController.typeGun == GunController.TypeGun.normal) {
			if (gunController.gunValueDetail.gunsLevelDetail [gunController.currentLevelOfBullet - 1].bulletPrefab != null) {
				if (gunController.currentAttackSpeed > 0) {
					PrefabPool prefablPull = PoolManager.Pools ["BulletsOfPlayer"].GetPrefabPool (gunController.gunValueDetail.gunsLevelDetail [gunController.currentLevelOfBullet - 1].bulletPrefab);
					if (prefablPull == null) {

						prefablPull = new PrefabPool (gunController.gunValueDetail.gunsLevelDetail [gunController.currentLevelOfBullet - 1].bulletPrefab.transform);
						prefablPull.preloadAmount = Mathf.CeilToInt (gunController.currentAttackSpeed);
						PoolManager.Pools ["BulletsOfPlayer"].CreatePrefabPool (prefablPull);
					}
				}
			}
		}
	}

	public override void SetUpFly ()
	{
		if (!isInstalled) {
			return;
		}
		if (currentState != State.fly) {
			currentState = State.fly;

			// Entering fly only resets the kill count; shooting waits for the threshold.
			countEnemiesBeKilled = 0;
		}
	}


	private bool hasSetCallbackCountCountEnemiesDie;

	private void SetCountEnemiesDie ()
	{
		try {
			// If the pet is gone, or any step throws, the handler unsubscribes itself and clears
			// the flag, so it stops receiving kill events.
			if (gameObject == null) {
				hasSetCallbackCountCountEnemiesDie = false;
				GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
				return;
			}
			if (!gameObject.activeSelf) {
				return;
			}
			if (currentState == State.none) {
				return;
			}

			// Kills are not counted while a shot is pending, so the count restarts only after
			// DoActionShot finishes.
			if (actionShot == null) {
				countEnemiesBeKilled += 1;
				if (countEnemiesBeKilled >= enemiesBeKilledNeedToShot) {
					actionShot = DoActionShot ();
					StartCoroutine (actionShot);
				}
			}
		} catch {
			hasSetCallbackCountCountEnemiesDie = false;
			GamePlayManager.instance.callbackManager.callbackEnemyDie -= SetCountEnemiesDie;
		}
	}

	private IEnumerator actionShot;

	private IEnumerator DoActionShot ()
	{
		// The camera position is read once when the coroutine starts, and every later check uses
		// that value.
		var _posCam = Camera.main.transform.position;


		while (true) {
			yield return Yielders.FixedUpdate;
			var _hasBreak = false;
			if (GamePlayManager.instance.enemyContainer.listEnemies.Count > 0) {
				for (var i = 0; i < GamePlayManager.instance.enemyContainer.listEnemies.Count; i++) {
					var _tmpEnemy = GamePlayManager.instance.enemyContainer.listEnemies [i];
					if (_tmpEnemy != null && _tmpEnemy.activeSelf && _tmpEnemy.CompareTag ("Enemy")) {
						var _posEnemy = _tmpEnemy.transform.position;
						// An enemy counts as visible when it lies inside the play area centred on
						// that camera position, with 0.5 extra on each side.
						if (_posEnemy.x >= _posCam.x - Constant.sizeOfSceneGamePlay.x / 2 - 0.5f
						   && _posEnemy.x <= _posCam.x + Constant.sizeOfSceneGamePlay.x / 2 + 0.5f
						   && _posEnemy.y >= _posCam.y - Constant.sizeOfSceneGamePlay.y / 2 - 0.5f
						   && _posEnemy.y <= _posCam.y + Constant.sizeOfSceneGamePlay.y / 2 + 0.5f) {
							_hasBreak = true;
							break;
						}
					}
				}
			}
			if (_hasBreak) {
				break;
			}
		}
		// After a target appears, the shot is held back until silent ends.
		while (currentSubState == SubState.silent) {
			yield return Yielders.FixedUpdate;
		}
		// The counter and actionShot are cleared after firing, so kill counting can start the next
		// cycle.
		gunController.SetUpShot ();
		countEnemiesBeKilled = 0;
		actionShot = null;

	}

	public override void SetUpSilent ()
	{
		if (!isInstalled) {
			return;
		}
		// Only the sub-state changes; DoActionShot reads it before firing.
		if (currentSubState != SubState.silent) {
			currentSubState = SubState.silent;
		}
	}

	public override void SetUpFinishSilent ()
	{
		if (!isInstalled) {
			return;
		}
		if (currentSubState == SubState.silent) {
			currentSubState = SubState.none;
		}
	}

	public override void HideAndWaitToRevive ()
	{
		if (!isInstalled) {
			return;
		}
		currentState = State.none;
		currentSubState = SubState.none;

		CancelInvoke ();
		StopAllCoroutines ();

		// Stops the gun outright rather than pausing it, and drops the pending shot coroutine
		// together with the stopped coroutines.
		gunController.SetUpStopShot ();

		actionFollow = null;

		actionShot = null;
		transform.position = objFollow.transform.position;
		SetUpFollow (objFollow);
	}

	public override void SetUpRevive ()
	{
		if (!isInstalled) {
			return;
		}
		currentState = State.fly;

		// Revival restarts counting from zero; the gun fires again only after another 10 kills.
		countEnemiesBeKilled = 0;
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp ()
	{
		if (!isInstalled) {
			return;
		}
		if (powerUpCollected >= maxPowerUpCanCollect) {
			return;
		}
		powerUpCollected += 1;
		currentLevel += 1;

		if (petDetail != null) {

			// Uses Install rather than InstallAgain to set up the gun at the raised level, then
			// writes the pet's stat damage for it.
			gunController.Install (gameObject, currentLevel);
			gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage = petDetail.myInfo.MainStat (currentLevel).basicDamage + petDetail.myInfo.MainStat (currentLevel).additionalDamage * (currentLevel - 1);
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage;
			gunController.SetInfoAgain ();

		} else {
			gunController.Install (gameObject, currentLevel);
		}
	
		// The wave count is set again after the reinstall, still based on the evolution level.
		gunController.numWavePerShot = 3 + (currentLevelEvolution - 1) * 1;

		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			UnityEngine.Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
		}
	}
}
