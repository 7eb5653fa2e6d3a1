/*
 * Keeps a bulletproof shield circling the pet and rebuilds it after it breaks. InstallGun installs
 * the shield on the host and hooks its break callback to SetUpCreateShieldAgain. It also works out
 * the rebuild delay from the level. SetUpCreateShieldAgain starts a single
 * DoActionCreateShieldAgain. That coroutine counts fixed time only while canCreateShield is true,
 * then creates the shield again. Silence freezes the countdown, and revive creates the shield at
 * once.
 */
using UnityEngine;
using System.Collections;

public class Pet50Controller : IPetController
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
	
	
	[Header("Shield Setting")]
	public BulletproofShieldController myShield;
	public float baseTimeResumeShield;
	public float additionalTimeResumeShield;
	/// <summary>
	/// Seconds a broken shield waits before it comes back.
	/// </summary>
	private float currentTimeResumeShield;
	/// <summary>
	/// Allows the rebuild countdown to advance; it is false during silence and until Install runs.
	/// </summary>
	private bool canCreateShield = false;
	
	private IEnumerator actionCreateShieldAgain;
	
	public override void ResetData ()
	{
		base.ResetData();
		
		currentState = State.none;
		currentSubState = SubState.none;
		canCreateShield = false;
		
		myShield.ResetData();
		myShield.transform.SetParent(transform);
		// Puts the shield back under the pet, at the pet's position.
		myShield.transform.position = transform.position;
		
		actionCreateShieldAgain = null;
		
		currentTimeResumeShield = 0f;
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
			canCreateShield = true;
			
			currentState = State.none;
			currentSubState = SubState.none;
			
			isInstalled = true;
		}
	}

	public override void InstallGun()
	{
		if (!isInstalled) return;
		
		myShield.Install(host);
		myShield.callbackBreakShield += SetUpCreateShieldAgain;

		
		if (petDetail != null)
		{
			PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
			// The delay reuses the stat's damage fields as a time: basic 5 and additional 0.5 at
			// level 3 give 5 + 0.5*2 = 6 seconds.
			currentTimeResumeShield = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
		}
		else
		{
			currentTimeResumeShield = baseTimeResumeShield + (currentLevel - 1) * additionalTimeResumeShield;
		}
	}
	
	public override void SetUpFly()
	{
		if (!isInstalled) return;
		
		if (currentState != State.fly)
		{
			currentState = State.fly;
			myShield.SetUpTurnAround();
		}
	}
	
	public void SetUpCreateShieldAgain()
	{
		// Only one rebuild runs at a time; breaks that happen while it waits are ignored.
		if (actionCreateShieldAgain == null)
		{
			actionCreateShieldAgain = DoActionCreateShieldAgain();
			StartCoroutine(actionCreateShieldAgain);
		}
	}
	
	IEnumerator DoActionCreateShieldAgain()
	{
		float _tmpTime = 0f;
		
		// The target is read again on each step, so a level-up during the wait changes its length.
		while (_tmpTime < currentTimeResumeShield)
		{
			yield return Yielders.FixedUpdate;
			
			if (canCreateShield)
			{
				// Frames during silence add nothing, which pauses the countdown without resetting
				// it.
				_tmpTime += Time.fixedDeltaTime;
			}
		}
		
		myShield.SetUpCreateShield();
		actionCreateShieldAgain = null;
	}
	
	public override void SetUpSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState != SubState.silent)
		{
			currentSubState = SubState.silent;
			canCreateShield = false;
		}
	}
	
	public override void SetUpFinishSilent()
	{
		if (!isInstalled) return;
		
		if (currentSubState == SubState.silent)
		{
			currentSubState = SubState.none;
			canCreateShield = true;
		}
	}
	
	public override void HideAndWaitToRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.none;
		currentSubState = SubState.none;
		canCreateShield = true;
		
		myShield.StopTurnAroundAndResetTransform();
		
		CancelInvoke();
		StopAllCoroutines();
		
		actionFollow = null;
		
		// StopAllCoroutines ended any pending rebuild, so the handle is cleared; SetUpRevive
		// creates the shield directly.
		actionCreateShieldAgain = null;
		
		transform.position = objFollow.transform.position;
		SetUpFollow(objFollow);
	}
	
	public override void SetUpRevive()
	{
		if (!isInstalled) return;
		
		currentState = State.fly;
		myShield.SetUpCreateShield();
		myShield.SetUpTurnAround();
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
			PetStat _stat = petDetail.myInfo.MainStat(currentLevel);
			currentTimeResumeShield = _stat.basicDamage + _stat.additionalDamage * (currentLevel - 1);
		}
		else
		{
			// Without petDetail the inspector values are used: base 4 and additional 1 at level 3
			// give 4 + 2*1 = 6 seconds.
			currentTimeResumeShield = baseTimeResumeShield + (currentLevel - 1) * additionalTimeResumeShield;
		}
		
		
		if (GameSetting.isTestMode)
		{
			Debug.Log ("Pet Level Up: " + currentLevel + " --- Time Create Shield: " + currentTimeResumeShield);
	    }
	}
}
