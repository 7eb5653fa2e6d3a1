/*
 * A shooter that appears at a random height on one side and follows a locked target along x only.
 * It switches between a Defend state and an Attack state through the public Intro, Attack and
 * Defend methods. In Defend it takes no damage, but each hit, up to maxHitReceived, grows its
 * bullet bag and the size of its later bullets. Attack starts a looping coroutine that fires the
 * "Shot" trigger, and the animation event then calls the gun. Slow and freeze change the movement
 * multiplier, the shot gate, the gun tempo and the scheduler.
 */
using System.Collections;
using UnityEngine;

public class Monster18Controller : IMonsterController
{
	private enum Monster18State
	{
		Defend,
		Attack
	}

	public Vector2 yPositionRange = new Vector2(1f, 3f);

	/// <summary>
	/// Holds the inspector speed captured in Awake. Reset restores it, so the level scaling in
	/// Install does not compound across reuses.
	/// </summary>
	private float baseSpeed;

	public float speed;

	private float currentSpeed;

	private float speedMultiplier;

	private float originalSpeedMultiplier;

	protected GameObject targetLocked;

	public GunController gun;

	public AudioClip sfxShot;

	public Animator anim;

	public Transform bulletBag;

	/// <summary>
	/// With 20 stored hits at 0.07 each, the bullet scale is 1 + 1.4 = 2.4.
	/// </summary>
	public float BulletSizePrecentIncreasePerHit = 0.07f;

	public int maxHitReceived = 20;

	[Space(10f)]
	public UnityEventScheduler myEventScheduler;

	private Monster18State monster18State;

	private int hitReceived;

	public GameObject powerUpEffect;

	private float timeDelayToShot;

	private bool canShot;

	private IEnumerator actionShot;

