/*
 * Drives a pet that fires back when struck. A trigger or particle hit from an enemy or an enemy
 * bullet fires its spiral gun through SetUpShot, then locks out further hits for a charge period
 * run by a coroutine, while swapping between idle, charge and charge-finished aura particles.
 * Install must run before InstallGun and the other entry points, since each of them checks
 * isInstalled first. Silent gas sets a separate silenced sub-state that stops the gun and blocks
 * hit-triggered shots until the gas is left. The stay and particle callbacks share one timestamp,
 * so together they act at most once per physics step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pet26Controller : IPetController
{
	private enum State
	{
		none,
		fly
	}

	private enum SubState_00
	{
		none,
		silent
	}

	private enum SubState_01
	{
		none,
		charge
	}

	private State currentState;

	/// <summary>
	/// Silence and charge are tracked separately, so the pet can be charging and silenced at once,
	/// and hit handling checks both.
	/// </summary>
	private SubState_00 currentSubState_00;

	private SubState_01 currentSubState_01;

	public GunSpiralController gunController;

	public ParticleSystem myChargeAura;

	public ParticleSystem myChargeFinishAura;

	public ParticleSystem myIdleAura;

	public GameObject effHit;

	public float basicTimeCharge;

	public float additionalTimeCharge;

	/// <summary>
	/// Seconds a charge lasts. Install sets it to basicTimeCharge, and InstallGun may shorten it by
	/// the cooldown bonus.
	/// </summary>
	private float currentTimeCharge;

	/// <summary>
	/// Time of the last handled stay or particle contact, shared by OnTriggerStay2D and
	/// OnParticleCollision to throttle them.
	/// </summary>
	private float _tmpTime;

	public override void ResetData()
	{
		base.ResetData();
		currentState = State.none;
		currentSubState_00 = SubState_00.none;
		currentSubState_01 = SubState_01.none;
		myChargeFinishAura.gameObject.SetActive(false);
		myIdleAura.gameObject.SetActive(true);
		myChargeAura.gameObject.SetActive(false);
		// Emission is zeroed so no charge particles spawn until SetUpShotAndStartCharge raises the
		// rate to 6.
		ParticleSystem.EmissionModule emission = myChargeAura.emission;
		ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0f);
		emission.rate = rate;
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
			// Starts from the base duration. InstallGun scales it afterwards, so this must run
			// first.
			currentTimeCharge = basicTimeCharge;
			currentState = State.none;
			currentSubState_00 = SubState_00.none;
			currentSubState_01 = SubState_01.none;
			myChargeFinishAura.gameObject.SetActive(false);
			myIdleAura.gameObject.SetActive(true);
			myChargeAura.gameObject.SetActive(false);
			ParticleSystem.EmissionModule emission = myChargeAura.emission;
			ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0f);
			emission.rate = rate;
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
			// Damage grows linearly with level: basic 10 and additional 2 at level 3 give 10 + 2 *
			// 2 = 14. It is written into the zero-based level table at currentLevel - 1, so
			// currentLevel must be at least 1 and within the table.
			float damage = petStat.basicDamage + petStat.additionalDamage * (float)(currentLevel - 1);
			gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage = damage;
			gunController.basicDamage = gunController.gunValueDetail.gunsLevelDetail[currentLevel - 1].damage;
			// Runs after both the table entry and basicDamage are updated, so the gun sees the new
			// damage.
			gunController.SetInfoAgain();
		}
		else
		{
			gunController.Install(base.gameObject, currentLevel);
		}
		// A pet in the left slot spins its spiral clockwise. Any other slot spins
		// counter-clockwise with the start angle mirrored, so 30 degrees becomes 330.
		if (objFollow.Equals(GamePlayManager.instance.playerManager.mountController.slotPetOnLeft))
		{
			gunController.styteRotate = GunSpiralController.StyteRotate.clockwise;
		}
		else
		{
			gunController.styteRotate = GunSpiralController.StyteRotate.counter_Clockwise;
			gunController.degreeStart = 360f - gunController.degreeStart;
		}
		if (parameterBonus.percentCooldownDescrease > 0f)
		{
			// The cooldown bonus is a percentage cut: a 4 second charge with a 25 percent bonus
			// becomes 4 * 75 / 100 = 3 seconds.
			float num = 100f - parameterBonus.percentCooldownDescrease;
			currentTimeCharge = currentTimeCharge * num / 100f;
		}
	}

	public override void SetUpFly()
	{
		// Only records the fly state. Firing in this pet comes from hits, not from flying.
		if (isInstalled && currentState != State.fly)
		{
			currentState = State.fly;
		}
	}

	public override void SetUpSilent()
	{
		if (isInstalled && currentSubState_00 != SubState_00.silent)
		{
			currentSubState_00 = SubState_00.silent;
			// Stops a shot already in progress; the silenced sub-state then blocks new
			// hit-triggered shots.
			if (gunController.currentState == IGunController.State.shot)
			{
				gunController.SetUpStopShot();
			}
		}
	}

	public override void SetUpFinishSilent()
	{
		if (isInstalled && currentSubState_00 == SubState_00.silent)
		{
			currentSubState_00 = SubState_00.none;
		}
	}

	public override void HideAndWaitToRevive()
	{
		if (isInstalled)
		{
			currentState = State.none;
			currentSubState_00 = SubState_00.none;
			currentSubState_01 = SubState_01.none;
			// Stopping coroutines cancels a pending DoActionCharge, which is why the charge
			// sub-state is cleared by hand above.
			CancelInvoke();
			StopAllCoroutines();
			gunController.SetUpStopShot();
			myChargeFinishAura.gameObject.SetActive(false);
			myIdleAura.gameObject.SetActive(false);
			ParticleSystem.EmissionModule emission = myChargeAura.emission;
			ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0f);
			emission.rate = rate;
			actionFollow = null;
			// Snaps onto the followed object and restarts following after actionFollow is cleared.
			base.transform.position = objFollow.transform.position;
			SetUpFollow(objFollow);
		}
	}

	public override void SetUpRevive()
	{
		if (isInstalled)
		{
			currentState = State.fly;
			myIdleAura.gameObject.SetActive(true);
		}
	}

	public override void OnEventTriggerEnter2D(Collider2D other)
	{
		// Silent gas is ignored while immune. Other tags fall through to the hit branch.
		if (other.CompareTag("SilentGas"))
		{
			if (!isImmune)
			{
				SetUpSilent();
			}
		}
		else if (other.CompareTag("BulletOfEnemy") || other.CompareTag("Enemy"))
		{
			if (effHit != null)
			{
				GamePlayManager.instance.effectManager.CreateEffect(effHit, base.transform.position);
			}
			if (currentSubState_00 != SubState_00.silent && currentSubState_01 != SubState_01.charge)
			{
				SetUpShotAndStartCharge();
			}
			// Enemy bullets are destroyed on contact even when the pet is silenced or charging and
			// does not fire back.
			if (other.CompareTag("BulletOfEnemy"))
			{
				BulletController component = other.transform.parent.GetComponent<BulletController>();
				if (component != null)
				{
					component.SelfDestruction();
				}
			}
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		// Handles at most one contact per fixed timestep, so a lasting overlap does not retrigger
		// on every physics callback.
		if (!(Time.time - _tmpTime < Time.fixedDeltaTime))
		{
			_tmpTime = Time.time;
			// Unlike the enter handler, this one spawns the hit effect only when the pet will
			// actually fire.
			if ((other.CompareTag("BulletOfEnemy") || other.CompareTag("Enemy")) && currentSubState_00 != SubState_00.silent && currentSubState_01 != SubState_01.charge)
			{
				if (effHit != null)
				{
					GamePlayManager.instance.effectManager.CreateEffect(effHit, base.transform.position);
				}
				SetUpShotAndStartCharge();
			}
			if (other.CompareTag("BulletOfEnemy"))
			{
				BulletController component = other.transform.parent.GetComponent<BulletController>();
				if (component != null)
				{
					component.SelfDestruction();
				}
			}
		}
	}

	public override void OnEventTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("SilentGas"))
		{
			SetUpFinishSilent();
		}
	}

	/// <summary>
	/// Reacts only to enemy bullets. The bullet controller is looked up on the particle object's
	/// parent, which is checked for null first.
	/// </summary>
	public void OnParticleCollision(GameObject other)
	{
		if (Time.time - _tmpTime < Time.fixedDeltaTime)
		{
			return;
		}
		_tmpTime = Time.time;
		if (other.CompareTag("BulletOfEnemy"))
		{
			if (effHit != null)
			{
				GamePlayManager.instance.effectManager.CreateEffect(effHit, base.transform.position);
			}
			if (currentSubState_00 != SubState_00.silent && currentSubState_01 != SubState_01.charge)
			{
				SetUpShotAndStartCharge();
			}
			if (other.transform.parent != null)
			{
				BulletController component = other.transform.parent.GetComponent<BulletController>();
				if (component != null)
				{
					component.SelfDestruction();
				}
			}
		}
	}

	public void SetUpShotAndStartCharge()
	{
		// The charge check makes repeat calls during a charge do nothing, so each charge fires the
		// gun once.
		if (isInstalled && currentSubState_01 != SubState_01.charge)
		{
			currentSubState_01 = SubState_01.charge;
			gunController.SetUpShot();
			myIdleAura.gameObject.SetActive(false);
			myChargeAura.gameObject.SetActive(true);
			ParticleSystem.EmissionModule emission = myChargeAura.emission;
			ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(6f);
			emission.rate = rate;
			StartCoroutine(DoActionCharge());
		}
	}

	private IEnumerator DoActionCharge()
	{
		// Waits the charge duration. Clearing the charge sub-state at the end is what lets the
		// next hit fire again.
		yield return Yielders.Get(currentTimeCharge);
		ParticleSystem.EmissionModule ems = myChargeAura.emission;
		ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0f);
		ems.rate = rate;
		myChargeFinishAura.gameObject.SetActive(true);
		myIdleAura.gameObject.SetActive(true);
		currentSubState_01 = SubState_01.none;
	}

	/// <summary>
	/// Also runnable from the inspector's context menu.
	/// </summary>
	[ContextMenu("Get Level Up")]
	public override void GetItemLevelUp()
	{
		// Level-ups stop once maxPowerUpCanCollect pickups are counted; with a cap of 0, none
		// apply.
		if (!isInstalled || powerUpCollected >= maxPowerUpCanCollect)
		{
			return;
		}
		powerUpCollected++;
		currentLevel++;
		if (petDetail != null)
		{
			// Reinstalls the gun at the new level and recomputes damage with the same formula as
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
