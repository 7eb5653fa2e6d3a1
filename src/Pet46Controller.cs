/*
 * A pet whose explosion launcher fires on its own while the pet flies. The pet only drives the
 * launcher through its lifecycle. Install records level data, InstallGun configures the launcher
 * from the pet's stats and preloads an Explosions pool, and SetUpFly starts shooting. Silence
 * pauses and resumes the launcher. Hiding pauses it, and revive resumes it. Level-ups reinstall
 * the launcher with InstallAgain.
 */
using UnityEngine;
using PathologicalGames;

public class Pet46Controller : IPetController {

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
	
	public ExplosionLauncherController explosionLauncher;
	
	public Pet46Controller(){}
	
	public override void ResetData ()
	{
		base.ResetData ();
		
		currentState = State.none;

		currentSubState = SubState.none;
		
		explosionLauncher.ResetData ();
		
	}
	
	/// <summary>
	/// Ignored once installed. Unlike a kill-counting pet, it subscribes to no callback.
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
			
			currentState = State.none;

			currentSubState = SubState.none;
			
			isInstalled = true;
			
		}
	}
	
	/// <summary>
	/// Returns before Install. Damage for the current level is base + additional * (level - 1); for
	/// example, 20 + 5 * 2 = 30 at level 3, stored at table index level - 1.
	/// </summary>
	public override void InstallGun ()
	{
		if (!isInstalled)
			return;
		
		explosionLauncher.SetParameterBonusFromHost (parameterBonus);	
		
		if (petDetail != null) {
			
			explosionLauncher.Install (gameObject, currentLevel, null);
			
			PetStat mainStat = petDetail.myInfo.MainStat (currentLevel);
			float newBasicDamage = mainStat.basicDamage + mainStat.additionalDamage * (currentLevel - 1);
			explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = newBasicDamage;
			
			explosionLauncher.basicDamage = explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			
			explosionLauncher.SetInfoAgain ();
			
		} else {
			
			explosionLauncher.Install (gameObject, currentLevel, null);
			
		}
		
		if (explosionLauncher.typeGun == ExplosionLauncherController.TypeGun.normal) {
			
			if (explosionLauncher.gunValueDetail.gunsLevelDetail [explosionLauncher.currentLevelOfBullet - 1].bulletPrefab != null) {
				
				// The pool is built only for positive attack speed and only if absent. Preload is
				// the ceiling of attack speed, so 3.0 preloads 3.
				if (explosionLauncher.currentAttackSpeed > 0) {
					var prefabPool = PoolManager.Pools["Explosions"].GetPrefabPool(explosionLauncher.gunValueDetail.gunsLevelDetail[explosionLauncher.currentLevelOfBullet - 1].bulletPrefab.transform);
					if(prefabPool == null) {
						prefabPool = new PrefabPool(explosionLauncher.gunValueDetail.gunsLevelDetail[explosionLauncher.currentLevelOfBullet - 1].bulletPrefab.transform);
						prefabPool.preloadAmount = Mathf.CeilToInt (explosionLauncher.currentAttackSpeed);
						
						PoolManager.Pools["Explosions"].CreatePrefabPool(prefabPool);
					}
					
				}
				
			}
			
		}
		
	}

	public override void SetUpFly ()
	{
		if (!isInstalled)
			return;

		// SetUpShot runs only on the transition into fly, so repeat calls do not restart the
		// launcher.
		if (currentState != State.fly) {
			
			currentState = State.fly;

			explosionLauncher.SetUpShot ();
		}
	}
	
	public override void SetUpSilent ()
	{
		if (!isInstalled)
			return;

		// Pausing is guarded by the substate, so nested silence calls pause only once and one
		// SetUpFinishSilent resumes.
		if (currentSubState != SubState.silent) {
			
			currentSubState = SubState.silent;

			explosionLauncher.PauseShot ();
		}
	}
	
	public override void SetUpFinishSilent ()
	{
		if (!isInstalled)
			return;

		if (currentSubState == SubState.silent) {
			
			currentSubState = SubState.none;

			explosionLauncher.ResumeShot ();
			
		}
	}
	
	/// <summary>
	/// The substate is reset to none here, so SetUpRevive can resume without a silence check.
	/// </summary>
	public override void HideAndWaitToRevive()
	{
		if (!isInstalled)
			return;

		currentState = State.none;

		currentSubState = SubState.none;
		
		CancelInvoke ();
		
		StopAllCoroutines ();
		
		explosionLauncher.PauseShot ();
		
		actionFollow = null;
		
		transform.position = objFollow.transform.position;
		
		SetUpFollow (objFollow);
	}
	
	/// <summary>
	/// Resumes the launcher that HideAndWaitToRevive paused; it does not call SetUpShot again.
	/// </summary>
	public override void SetUpRevive()
	{
		if (!isInstalled)
			return;

		currentState = State.fly;

		explosionLauncher.ResumeShot ();
	}
	
	/// <summary>
	/// Capped by maxPowerUpCanCollect. It reinstalls through InstallAgain instead of Install and
	/// recomputes damage for the new level; the pool is not touched.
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
			
			explosionLauncher.InstallAgain (gameObject, currentLevel);
			
			PetStat mainStat = petDetail.myInfo.MainStat (currentLevel);
			float newBasicDamage = mainStat.basicDamage + mainStat.additionalDamage * (currentLevel - 1);
			explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = newBasicDamage;
			
			explosionLauncher.basicDamage = explosionLauncher.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			explosionLauncher.SetInfoAgain();
			
		} else {
			
			explosionLauncher.InstallAgain (gameObject, currentLevel);
			
		}
		
		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log ("Pet Level Up: " + currentLevel + " --- Damage: " + explosionLauncher.currentDamageOfBullet);
		}
	}
}
