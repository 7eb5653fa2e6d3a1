/*
 * A pet that works like the other single-gun pets, except that its shooting starts with an
 * easeOutQuad tween. Install stores level, evolution level and power-up cap once, and InstallGun
 * then sizes the gun's damage and bullet pool from them. The fly, silent, hide and revive calls
 * move currentState and currentSubState and start, pause, resume or stop the gun to match. Each of
 * these methods does nothing before Install.
 */
using UnityEngine;
using PathologicalGames;

public class Pet41Controller : IPetController {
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

	public override void ResetData ()
	{
		base.ResetData ();
		currentState = State.none;
		currentSubState = SubState.none;

		gunController.ResetData ();
	}

	public override void Install (int _level, int _levelEvolution , int _maxPowerUpCanCollect)
	{
		// Later calls are ignored while isInstalled stays true, so the first level given is the
		// one kept.
		if (!isInstalled) {
			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				UnityEngine.Debug.Log ("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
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

	public GunController gunController;

	public override void InstallGun ()
	{
		if (!isInstalled) {
			return;
		}
		// The host's bonus is handed over before Install, so it is already set when the gun is
		// installed.
		gunController.SetParameterBonusFromHost (parameterBonus);
		if (petDetail != null) {
			gunController.Install (gameObject, currentLevel);
			// Damage for the level is basic plus additional times (level - 1). Basic 8 and
			// additional 3 at level 2 gives 11. SetInfoAgain then runs after the table entry and
			// basicDamage have been written.
			gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage = petDetail.myInfo.MainStat (currentLevel).basicDamage + petDetail.myInfo.MainStat (currentLevel).additionalDamage * (currentLevel - 1);
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage;
			gunController.SetInfoAgain ();

		} else {
			gunController.Install (gameObject, currentLevel);
		}

		// A pool for the current bullet prefab is made at most once in BulletsOfPlayer, preloaded
		// with attack speed rounded up. A speed of 4 preloads 4.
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

			// The fly guard means this tweened shot is set up only on the first switch into fly.
			gunController.SetUpShot (LeanTweenType.easeOutQuad);
		}
	}

	public override void SetUpSilent ()
	{
		if (!isInstalled) {
			return;
		}
		// The pause happens only on entering silent, and the resume in SetUpFinishSilent only on
		// leaving it, so duplicate calls do nothing.
		if (currentSubState != SubState.silent) {
			currentSubState = SubState.silent;

			gunController.PauseShot ();
		}
	}

	public override void SetUpFinishSilent ()
	{
		if (!isInstalled) {
			return;
		}
		if (currentSubState == SubState.silent) {
			currentSubState = SubState.none;

			gunController.ResumeShot ();
		}
	}

	public override void HideAndWaitToRevive ()
	{
		if (!isInstalled) {
			return;
		}
		currentState = State.none;
		currentSubState = SubState.none;

		// Clears state and all coroutines and invokes before pausing the gun and re-attaching the
		// pet to objFollow.
		CancelInvoke ();
		StopAllCoroutines ();

		gunController.PauseShot ();

		actionFollow = null;
		transform.position = objFollow.transform.position;
		SetUpFollow (objFollow);
	}

	public override void SetUpRevive ()
	{
		if (!isInstalled) {
			return;
		}
		// Returns to fly and resumes the paused gun without setting up the shot again.
		currentState = State.fly;

		gunController.ResumeShot ();
	}

	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp ()
	{
		if (!isInstalled) {
			return;
		}
		// Once maxPowerUpCanCollect level-ups have been taken, further items are ignored.
		if (powerUpCollected >= maxPowerUpCanCollect) {
			return;
		}
		powerUpCollected += 1;
		currentLevel += 1;

		if (petDetail != null) {

			// The gun is reinstalled at the raised level before its damage entry is overwritten,
			// matching InstallGun.
			gunController.InstallAgain (gameObject, currentLevel);
			gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage = petDetail.myInfo.MainStat (currentLevel).basicDamage + petDetail.myInfo.MainStat (currentLevel).additionalDamage * (currentLevel - 1);
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail [currentLevel - 1].damage;
			gunController.SetInfoAgain ();

		} else {
			gunController.InstallAgain (gameObject, currentLevel);
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			UnityEngine.Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + gunController.currentDamageOfBullet);
		}
	}


}
