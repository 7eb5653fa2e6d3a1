/*
 * Drives the fourth boss through its fight. Run starts the entrance, then a loop that repeatedly
 * picks one of two attack patterns and pauses between them. Both patterns start a single guarded
 * move coroutine and keep shooting until Move clears behaviorMove on arrival, so that field
 * doubles as the "still moving" flag. Every shot goes through one lazily spawned gun whose
 * particles are cleared when the boss dies, turned to gold by an alchemy skill or cleared by any
 * other skill. The view's shoot animation calls back into OnShoot, which fires the two-blade shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss04Controller : IBossController
{
	public override IEnemyController.TypeEnemy typeEnemy
	{
		get { return TypeEnemy.Boss04; }
	}

	[Header("[Setup]")]
	public Boss04Object viewObject;
	public Boss04GunController prefabBulletController;
	
	public float maxAngularVelocity = 180;
	public float rotateSpeed = 10;
	public float ShootBulletDelay = 0.3f;
	public float shootBulletAngleRange = 20;
	public float delayBetweenBehaviors = 2;

	public Coroutine behaviorMove;

	[Header("Sfx Setting")]
	public AudioClip sfxShoot_00;
	public AudioClip sfxShoot_01;

	[Header("[Debug]")]	
	public Boss04GunController bulletController;

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		behaviorMove = null;
		// The view raises this callback from its shoot animation, so body shots only fire while
		// the shoot animation is playing.
		viewObject.callbackOnShoot = OnShoot;
		for (int i = 0; i < listArmController.Count; i++)
		{
			listArmController[i].Install(level, index);
		}
	}

	public override void Run()
	{
		base.Run();
		StartCoroutine(Show());
	}

	public IEnumerator Show()
	{
		yield return StartAppear();
		yield return StartControl();
	}

	public override void SetUpDie()
	{
		// The gun exists only after the first shot, so a boss killed before shooting has nothing
		// to clear.
		if(bulletController != null)
			bulletController.StartClearAllBullets();
		base.SetUpDie();
	}

	public override void TakeDamage(float _hpLost)
	{
		base.TakeDamage(_hpLost);
		// Runs after base.TakeDamage so the bar shows hp after this hit has been subtracted.
		GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp);
	}

	public override void SetUpHit(Collider2D _bodyOfBullet)
	{
		base.SetUpHit(_bodyOfBullet);
		if (_bodyOfBullet.CompareTag("Skill"))
		{
			// The skill's script sits on the collider's parent, not on the collider itself.
			GameObject bullet = _bodyOfBullet.transform.parent.gameObject;
			AlchemyBangController alchemyBangController = bullet.GetComponent<AlchemyBangController>();
			if (alchemyBangController != null)
			{
				if (bulletController != null)
				{
					bulletController.StartChangeBulletIntoGold(alchemyBangController);
				}
			}
			else
			{
				// Any other skill clears bullets without turning them into gold.
				if (bulletController != null)
				{
					bulletController.StartClearAllBullets();
				}
			}
		}
	}

	public override void CallEventDie()
	{
		base.CallEventDie();
		GamePlayManager.instance.collectionInfo.numBoss04Killed++;
	}

	#region ------------------------------ Appear ------------------------------
	public Coroutine StartAppear()
	{
		return StartCoroutine(Appear());
	}

	public IEnumerator Appear()
	{
		yield return Yielders.FixedUpdate;
		for (int i = 0; i < listArmController.Count; i++)
		{
			listArmController[i].Run();
		}
		// Starts above the play area at y = 5 and glides down to y = 3.5; at speed 4 the 1.5 units
		// take about 0.375 seconds.
		body.MovePosition(new Vector2(0, 5));
		viewObject.gameObject.SetActive(true);

		yield return StartMove(new Vector2(0, 3.5f),4);
		// Damage is enabled and the health bar is set up only after the entrance move has
		// finished.
		canBeDamaged = true;
		InstallBossHeatlthBar();
	}
	#endregion

	#region ------------------------------ Control ------------------------------
	public List<Boss04ArmController> listArmController;

	public Coroutine StartControl()
	{
		return StartCoroutine(Control());
	}

	public IEnumerator Control()
	{
		while (true)
		{
			// Without a player, it checks again each frame instead of starting an attack.
			if (transformPlayer == null)
			{
				yield return null;
				continue;
			}

			// Picks each pattern with about even odds, waits for it to finish, then waits
			// delayBetweenBehaviors seconds.
			yield return Random.value > 0.5f ? StartMoveAndShoot() : StartMoveRotateShootHead();
			yield return StartWaitForSeconds(delayBetweenBehaviors);
		}
	}
	#endregion

	#region ------------------------------ Move and Shoot ------------------------------
	public Coroutine StartMoveAndShoot()
	{
		return StartCoroutine(MoveAndShoot());
	}

	public IEnumerator MoveAndShoot()
	{
		Vector2 centerPosition = new Vector2(0, 3f);
		Vector2 toPosition = Vector2.zero;
		// The target x lies on the opposite side of x = 0 from the boss: a boss at x = -1 picks x
		// between 0.5 and 3. Y falls between 1 and 5.
		toPosition.x = (transform.position.x < 0 ? 1 : -1) * Random.Range(0.5f, 3);
		toPosition.y = Random.Range(-2f, 2) + centerPosition.y;
		// Speed grows with phase: phase 2 gives 1 unit per second. The move is not awaited; the
		// loop below runs until it ends. If a move is already running, StartMove keeps that one
		// and ignores this target.
		StartMove(toPosition, 0 + 0.5f * phase);

		while (behaviorMove != null)
		{
			// Each shot waits for the whole shoot animation, so the number of shots depends on how
			// long the move takes.
			yield return StartShoot();
		}

	}
	#endregion

	#region ------------------------------ Move Rotate and Shoot Head ------------------------------
	public Coroutine StartMoveRotateShootHead()
	{
		return StartCoroutine(MoveRotateShootHead());
	}

	public IEnumerator MoveRotateShootHead()
	{
		// The boss hides and spins up before moving.
		yield return StartRotate();

		// start move
		Vector2 centerPosition = new Vector2(0, 3f);
		Vector2 toPosition = Vector2.zero;
		toPosition.x = (transform.position.x < 0 ? 1 : -1) * Random.Range(0.5f, 2);
		toPosition.y = Random.Range(-2f, 2) + centerPosition.y;
		StartMove(toPosition, 2);

		Vector2 direction = Vector2.down;
		while (behaviorMove != null)
		{
			StartShootHead(direction);
			yield return StartWaitForSeconds(ShootBulletDelay);
			// Each head shot turns the direction by shootBulletAngleRange - 10 * phase degrees;
			// with the default 20 and phase 1 that is 10 degrees per shot, and at phase 2 every
			// shot goes straight down.
			direction = Quaternion.Euler(0, 0, shootBulletAngleRange - 10 * phase) * direction;
		}

		// Stops the spin and unhides only after the move has ended.
		yield return StartFinishRotate();
	}
	#endregion

	#region ------------------------------ Move ---------------------------------
	public Coroutine StartMove(Vector2 toPosition, float speed)
	{
		// Only one move runs at a time; callers get the running coroutine and the new target is
		// dropped.
		if (behaviorMove != null)
		{
			return behaviorMove;
		}
		return behaviorMove = StartCoroutine(Move(toPosition, speed));
	}

	public IEnumerator Move(Vector2 toPosition, float speed)
	{
		while (true)
		{
			yield return Yielders.FixedUpdate;
			// MoveTowards never overshoots and returns exactly toPosition once within one step, so
			// the exact Equals check below does end the move.
			Vector2 nextPosition = Vector2.MoveTowards(transform.position, toPosition, speed * fixedDeltaTime);
			body.MovePosition(nextPosition);

			if (nextPosition.Equals(toPosition))
			{
				// Clearing this marks the move as finished for the attack loops waiting on it.
				behaviorMove = null;
				yield break;
			}
		}
	}
	#endregion

	#region ------------------------------ Shoot main body ------------------------------
	public Coroutine StartShoot()
	{
		return StartCoroutine(Shoot());
	}

	public IEnumerator Shoot()
	{
		// Waits one physics step before triggering the animation.
		yield return Yielders.FixedUpdate;
		yield return viewObject.StartShoot();
	}

	public void OnShoot()
	{
		AudioManager.PlaySound(sfxShoot_00);
		// Moves the shared gun to the view's position before firing.
		Boss04GunController bullet = GetBulletController(viewObject.transform.position);
        Vector2 direction = Vector2.down;
        bullet.StartShoot2Blades(direction);
	}
	#endregion

	#region ------------------------------ Rotate ------------------------------
	public Coroutine StartRotate()
	{
		return StartCoroutine(Rotate());
	}

	public IEnumerator Rotate()
	{
		yield return viewObject.StartHide();
		// Adds rotateSpeed per physics step until the limit is reached; with the defaults 180 / 10
		// that takes 18 steps.
		while (body.angularVelocity < maxAngularVelocity)
		{
			yield return Yielders.FixedUpdate;
			body.angularVelocity += rotateSpeed;
		}
	}

	public Coroutine StartFinishRotate()
	{
		return StartCoroutine(FinishRotate());
	}

	public IEnumerator FinishRotate()
	{
		yield return Yielders.FixedUpdate;
		// Zeroes the spin and snaps the rotation back to 0 so the boss is upright again when it
		// unhides.
		body.angularVelocity = 0;
		body.MoveRotation(0);
		yield return viewObject.StartUnhide();
	}
	#endregion

	#region ------------------------------ Shoot Head ------------------------------
	public Coroutine StartShootHead(Vector2 direction)
	{
		return StartCoroutine(ShootHead(direction));
	}

	public IEnumerator ShootHead(Vector2 direction)
	{
		AudioManager.PlaySound(sfxShoot_01);
		Boss04GunController bullet = GetBulletController(viewObject.transform.position);
		// Run is called before every head shot, unlike OnShoot.
		bullet.Run();
		yield return bullet.StartShootRotatingBlade(direction);
	}
	#endregion

	#region --------------------------- Event Action ---------------------------
	// ------- On Trigger  ---------
	public void OnTriggerEnter2D(Collider2D other)
	{
		OnEventTriggerEnter2D(other);
	}
	#endregion

	public Boss04GunController GetBulletController(Vector3 position)
	{
		// One gun instance is spawned on first use and shared by both shot types for the rest of
		// the fight, installed at the boss's attack level.
		if (bulletController == null)
		{
			bulletController = Spawn(prefabBulletController, false);
			bulletController.Install(atkLevel, 0);
			bulletController.Run();
		}
		bulletController.transform.position = position;
		return bulletController;
	}
}
