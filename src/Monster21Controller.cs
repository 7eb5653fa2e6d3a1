/*
 * Covers a splitting enemy and the bomb it leaves behind. When Monster21Controller dies, it spawns
 * a bomb from the monster pool at its position, registers it, installs it and runs it. The bomb
 * moves under constant acceleration and bounces off the camera's left and right edges. It is
 * destroyed once it falls below the view and can only be damaged while inside the scene bounds.
 * Hits push it straight up. Its animation event relay calls Explode, which spawns an HP-scaled
 * explosion and then kills the bomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster21BombEventTrigger : MonoBehaviour
{
	/// <summary>
	/// Assigned in the bomb controller's Awake; Explore does nothing while it is null.
	/// </summary>
	public System.Action OnExplored;

	public void Explore()
	{
		if (OnExplored != null)
		{
			OnExplored();
		}
	}
}
public class Monster21BombController : IMonsterController
{
	[Header("Monster 21")]
	public Vector2 velocity;

	public Vector2 acceleration;

	public float knockBackMagnitudeOnHit;

	private Vector2 currentVelocity;

	private float speedMultiplier;

	private float originalSpeedMultiplier;

	public GameObject explosionPrefab;

	public float explosionDamage;

	public Monster21BombEventTrigger bombEventTrigger;

	private IEnumerator moveCoroutine;

	public override void Awake()
	{
		base.Awake();
		bombEventTrigger.OnExplored = delegate
		{
			// Routes the animation event to the private Explode method.
			Explode();
		};
	}

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		currentVelocity = velocity;
		speedMultiplier = 1f;
		originalSpeedMultiplier = speedMultiplier;
	}

	public override void Run()
	{
		base.Run();
		Intro();
	}

	public override void Retreat()
	{
		base.Retreat();
	}

	private void Explode()
	{
		if (explosionPrefab != null)
		{
			ExplosionController explosionController = GamePlayManager.instance.explosionManager.CreateExplosionA(explosionPrefab, base.transform.position);
			// Damage scales with the HP ratio. For example, 10 × 300 / 100 = 30.
			explosionController.info.valueDetail.damageBasic = explosionDamage * maxHp / baseHp;
		}
		SetUpDie();
	}

	public override void Reset()
	{
		base.Reset();
		currentVelocity = velocity;
		speedMultiplier = 1f;
	}

	public void Intro()
	{
		SetUpMove();
		// The bounds-check coroutine is not stored; it runs until the object's coroutines are
		// stopped.
		StartCoroutine(CheckForCanBeDamaged2());
	}

	/// <summary>
	/// Slow, freeze and gravity overrides are empty, so the bomb ignores those effects.
	/// </summary>
	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
	}

	public override void FinishSlow(float _percentSpeedSlow)
	{
	}

	public override void SetUpFreeze(float time)
	{
	}

	public override void FinishFreeze()
	{
	}

	public override void SetUpKnockBack(float _time, Vector2 _knockBackRange)
	{
		if (isInstalled && state != State.die && !isGravitated)
		{
			// Only the vertical part of the knockback is used. The whole velocity is replaced, so
			// horizontal motion becomes 0. With the time of 1 passed on hits, velocity.y equals
			// knockBackMagnitudeOnHit.
			Vector2 vector = new Vector2(0f, _knockBackRange.y);
			Vector2 vector2 = vector / _time;
			currentVelocity = vector2;
		}
	}

	public override void PauseMoving()
	{
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
	}

	public override void ResumeMoving()
	{
		SetUpMove();
	}

	private IEnumerator CheckForCanBeDamaged2()
	{
		while (true)
		{
			yield return null;
			Vector3 myPos = base.transform.position;
			Vector3 camPos = Camera.main.transform.position;
			Vector2 sizeOfCam = Constant.sizeOfSceneGamePlay;
			// Damage is allowed only while the bomb is inside the scene rectangle centred on the
			// camera.
			if (myPos.x > camPos.x - sizeOfCam.x / 2f && myPos.x < camPos.x + sizeOfCam.x / 2f && myPos.y > camPos.y - sizeOfCam.y / 2f && myPos.y < camPos.y + sizeOfCam.y / 2f)
			{
				canBeDamaged = true;
			}
			else
			{
				canBeDamaged = false;
			}
		}
	}

	public void SetUpMove()
	{
		if (isInstalled)
		{
			// Resetting to the initial velocity means ResumeMoving starts again from the original
			// launch velocity.
			currentVelocity = velocity;
			moveCoroutine = DoActionMove();
			StartCoroutine(moveCoroutine);
		}
	}

	private IEnumerator DoActionMove()
	{
		while (true)
		{
			yield return Yielders.FixedUpdate;
			// speedMultiplier scales both the acceleration and the displacement; nothing in this
			// class changes it from 1.
			currentVelocity += speedMultiplier * acceleration * Time.fixedDeltaTime;
			Vector3 pos = base.transform.position;
			Vector3 deltaPos = new Vector3(currentVelocity.x * Time.fixedDeltaTime * speedMultiplier, currentVelocity.y * Time.fixedDeltaTime * speedMultiplier, 0f);
			base.transform.position = pos + deltaPos;
			Vector3 myPos = base.transform.position;
			Vector3 camPos = Camera.main.transform.position;
			Vector2 sizeOfCam = Constant.SizeOfCamera();
			// The bomb is destroyed once it is more than 1 unit below the camera's bottom edge.
			if (myPos.y < camPos.y - sizeOfCam.y / 2f - 1f)
			{
				DestroyEnemy();
				break;
			}
			// Past the left edge, x velocity is forced positive, and past the right edge,
			// negative. This reflects the bomb instead of letting it leave sideways.
			if (myPos.x < camPos.x - sizeOfCam.x / 2f)
			{
				currentVelocity.x = Mathf.Abs(currentVelocity.x);
			}
			else if (myPos.x > camPos.x + sizeOfCam.x / 2f)
			{
				currentVelocity.x = 0f - Mathf.Abs(currentVelocity.x);
			}
		}
	}

	public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
	{
		if (isInstalled && canBeDamaged && state != State.die)
		{
			base.SetUpHit(_bulletInfo, _posOfHit);
			if (state == State.attack)
			{
				SetUpKnockBack(1f, new Vector2(0f, knockBackMagnitudeOnHit));
			}
		}
	}

	public override void SetUpHit(Collider2D _bodyOfBullet)
	{
		if (isInstalled && canBeDamaged && state != State.die)
		{
			// Skill hits kill the bomb at once, skipping the normal hit logic and the explosion.
			if (_bodyOfBullet.CompareTag("Skill"))
			{
				SetUpDie();
				return;
			}
			base.SetUpHit(_bodyOfBullet);
			if (state == State.attack)
			{
				SetUpKnockBack(1f, new Vector2(0f, knockBackMagnitudeOnHit));
			}
		}
	}

	public override void SetUpGravitated(GravityInfo _gravityInfo)
	{
	}
}
public class Monster21Controller : MonsterWithCustomPathController
{
	public GameObject bombPrefab;

	public override TypeEnemy typeEnemy
	{
		get
		{
			return TypeEnemy.Monster_21;
		}
	}

	public override void Run()
	{
		base.Run();
		StartMove();
	}

	public override void SetUpDie()
	{
		base.SetUpDie();
		// The bomb is spawned at the death position. It is installed before its GameObject is
		// activated, then Run starts its movement.
		Transform transform = GamePlayManager.instance.poolMonsters.Spawn(bombPrefab.transform, base.transform.position, Quaternion.identity);
		GamePlayManager.instance.enemyContainer.AddEnemy(transform.gameObject);
		Monster21BombController component = transform.GetComponent<Monster21BombController>();
		component.Install(atkLevel, index + 5);
		transform.gameObject.SetActive(true);
		component.Run();
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numMonster21Killed++;
	}
}