	private IEnumerator followCoroutine;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_18;
		}
	}

	public override void Awake()
	{
		base.Awake();
		baseSpeed = speed;
	}

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		canShot = true;
		hitReceived = 0;
		AdjustBulletBagScale();
		monster18State = Monster18State.Defend;
		float moveSpeedRatioForLevel = GetMoveSpeedRatioForLevel(level);
		speed *= moveSpeedRatioForLevel;
		gun.Install(base.gameObject, 1);
		gun.SetSfxShot(sfxShot);
		ChangeSpeedForGunBaseOnLevel(gun, level);
		// Copied from the gun after the level adjustment; the wait coroutine reads this field.
		timeDelayToShot = gun.timeDelayToShot;
		currentSpeed = speed;
		speedMultiplier = 1f;
		originalSpeedMultiplier = speedMultiplier;
		targetLocked = GamePlayManager.instance.playerManager.GetMount();
		// Spawns at x = 3 or x = -3 in world space, with even odds, and at a height between
		// yPositionRange.x and yPositionRange.y.
		base.transform.position = new Vector3(UnityEngine.Random.Range(0f, 1f) > 0.5f ? 3 : (-3), UnityEngine.Random.Range(yPositionRange.x, yPositionRange.y));
	}

	public override void Run()
	{
		base.Run();
		SetUpFollow();
		myEventScheduler.Run();
	}

	public override void Retreat()
	{
		base.Retreat();
		gun.SetUpStopShot();
		// Clearing the target makes the follow loop switch to drifting along x until the monster
		// leaves the screen.
		targetLocked = null;
		if (actionShot != null)
		{
			StopCoroutine(actionShot);
			actionShot = null;
		}
	}

	public void Intro()
	{
		Defend();
	}

	public void Attack()
	{
		myAnimator.SetTrigger("Attack");
		monster18State = Monster18State.Attack;
		StartShot();
	}

	public void StartShot()
	{
		// Prevents a second shot loop from starting while one is already running.
		if (actionShot == null)
		{
			actionShot = DoActionShot();
			StartCoroutine(actionShot);
		}
	}

	private IEnumerator DoActionShot()
	{
		// The loop runs until Defend, Retreat or Reset stops it. While canShot is false, it just
		// waits one frame at a time.
		while (true)
		{
			if (canShot)
			{
				myAnimator.SetTrigger("Shot");
				yield return StartCoroutine(DoActionWaitToNextShot());
			}
			else
			{
				yield return null;
			}
		}
	}

	private IEnumerator DoActionWaitToNextShot()
	{
		float time = 0f;
		// Time only counts while canShot is true, so a freeze pauses the countdown. For example, a
		// 1.5 s delay at a fixed step of 0.02 takes 75 unfrozen fixed steps.
		while (time < timeDelayToShot)
		{
			yield return Yielders.FixedUpdate;
			if (canShot)
			{
				time += Time.fixedDeltaTime;
			}
		}
		yield return null;
	}

	public void OnAnimationShotEventTriggered()
	{
		// For example, 10 stored hits give a bullet scale of 1.7.
		gun.bulletScale = 1f + BulletSizePrecentIncreasePerHit * (float)hitReceived;
		gun.SetUpShot();
	}

	public void Defend()
	{
		myAnimator.SetTrigger("Defend");
		monster18State = Monster18State.Defend;
		if (actionShot != null)
		{
			StopCoroutine(actionShot);
			actionShot = null;
		}
	}

	public override void Reset()
	{
		base.Reset();
		// canShot stays false until the next Install sets it back to true.
		canShot = false;
		if (actionShot != null)
		{
			StopCoroutine(actionShot);
		}
		actionShot = null;
		myEventScheduler.Reset();
		gun.ResetData();
		if (knockBackTween != null)
		{
			LeanTween.cancel(base.gameObject, knockBackTween.uniqueId);
		}
		speed = baseSpeed;
	}

	public override void SetUpDie()
	{
		// Forces the Idle pose right away before the base death logic runs.
		myAnimator.Play("Idle");
		myAnimator.Update(0.1f);
		base.SetUpDie();
	}

	public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
	{
		// In Defend, hits past the cap still reach the base, but they no longer grow the bag.
		if (monster18State == Monster18State.Defend && hitReceived < maxHitReceived)
		{
			hitReceived++;
			GamePlayManager.instance.effectManager.CreateEffectPoolOfEnemy(powerUpEffect, base.transform.position);
			AdjustBulletBagScale();
		}
		base.SetUpHit(_bulletInfo, _posOfHit);
	}

	public override void SetUpHit(Collider2D _bodyOfBullet)
	{
		if (monster18State == Monster18State.Defend && hitReceived < maxHitReceived)
		{
			hitReceived++;
			AdjustBulletBagScale();
			GamePlayManager.instance.effectManager.CreateEffectPoolOfEnemy(powerUpEffect, base.transform.position);
		}
		base.SetUpHit(_bodyOfBullet);
	}

	public override void TakeDamage(float _hpLost)
	{
		if (monster18State == Monster18State.Defend)
		{
			// Passing 0 keeps the base damage path running while losing no HP.
			base.TakeDamage(0f);
		}
		else
		{
			base.TakeDamage(_hpLost);
		}
	}

	private void AdjustBulletBagScale()
	{
		float num = 1.4f;
		// The scale goes linearly from 1 at no hits to 1.4 at maxHitReceived; for example, 10 of
		// 20 hits gives 1.2.
		float num2 = 1f + (num - 1f) * (float)hitReceived / (float)maxHitReceived;
		bulletBag.localScale = new Vector3(num2, num2, 1f);
	}

	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		// While frozen, the multiplier stays 0. FinishFreeze applies the slow when the freeze
		// ends.
		if (!isFreeze)
		{
			speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
		}
		// The gun tempo and the shot delay follow the slow even while frozen.
		gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
		timeDelayToShot = gun.timeDelayToShot;
		myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
	}

	public override void FinishSlow(float _percentSpeedSlow)
	{
		base.FinishSlow(_percentSpeedSlow);
		if (!isFreeze)
		{
			speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
		}
		gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
		timeDelayToShot = gun.timeDelayToShot;
		myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
	}

	public override void SetUpFreeze(float time)
	{
		base.SetUpFreeze(time);
		// A multiplier of 0 stops movement without ending the follow coroutine.
		speedMultiplier = 0f;
		canShot = false;
		myEventScheduler.Pause();
	}

	public override void FinishFreeze()
	{
		base.FinishFreeze();
		// Rebuilds the multiplier from the current slow state, because the freeze overwrote it.
		if (isSlow)
		{
			speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
		}
		else
		{
			speedMultiplier = originalSpeedMultiplier;
		}
		canShot = true;
		myEventScheduler.Resume();
	}

	public override void PauseMoving()
	{
		if (followCoroutine != null)
		{
			StopCoroutine(followCoroutine);
			followCoroutine = null;
		}
	}

	public override void ResumeMoving()
	{
		SetUpFollow();
	}

	public void SetUpFollow()
	{
		if (isInstalled)
		{
			followCoroutine = DoActionFollow();
			StartCoroutine(followCoroutine);
		}
	}

	private IEnumerator DoActionFollow()
	{
		while (true)
		{
			yield return Yielders.FixedUpdate;
			if (targetLocked != null)
			{
				// An inactive target is dropped, and the drift branch runs on the next step.
				if (!targetLocked.activeSelf)
				{
					targetLocked = null;
					continue;
				}
				Vector3 pos = base.transform.position;
				float xDirection = targetLocked.transform.position.x - pos.x;
				float mul = 0f;
				if (xDirection > 0f)
				{
					mul = 1f;
				}
				else if (xDirection < 0f)
				{
					mul = -1f;
				}
				float deltaX = mul * currentSpeed * Time.fixedDeltaTime * speedMultiplier;
				float newX = pos.x + deltaX;
				// The monster only steps when the remaining gap is larger than the step, so it
				// never overshoots. With a gap of 0.05 and a step of 0.1, it stays where it is.
				if (Mathf.Abs(xDirection) > Mathf.Abs(deltaX))
				{
					pos.x = newX;
				}
				base.transform.position = pos;
				continue;
			}
			Vector3 pos2 = base.transform.position;
			// With no target, x changes by currentSpeed each step, scaled by the multiplier.
			float newX2 = pos2.x + currentSpeed * Time.fixedDeltaTime * speedMultiplier;
			pos2.x = newX2;
			base.transform.position = pos2;
			Vector3 myPos = base.transform.position;
			Vector3 camPos = Camera.main.transform.position;
			Vector2 sizeOfCam = Constant.SizeOfCamera();
			// Once the monster is more than 1 unit past either side of the camera, it is destroyed
			// and the loop ends.
			if (myPos.x < camPos.x - sizeOfCam.x / 2f - 1f || myPos.x > camPos.x + sizeOfCam.x / 2f + 1f)
			{
				DestroyEnemy();
				break;
			}
		}
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster18Killed++;
	}
}
