/*
 * Runs a boss fight as a chain of coroutines. Run starts Control, which plays an entry move and
 * then keeps picking random attack routines, never the same one twice in a row, until the player
 * transform is gone. Each attack is a serializable command class held in Behaviors that takes the
 * controller as its target and works through its hexagon, mini bee lists, animator and Rigidbody.
 * The public On* methods only forward to delegate fields that an attack sets while it runs and
 * clears when it ends, so outside that attack they do nothing. Several sub-commands are run at
 * once by calling MoveNext a single time, which executes their routine only up to its first yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01Controller : IBossController
{
	[Header("[Setup]")]
	public Boss01ControllerMiniBee prefabMiniBee;
	public Boss01ControllerBeehive prefabBeehive;
	public Boss01ControllerHexagon prefabHexagon;
	public Boss01ControllerMiniSting prefabMiniSting;
	/// <summary>
	/// Tuning values for every attack, edited in the inspector; Control and all the command
	/// routines read their settings from here.
	/// </summary>
	public Behaviors behaviors;
	[Header("Sfx Setting")]
	public AudioClip sfxSummonMiniBee;
	public AudioClip sfxGatherMiniBee;
	public AudioClip sfxMiniBeeShoot;
	public AudioClip sfxMiniBeeAttack;
	public AudioClip sfxSummonBeehive;
	[Header("[Debug]")]
	public Boss01ControllerHexagon hexagon;
	public List<Boss01ControllerBeehive> listBeehive;
	/// <summary>
	/// Every bee made by GetNewBee, including bees that sit in no hexagon slot, such as the queue
	/// in CommandShootBeeContinuous.
	/// </summary>
	public List<Boss01ControllerMiniBee> listMiniBee;
	public Action<Boss01ControllerMegaSting> onDestroyMegaSting;
    /// <summary>
    /// One-shot callbacks: OnShootSting and OnDestroyMegaSting clear these after calling them.
    /// </summary>
    public Action onShootSting;
    /// <summary>
    /// Set only while CommandShootBeeContinuous runs; the matching On* methods ignore calls while
    /// these are null.
    /// </summary>
    public Action<int> onGatherMiniBee;
	public Action<int, int> onShootMiniBee;
	public Action onSummonBeehive;

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Boss01;
        }
    }

	/// <summary>
	/// Prepares the boss off screen at y = 10 with an inactive hexagon, then deactivates the boss
	/// so nothing shows until Run.
	/// </summary>
	public override void Install(int level, int index)
	{
		base.Install(level, index);
		Vector3 position = new Vector3(0f, 10f, 0f);
		float bulletSpeedPerLevel = 0.01f;
		listMiniBee = new List<Boss01ControllerMiniBee>();
		listBeehive = new List<Boss01ControllerBeehive>();
		hexagon = Spawn(prefabHexagon, false);
		hexagon.gameObject.SetActive(false);
		hexagon.Install(atkLevel, 0);
		// Both the transform and the Rigidbody are set, so the physics position agrees with the
		// transform before any physics step.
		transform.position = position;
		body.MovePosition(position);
		gameObject.SetActive(false);
	}

	public override void Run()
	{
		// Without a mount, Run returns before base.Run, so the boss stays inactive and no
		// coroutine starts.
		if (GamePlayManager.instance.playerManager.GetMount() == null)
		{
			return;
		}
		base.Run();
		gameObject.SetActive(true);
		StartCoroutine(Control());
		StartCoroutine(CheckShowBossHealthBar());
	}

	public IEnumerator Control()
	{
		// Waits one fixed update so the Rigidbody is active before Appear starts moving it.
		yield return new WaitForFixedUpdate();
		yield return StartAppear();
		int action = -1;
		int actionLast = -1;
        // The player is checked only between attacks, so a running attack always finishes first.
        while (transformPlayer != null) {
            // Rerolls until the action differs from the last one. Random.Range with ints excludes
            // the maximum, so in phase 2 or lower only 0 and 1 are possible and the two attacks
            // strictly alternate; later phases draw 0 to 3, and 3 goes to the default case.
            while (true) {
                if (phase <= 2) {
                    action = UnityEngine.Random.Range(0, 2);
                } else {
                    action = UnityEngine.Random.Range(0, 4);
                }
                if (action != actionLast) {
                    break;
                }
            }
            actionLast = action;
            switch (action) {
                case 0:
                    yield return StartMoveAndShoot();
                    break;
                case 1:
                    yield return StartCoroutine(behaviors.shootBeeContinuous.GetRoutine(this));
                    break;
                case 2:
                    yield return StartCoroutine(behaviors.throwBeehive.GetRoutine(this));
                    break;
                default:
                    yield return StartCoroutine(behaviors.shootMiniBeeHexagon.GetRoutine(this));
                    break;
            }
        }
	}

    public Coroutine StartAppear()
	{
		return StartCoroutine(Appear());
	}

	/// <summary>
	/// Slides the boss from its Install height of 10 down to y = 3 in 0.5 s and keeps its x.
	/// </summary>
	public IEnumerator Appear()
	{
		float duration = 0.5f;
		float positionY = 3f;
		myAnimator.SetTrigger("Idle");
		Vector3 position = base.transform.position;
		position.y = positionY;
		CommandMove cmdMove = new CommandMove();
		cmdMove.toPosition = position;
		cmdMove.duration = duration;
		yield return StartCoroutine(cmdMove.GetRoutine(this));
	}

	/// <summary>
	/// Adds one to the stored Boss01 kill count after the base death handling.
	/// </summary>
	public override void CallEventDie()
	{
		base.CallEventDie();
		int numBoss01Killed = GamePlayManager.instance.collectionInfo.numBoss01Killed;
		GamePlayManager.instance.collectionInfo.numBoss01Killed = numBoss01Killed + 1;
	}

	public override void TakeDamage(float _hpLost)
	{
		base.TakeDamage(_hpLost);
		// Sends the hp left after base.TakeDamage to the boss health bar.
		GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
	}


    /// <summary>
    /// Fills a mirrored pair of hexagon slots: slot index and slot 5 - index, so index 0 pairs with
    /// 5 and index 2 pairs with 3.
    /// </summary>
    public void OnSummon(int index)
	{
		int index2 = 5 - index;
		CommandSummonBee commandSummonBee = new CommandSummonBee();
		commandSummonBee.index = index;
		StartCoroutine(commandSummonBee.GetRoutine(this));
		commandSummonBee = new CommandSummonBee();
		commandSummonBee.index = index2;
		StartCoroutine(commandSummonBee.GetRoutine(this));
		AudioManager.PlaySound(sfxSummonMiniBee, 1f);
	}

	/// <summary>
	/// Gathers the same mirrored pair as OnSummon. The sound plays only when a routine has
	/// registered onGatherMiniBee.
	/// </summary>
	public void OnGather(int index)
	{
		if (onGatherMiniBee != null)
		{
			Action<int> action = onGatherMiniBee;
			action(index);
			action(5 - index);
			AudioManager.PlaySound(sfxGatherMiniBee, 1f);
		}
	}

	/// <summary>
	/// Each call fires twice for the same index, first with direction -1 and then with 1, so one
	/// bee goes out on each side.
	/// </summary>
	public void OnShootMiniBee(int index)
	{
		if (onShootMiniBee != null)
		{
			Action<int, int> action = onShootMiniBee;
			action(-1, index);
			action(1, index);
			AudioManager.PlaySound(sfxMiniBeeAttack, 1f);
		}
	}
	
	public void OnSummonBeehive()
	{
		if (onSummonBeehive != null)
		{
			Action action = onSummonBeehive;
			action();
			AudioManager.PlaySound(sfxSummonBeehive, 1f);
		}
	}
	/// <summary>
	/// Cleared after it is called, so any further call does nothing until a new handler is
	/// assigned.
	/// </summary>
	public void OnShootSting()
	{
		if (onShootSting != null)
		{
			onShootSting();
			onShootSting = null;
		}
	}
	
	/// <summary>
	/// Clears the bee's hexagon slot by stepping CommandRemoveMiniBee's routine once, drops it from
	/// listMiniBee, then despawns and hides it.
	/// </summary>
	public void OnOutOfCamera(Boss01ControllerMiniBee minibee)
	{
		Boss01ControllerHexagon.CommandRemoveMiniBee commandRemoveMiniBee = new Boss01ControllerHexagon.CommandRemoveMiniBee();
		commandRemoveMiniBee.miniBee = minibee;
		commandRemoveMiniBee.GetRoutine(hexagon).MoveNext();
		listMiniBee.Remove(minibee);
		Despawn(minibee);
		minibee.gameObject.SetActive(false);
	}

	public void OnOutOfCamera(Boss01ControllerBeehive beehive)
	{
		listBeehive.Remove(beehive);
		Despawn(beehive);
		beehive.gameObject.SetActive(false);
	}

	/// <summary>
	/// Frees the hexagon slot and the list entry like OnOutOfCamera but leaves despawning to the
	/// caller.
	/// </summary>
	public void OnDestroyMinBee(Boss01ControllerMiniBee minibee)
	{
		Boss01ControllerHexagon.CommandRemoveMiniBee commandRemoveMiniBee = new Boss01ControllerHexagon.CommandRemoveMiniBee();
		commandRemoveMiniBee.miniBee = minibee;
		commandRemoveMiniBee.GetRoutine(hexagon).MoveNext();
		listMiniBee.Remove(minibee);
	}

	public void OnDestroyMegaSting(Boss01ControllerMegaSting megaSting)
	{
		// Ignored once the player is gone. Otherwise the handler runs once and is cleared.
		if (!(transformPlayer == null) && onDestroyMegaSting != null)
		{
			Action<Boss01ControllerMegaSting> action = onDestroyMegaSting;
			action(megaSting);
			onDestroyMegaSting = null;
		}
	}

	/// <summary>
	/// The bee is created inactive and installed at once by stepping CommandInstall once. Its index
	/// is the list count after adding, so it starts at 1: the third bee gets index 3.
	/// </summary>
	public Boss01ControllerMiniBee GetNewBee()
	{
		Boss01ControllerMiniBee boss01ControllerMiniBee = Spawn(prefabMiniBee, true);
		boss01ControllerMiniBee.callbacks.onOutOfCamera = OnOutOfCamera;
		boss01ControllerMiniBee.callbacks.onDestroy = OnDestroyMinBee;
		listMiniBee.Add(boss01ControllerMiniBee);
		boss01ControllerMiniBee.gameObject.SetActive(false);
		Boss01ControllerMiniBee.CommandInstall commandInstall = new Boss01ControllerMiniBee.CommandInstall();
		commandInstall.bulletSpeedPerLevel = 0.01f;
		commandInstall.index = listMiniBee.Count;
		commandInstall.hpLevel = hpLevel;
		commandInstall.atkLevel = atkLevel;
		commandInstall.hpRatePerLevel = rateOfHpPerLevel;
		commandInstall.GetRoutine(boss01ControllerMiniBee).MoveNext();
		return boss01ControllerMiniBee;
	}

	public Boss01ControllerMiniBee GetNewBee(Vector3 position)
	{
		Boss01ControllerMiniBee newBee = GetNewBee();
		// Keeps the bee's own z, so only x and y come from the argument.
		position.z = newBee.transform.position.z;
		newBee.transform.position = position;
		newBee.gameObject.SetActive(true);
		return newBee;
	}

	/// <summary>
	/// Only the out-of-camera callback is wired. The hive stays inactive and it is up to the caller
	/// to position and activate it.
	/// </summary>
	public Boss01ControllerBeehive GetNewBeehive()
	{
		Boss01ControllerBeehive boss01ControllerBeehive = Spawn(prefabBeehive, false);
		boss01ControllerBeehive.callbacks.onOutOfCamera = OnOutOfCamera;
		boss01ControllerBeehive.gameObject.SetActive(false);
		listBeehive.Add(boss01ControllerBeehive);
		return boss01ControllerBeehive;
	}

	public Boss01ControllerMiniSting CreateMiniSting(Vector2 newPosition)
	{
		Boss01ControllerMiniSting boss01ControllerMiniSting = Spawn(prefabMiniSting, false);
		boss01ControllerMiniSting.SetPositionXY(newPosition);
		Boss01ControllerMiniSting.CommandInstall commandInstall = new Boss01ControllerMiniSting.CommandInstall();
		commandInstall.atkLevel = atkLevel;
		// Installs from a clone of the command, stepping its routine once so it runs right away.
		commandInstall.Clone().GetRoutine(boss01ControllerMiniSting).MoveNext();
		return boss01ControllerMiniSting;
	}

	public Coroutine StartMoveAndShoot()
	{
		return StartCoroutine(MoveAndShoot());
	}

	/// <summary>
	/// Fills the hexagon first, then starts its rotation without waiting, so it spins during the
	/// whole routine.
	/// </summary>
	public IEnumerator MoveAndShoot()
	{
        Behaviors commands = behaviors;
        Animator animator = myAnimator;
        // This local hides the field of the same name and points at the hexagon slots, so only
        // bees in slots fire.
        List<Boss01ControllerMiniBee> listMiniBee = hexagon.listMinibee;
        yield return StartCoroutine(commands.fillBee.GetRoutine(this));
        Boss01ControllerHexagon.CommandRotate cmdHexagonRotate = new Boss01ControllerHexagon.CommandRotate();
        // With the defaults 0.1 and 0.2 and hpLostRate 0.5, the speed is 0.15.
        cmdHexagonRotate.speed = Mathf.Lerp(behaviors.moveAndShoot.hexagonRotationEarly, behaviors.moveAndShoot.hexagonRotationLate, hpLostRate);
        StartCoroutine(cmdHexagonRotate.GetRoutine(hexagon));
        animator.SetTrigger("Idle");
        // The int maximum is excluded, so the defaults 2 and 5 give 2, 3 or 4 moves.
        int moveCount = UnityEngine.Random.Range(behaviors.moveAndShoot.moveCountMin, behaviors.moveAndShoot.moveCountMax);
        int shootTurn = UnityEngine.Random.Range(1, moveCount / 2);
        for (int i = 0; i < moveCount; i++) {
            Vector3 toPosition = transform.position;
            // With the default area (-2, 2) to (2, 3.5), the center is (0, 2.75).
            Vector2 center = new Vector2((behaviors.moveAndShoot.positionMin.x + behaviors.moveAndShoot.positionMax.x) / 2f, (behaviors.moveAndShoot.positionMin.y + behaviors.moveAndShoot.positionMax.y) / 2f);
            // Each axis is compared with 0, not with the center, and the target is picked from the
            // other half of the area. With the defaults, a boss at x = 1 moves to an x between -2
            // and 0, and a boss at y = 3 picks a y between 2 and 2.75.
            toPosition.x = (((transform.position.x > 0f) ? UnityEngine.Random.Range(behaviors.moveAndShoot.positionMin.x, center.x) : UnityEngine.Random.Range(center.x, behaviors.moveAndShoot.positionMax.x)));
            toPosition.y = (((transform.position.y > 0f) ? UnityEngine.Random.Range(behaviors.moveAndShoot.positionMin.y, center.y) : UnityEngine.Random.Range(center.y, behaviors.moveAndShoot.positionMax.y)));
            CommandMove cmdMove = new CommandMove();
            cmdMove.duration = behaviors.moveAndShoot.moveDuration;
            cmdMove.toPosition = toPosition;
            yield return StartCoroutine(cmdMove.GetRoutine(this));
            yield return StartCoroutine(WaitForSeconds(behaviors.moveAndShoot.delay));
            bool _canPlaySfxMiniBeeShot = false;
            // Each active bee in a slot fires one mini sting straight down, and the volley sound
            // plays once if any bee fired.
            for (int j = 0; j < listMiniBee.Count; j++) {
                Boss01ControllerMiniBee miniBee = listMiniBee[j];
                if (miniBee != null && miniBee.gameObject.activeSelf) {
                    Boss01ControllerMiniSting miniSting = CreateMiniSting(miniBee.transform.position);
                    Boss01ControllerMiniSting.CommandShoot shootMiniSting = new Boss01ControllerMiniSting.CommandShoot();
                    shootMiniSting.direction = Vector2.down;
                    shootMiniSting.speedShoot = behaviors.moveAndShoot.speedMiniSting;
                    miniSting.gameObject.SetActive(true);
                    miniSting.StartCoroutine(shootMiniSting.RoutineShoot(miniSting));
                    miniBee.Shoot();
                    _canPlaySfxMiniBeeShot = true;
                }
            }
            if (_canPlaySfxMiniBeeShot) {
                AudioManager.PlaySound(sfxMiniBeeShoot, 1f);
            }
            // Random pause of 0.8 to 1 s before the next move.
            yield return StartCoroutine(WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f)));
            animator.SetTrigger("Idle");
        }
    }

    [Serializable]
	public class CommandMoveAndShoot
	{
		[Header("[Di Chuyển Và Bắn]", order = -1)]
		[Header("Toạ độ trái dưới trong khu vực di chuyển của boss")]
		public Vector2 positionMin = new Vector2(-2f, 2f);
		[Header("Toạ độ phải trên trong khu vực di chuyển của boss")]
		public Vector2 positionMax = new Vector2(2f, 3.5f);
		[Range(0f, 10f)]
		[Header("Số lần bắn khi máu đầy")]
		public int moveCountMin = 2;
		[Header("Số lần bắn khi máu cạn")]
		[Range(0f, 10f)]
		public int moveCountMax = 5;
		[Range(0f, 1f)]
		[Header("Tốc độ quay của vòng khi máu đầy")]
		public float hexagonRotationEarly = 0.1f;
		[Header("Tốc độ quay của vòng khi máu cạn")]
		[Range(0f, 1f)]
		public float hexagonRotationLate = 0.2f;
		[Header("Thời gian boss di chuyển đến vị trí mới")]
		[Range(0.01f, 1f)]
		public float moveDuration = 0.5f;
		[Header("Thời gian tri hoan giua 2 lan di chuyen")]
		public float delay = 1f;
		[Header("Tốc độ đạn nhỏ bay")]
		[Range(0f, 10f)]
		public float speedMiniSting = 5f;
		[Header("Tốc độ đạn to bay")]
		[Range(0f, 10f)]
		public float speedMegaSting = 3f;
	}

	[Serializable]
	public class CommandShootBeeContinuous
	{
		/// <summary>
		/// Kept so the callbacks, which are later called without a target, can reach the
		/// controller.
		/// </summary>
		private Boss01Controller target;

		/// <summary>
		/// Gather point 2.5 units below the boss, taken once the boss reaches its firing spot.
		/// </summary>
		private Vector2 posGather;

		/// <summary>
		/// True during the final hold cycle, so the last shot does not queue another bee.
		/// </summary>
		private bool isLastTime;

        /// <summary>
        /// Queue of bees to launch. The head is fired next, and OnShootMiniBee keeps one waiting
        /// between calls.
        /// </summary>
        public List<Boss01ControllerMiniBee> listBeeToShoot;

		[Header("[Thả Ong Liên Tục]", order = -1)]
		[Header("Thời gian di chuyển boss đến vị trí bắn")]
		public float duration = 0.1f;
		[Header("Vị trí Y của boss ")]
		public float positionY = 3.5f;
		[Header("Số lần thả ong khi máu đầy")]
		[Range(1f, 20f)]
		public int repeatCountEarly = 2;
		[Header("Số lần thả ong khi máu cạn")]
		[Range(1f, 20f)]
		public int repeatCountLate = 6;
		[Header("Thời gian ong con tập trung lại 1 điểm")]
		[Range(0.01f, 1f)]
		public float gatherDuration = 0.4f;

        public IEnumerator GetRoutine(Boss01Controller target)
		{
			this.target = target;
			Boss01ControllerHexagon hexagon = target.hexagon;
			Behaviors commands = target.behaviors;
			List<Boss01ControllerMiniBee> listMiniBee = target.listMiniBee;
			List<Boss01ControllerMiniBee> listHexagonMiniBee = hexagon.listMinibee;
			Animator animator = target.myAnimator;
			// Registered before anything else and cleared at the end, so the controller's OnGather
			// and OnShootMiniBee act only during this attack.
			target.onGatherMiniBee = OnGatherMiniBee;
			target.onShootMiniBee = OnShootMiniBee;
			yield return target.StartCoroutine(commands.fillBee.GetRoutine(target));
			Boss01Controller.CommandMove cmdMove = new Boss01Controller.CommandMove();
			cmdMove.duration = duration;
			cmdMove.toPosition = new Vector2(0f, positionY);
			yield return target.StartCoroutine(cmdMove.GetRoutine(target));
			// Stops the hexagon's coroutines, which halts any rotation started by an earlier
			// attack before the bees gather.
			hexagon.StopAllCoroutines();
			posGather = target.transform.position;
			posGather.y -= 2.5f;
			animator.SetTrigger("ShootContinuous");
			isLastTime = false;
			yield return target.StartCoroutine(animator.WaitForFinish("ShootContinuous"));
			// Copies the slot bees into the queue, then nulls every slot so the hexagon no longer
			// owns them. OnGatherMiniBee then finds empty slots, and the final fillBee refills all
			// of them.
			listBeeToShoot = new List<Boss01ControllerMiniBee>(listHexagonMiniBee);
			for (int i = 0; i < listHexagonMiniBee.Count; i++)
			{
				hexagon.listMinibee[i] = null;
			}

            // Rounded lerp between the counts. With the defaults 2 and 6, hpLostRate 0.5 gives 4
            // and 0.3 gives 3.2, rounded to 3.
            int count = Mathf.RoundToInt(Mathf.Lerp(repeatCountEarly, repeatCountLate, target.hpLostRate));
            AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);
            for (int i = 0; i < count; i++) {
                animator.SetTrigger("ShootContinuousHold");
                currentState = animator.GetCurrentAnimatorStateInfo(0);
                // Waits until the animator is in the hold state and has not yet passed one full
                // loop of it.
                while (!currentState.IsName("ShootContinuousHold") || currentState.normalizedTime > 1f) {
                    yield return null;
                    currentState = animator.GetCurrentAnimatorStateInfo(0);
                }
                isLastTime = (i == count - 1);
                // Moves on at 90 percent of the hold clip so the next trigger is set before the
                // clip ends.
                while (currentState.normalizedTime < 0.9f) {
                    yield return null;
                    currentState = animator.GetCurrentAnimatorStateInfo(0);
                }
            }

            currentState = animator.GetCurrentAnimatorStateInfo(0);
			// Lets the current clip finish before going back to Idle.
			while (currentState.normalizedTime < 1f)
			{
				yield return null;
				currentState = animator.GetCurrentAnimatorStateInfo(0);
			}
			animator.SetTrigger("Idle");
            yield return target.StartCoroutine(commands.fillBee.GetRoutine(target));
			// Cleared after the refill, so calls that arrive later are ignored.
			target.onShootMiniBee = null;
			target.onGatherMiniBee = null;
		}

		public void OnShootMiniBee(int directionX, int index)
		{
			Boss01ControllerMiniBee.CommandShoot commandMiniBeeShoot = new Boss01ControllerMiniBee.CommandShoot();
			commandMiniBeeShoot.dir = directionX;
			commandMiniBeeShoot.transformPlayer = target.transformPlayer;
			// The queue can be empty only on the first call. A dead or disabled head is swapped
			// for a fresh bee at the gather point.
			if (listBeeToShoot.Count == 0)
			{
				Boss01ControllerMiniBee newBee = target.GetNewBee(posGather);
				listBeeToShoot.Add(newBee);
			}
			if (listBeeToShoot[0] == null || !listBeeToShoot[0].gameObject.activeSelf)
			{
				Boss01ControllerMiniBee newBee2 = target.GetNewBee(posGather);
				listBeeToShoot[0] = newBee2;
			}
			Boss01ControllerMiniBee boss01ControllerMiniBee = listBeeToShoot[0];
			target.StartCoroutine(commandMiniBeeShoot.GetRoutine(boss01ControllerMiniBee));
			listBeeToShoot.RemoveAt(0);
			// The right-side shot of slot index 2 in the last cycle ends the volley, so no spare
			// bee is added. Every other call leaves one bee queued.
			if (isLastTime && index == 2 && directionX == 1)
			{
				return;
			}
			if (listBeeToShoot.Count == 0)
			{
				Boss01ControllerMiniBee newBee3 = target.GetNewBee(posGather);
				listBeeToShoot.Add(newBee3);
			}
		}

		public void OnGatherMiniBee(int index)
		{
			Boss01ControllerMiniBee boss01ControllerMiniBee = target.hexagon.listMinibee[index];
			// The bool cast is Unity's null-or-destroyed check, so empty slots are skipped.
			if ((bool)boss01ControllerMiniBee)
			{
				Boss01ControllerMiniBee.CommandGather commandMiniBeeGather = new Boss01ControllerMiniBee.CommandGather();
				commandMiniBeeGather.toPosition = posGather;
				commandMiniBeeGather.duration = gatherDuration;
				boss01ControllerMiniBee.StartCoroutine(commandMiniBeeGather.GetRoutine(boss01ControllerMiniBee));
			}
		}
	}

	[Serializable]
	public class CommandShootMiniBeeHexagon
	{
		[Header("[Thả Ong Bay Thành Vòng]", order = -1)]
		[Range(0.01f, 1f)]
		[Header("Thời gian boss bay đến vị trí tấn công")]
		public float duration = 0.1f;
		[Range(0f, 10f)]
		[Header("Vị trí boss đứng yên để tấn công")]
		public float positionY = 3.5f;
		[Range(0f, 1f)]
		[Header("Tốc độ xoay của vòng khi máu đầy")]
		public float hexagonRotationEarly = 0.1f;
		[Range(0f, 1f)]
		[Header("Tốc độ xoay của vòng khi máu cạn")]
		public float hexagonRotationLate = 0.2f;

        /// <summary>
        /// Fills and spins the hexagon, moves the boss to (0, positionY), plays ShootAll, then
        /// fires the hexagon as a homing missile that starts downward toward the player.
        /// </summary>
        public IEnumerator GetRoutine(Boss01Controller target)
        {
            Boss01ControllerHexagon hexagon = target.hexagon;
            Behaviors commands = target.behaviors;
            List<Boss01ControllerMiniBee> listMiniBee = hexagon.listMinibee;
            Animator animator = target.myAnimator;
            yield return target.StartCoroutine(commands.fillBee.GetRoutine(target));
            Boss01ControllerHexagon.CommandRotate cmdHexagonRotate = new Boss01ControllerHexagon.CommandRotate();
            cmdHexagonRotate.speed = Mathf.Lerp(hexagonRotationEarly, hexagonRotationLate, target.hpLostRate);
            target.StartCoroutine(cmdHexagonRotate.GetRoutine(hexagon));
            Boss01Controller.CommandMove cmdMove = new Boss01Controller.CommandMove();
            cmdMove.duration = duration;
            cmdMove.toPosition = new Vector2(0f, positionY);
            yield return target.StartCoroutine(cmdMove.GetRoutine(target));
            animator.SetTrigger("ShootAll");
            yield return target.StartCoroutine(target.myAnimator.WaitForFinish("ShootAll"));
            hexagon.homingMissle.originDirection = Vector2.down;
            hexagon.homingMissle.targetTransform = target.transformPlayer;
            hexagon.homingMissle.Shoot();
            // Exit bounds measured from the camera center: more than 6 units below the bottom
            // edge, or more than 4 past either side.
            float yMin = -Constant.SizeOfCamera().y / 2f - 6f;
            float xMin = -Constant.SizeOfCamera().x / 2f - 4f;
            float xMax = Constant.SizeOfCamera().x / 2f + 4f;
            // There is no time limit: the routine stays here until the hexagon crosses one of
            // these bounds.
            while (true)
            {
                if (hexagon.transform.position.y < yMin)
                {
                    break;
                }
                if (hexagon.transform.position.x < xMin)
                {
                    break;
                }
                if (hexagon.transform.position.x > xMax)
                {
                    break;
                }
                yield return null;
            }
            // Destroys every bee still in a slot, then brings the hexagon back to the boss with
            // its rotation reset before the closing animation and refill.
            for (int i = 0; i < listMiniBee.Count; i++)
            {
                if ((bool)listMiniBee[i])
                {
                    listMiniBee[i].DestroyEnemy();
                }
            }
            hexagon.homingMissle.StopAllCoroutines();
            hexagon.transform.position = target.transform.position;
            hexagon.ResetRotation();
            animator.SetTrigger("ShootAllEnd");
            yield return target.StartCoroutine(animator.WaitForFinish("ShootAllEnd"));
            yield return target.StartCoroutine(commands.fillBee.GetRoutine(target));
        }
	}

	[Serializable]
	public class CommandThrowBeehive
	{
		/// <summary>
		/// The most recent hive. onSummonBeehive starts the Begin animation on this one.
		/// </summary>
		private Boss01ControllerBeehive beehive;

		[Header("[Ném Tổ Ong]", order = -1)]
		[Range(0f, 10f)]
		[Header("Vị trí Y của boss")]
		public float positionY = 1.5f;
		[Header("Số lần lặp lại cơ bản")]
		[Range(1f, 20f)]
		public int repeatCountEarly = 1;
		[Header("Số lần lặp lại tối đa")]
		[Range(1f, 20f)]
		public int repeatCountLate = 3;
		[Header("Tốc độ bay của tổ ong")]
		public int speed = 10;

        public IEnumerator GetRoutine(Boss01Controller target)
        {
            // Registered so OnSummonBeehive triggers Begin on the current hive. Cleared when the
            // loop ends.
            target.onSummonBeehive = onSummonBeehive;
            Vector3 positionBoss = target.transform.position;
            positionBoss.x = 0f;
            positionBoss.y = positionY;
            Boss01Controller.CommandMove cmdMove = new Boss01Controller.CommandMove();
            cmdMove.duration = 0.3f;
            cmdMove.toPosition = positionBoss;
            yield return target.StartCoroutine(cmdMove.GetRoutine(target));
            Vector3 positionBeehive = target.transform.position;
            // The hive starts 2.6 above the boss at z + 20.
            positionBeehive.y += 2.6f;
            positionBeehive.z += 20f;
            // With the defaults 1 and 3 and hpLostRate 0.5, two hives are thrown.
            int count = Mathf.RoundToInt(Mathf.Lerp(repeatCountEarly, repeatCountLate, target.hpLostRate));
            for (int i = 0; i < count; i++) {
                beehive = target.GetNewBeehive();
                beehive.transform.position = positionBeehive;
                beehive.body.velocity = Vector2.zero;
                beehive.gameObject.SetActive(true);
                target.myAnimator.SetTrigger("SummonBeehive");
                yield return target.StartCoroutine(beehive.animator.WaitForFinish("Begin"));
                // The z change carries over between iterations: the first hive ends at z + 16, the
                // second starts there and ends at z + 12.
                positionBeehive.z -= 4f;
                beehive.transform.position = positionBeehive;
                target.myAnimator.SetTrigger("SummonBeehiveEnd");
                beehive.animator.SetTrigger("End");
                yield return target.StartCoroutine(beehive.animator.WaitForFinish("End"));
                yield return target.StartCoroutine(target.myAnimator.WaitForFinish("SummonBeehiveEnd"));
                Transform transformPlayer = target.transformPlayer;
                Vector2 velocity;
                // If reading the player's transform throws, for example once it is destroyed, the
                // hive flies straight down.
                try {
                    velocity = new Vector2(transformPlayer.position.x - beehive.transform.position.x, transformPlayer.position.y - beehive.transform.position.y);
                    velocity.Normalize();
                } catch {
                    velocity = Vector2.down;
                }
                Boss01ControllerBeehive.CommandFly cmdBeehiveFly = new Boss01ControllerBeehive.CommandFly();
                cmdBeehiveFly.velocity = velocity;
                cmdBeehiveFly.speed = speed;
                // The flight is not awaited. The next hive follows after 0.1 s.
                target.StartCoroutine(cmdBeehiveFly.GetRoutine(beehive));
                yield return target.StartCoroutine(target.WaitForSeconds(0.1f));
            }
            target.myAnimator.SetTrigger("Idle");
            target.onSummonBeehive = null;
        }

		public void onSummonBeehive()
		{
			beehive.animator.SetTrigger("Begin");
		}
	}

	[Serializable]
	public class CommandMove
	{
        /// <summary>
        /// Set by each caller before running, so it is not serialized.
        /// </summary>
        [NonSerialized]
        public Vector3 toPosition;
		[Range(0f, 1f)]
		public float duration = 0.5f;

        /// <summary>
        /// Runs once per fixed update. t grows by fixedDeltaTime times speedScale divided by
        /// duration, so with 0.5 s, a 0.02 s step and speedScale 1 it takes 25 steps. SmoothStep
        /// clamps t, so the last step lands exactly on the target.
        /// </summary>
        public IEnumerator GetRoutine(Boss01Controller target)
        {
            Boss01ControllerHexagon hexagon = target.hexagon;
            Vector3 fromPosition = target.transform.position;
            // z stays at its starting value because only x and y are interpolated.
            Vector3 position = fromPosition;
            float t = 0f;
            while (t < 1f) {
                yield return Yielders.FixedUpdate;
                t += Time.fixedDeltaTime * target.speedScale / duration;
                position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
                position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
                target.body.MovePosition(position);
                // The hexagon is moved to the boss after every step so the two stay together.
                hexagon.transform.position = target.transform.position;
            }
        }

        public CommandMove Clone()
        {
            return (CommandMove)MemberwiseClone();
        }
	}

	[Serializable]
	public class CommandSummonBeeAll
	{
        /// <summary>
        /// Shows the hexagon centered on the boss with its rotation reset, then waits for the
        /// SummonMiniBee clip. This routine creates no bees itself.
        /// </summary>
        public IEnumerator GetRoutine(Boss01Controller target)
        {
            Boss01ControllerHexagon hexagon = target.hexagon;
            hexagon.gameObject.SetActive(true);
            hexagon.ResetRotation();
            hexagon.transform.position = target.transform.position;
            target.myAnimator.SetTrigger("SummonMiniBee");
            yield return target.StartCoroutine(target.myAnimator.WaitForFinish("SummonMiniBee"));
        }
	}

	[Serializable]
	public class CommandFillBee
	{
        /// <summary>
        /// If no slot holds an active bee, the full summon runs. Otherwise each null slot is filled
        /// one at a time with 0.1 s between them. Slots holding an inactive bee count as filled and
        /// are not replaced.
        /// </summary>
        public IEnumerator GetRoutine(Boss01Controller target)
        {
            Boss01ControllerHexagon hexagon = target.hexagon;
            List<Boss01ControllerMiniBee> listMiniBee = hexagon.listMinibee;
            int countAvailable = 0;
            listMiniBee.ForEach(delegate(Boss01ControllerMiniBee item)
            {
                countAvailable += ((item != null && item.gameObject.activeSelf) ? 1 : 0);
            });
            if (countAvailable == 0)
            {
                CommandSummonBeeAll summonBeeAll = new CommandSummonBeeAll();
                yield return target.StartCoroutine(summonBeeAll.GetRoutine(target));
            }
            else
            {
                while (true)
                {
                    int index = -1;
                    // The loop ends because CommandSummonBee fills the slot before its first
                    // yield, so every pass uses up one null slot.
                    index = hexagon.listMinibee.FindIndex((Boss01ControllerMiniBee item) => item == null);
                    if (index < 0)
                    {
                        break;
                    }
                    CommandSummonBee commandSummonMiniBee = new CommandSummonBee();
                    commandSummonMiniBee.index = index;
                    yield return target.StartCoroutine(commandSummonMiniBee.GetRoutine(target));
                    yield return target.StartCoroutine(target.WaitForSeconds(0.1f));
                }
            }
        }
	}

	[Serializable]
	public class CommandSummonBee
	{
		public int index;

		private float smoothTime = 0.2f;

        /// <summary>
        /// Everything runs before yield break, so when started with StartCoroutine the bee is
        /// created, placed on the boss, put in its slot and set following its hexagon transform
        /// right away.
        /// </summary>
        public IEnumerator GetRoutine(Boss01Controller target)
        {
            Boss01ControllerHexagon hexagon = target.hexagon;
            Boss01ControllerMiniBee miniBee = target.GetNewBee();
            Transform transformHexagon = hexagon.listTransform[index];
            hexagon.listMinibee[index] = miniBee;
            Vector3 position = target.transform.position;
            position.z = miniBee.transform.position.z;
            miniBee.transform.position = position;
            miniBee.gameObject.SetActive(true);
            Boss01ControllerMiniBee.CommandFollow commandMiniBeeFollow = new Boss01ControllerMiniBee.CommandFollow();
            commandMiniBeeFollow.transformHexagon = transformHexagon;
            commandMiniBeeFollow.smoothTime = smoothTime;
            commandMiniBeeFollow.routine = commandMiniBeeFollow.GetRoutine(miniBee);
            miniBee.Run();
            miniBee.StartCoroutine(commandMiniBeeFollow.routine);
            yield break;
        }

        public CommandSummonBee Clone()
        {
            return (CommandSummonBee)MemberwiseClone();
        }
	}

    [Serializable]
    public class Behaviors
    {
        /// <summary>
        /// These configs are serialized so every attack can be tuned in the inspector. fillBee
        /// holds no settings and is kept here to be shared.
        /// </summary>
        public CommandMoveAndShoot moveAndShoot;
        public CommandShootBeeContinuous shootBeeContinuous;
        public CommandShootMiniBeeHexagon shootMiniBeeHexagon;
        public CommandThrowBeehive throwBeehive;
        public CommandFillBee fillBee;
    }
}
