/*
 * Flies a bullet forward, turns it toward a target when in follow mode, and returns it through
 * SelfDestruction once it leaves the camera view by more than one unit. SetUpMove and SetUpFollow
 * do nothing until isInstalled is set, and act only on the first switch into the move state. Each
 * shows the sprite and calls Shoot. SetUpFollow also stores the target and starts the coroutine
 * that stops the following. Shoot resets direction, speed and acceleration from the origin values
 * and starts RoutineMove, which then runs every fixed step.
 */
using System.Collections;
using UnityEngine;

public class HomingBulletController : BulletController {
	[Header("[Settings]")]
	[Tooltip ("Toạ độ bản thân")]		public Transform		thisTransform	;
	[Tooltip ("Toạ độ mục tiêu")]		public Transform		targetTransform	;

	[Tooltip ("Hướng nhìn")]			public Vector2			originDirection	;
	[Tooltip ("Tốc độ bay")]			public float			originVelocty	;
	[Tooltip ("Gia tốc")]				public float			originAcceleration	;


	[Header("[Variables]")]
	public float acceleration;

	[Tooltip ("Hướng nhìn")]			public Vector2			thisDirection	;

	public override void SetUpMove (LeanTweenType _leanTweenType = LeanTweenType.notUsed) {
		if (!isInstalled)		{ return; }
		if (state != State.move) {
			state = State.move;

			// Cleared so a plain move keeps no target from an earlier follow call.
			targetTransform = null;

			// Xuất hiện
			actionEnableSprite = EnableSprite();
			StartCoroutine (actionEnableSprite);

			// Bắt đầu bắn
			Shoot ();
		}
	}

	public override void SetUpFollow (GameObject _target, float _defaultAngle = -1) {
		if (!isInstalled)		{ return; }
		if (state != State.move) {
			state = State.move;
			styleMove = StyleMove.follow;

			if (_target != null) {
				targetTransform = _target.transform;
			} else {
				targetTransform = null;
			}

			// Xuất hiện
			actionEnableSprite = EnableSprite();
			StartCoroutine (actionEnableSprite);

			// Hướng theo target
			actionWaitAndStopFollowingTarget = DoActionWaitAndStopFollowingTarget();
			StartCoroutine (actionWaitAndStopFollowingTarget);

			// Bắt đầu bắn
			Shoot ();
		}
	}

	public Coroutine Shoot () {
		if (!gameObject.activeSelf) {
			return null;
		}
		if (thisTransform == null) {
			thisTransform = transform;
		}
		// A zero originDirection means fly along the compass's up axis. Otherwise only x is
		// randomized between -x and +x and y is kept. For example, (0.5, 1) gives x in [-0.5, 0.5]
		// with y 1. The vector is not normalized, so its length up to about 1.118 scales the
		// distance moved each step.
		if (originDirection.Equals (Vector2.zero)) {
			thisDirection = compass.up;
		} else {
			thisDirection = originDirection;
			thisDirection.x = UnityEngine.Random.Range (-originDirection.x, originDirection.x);
		}
		this.	speed			= originVelocty;
		this.	acceleration	= originAcceleration;

		return StartCoroutine (RoutineMove ());
	}

	private IEnumerator RoutineMove () {
		// The camera position is read once, so the bounds below do not follow later camera
		// movement.
		Transform myCamera 	= Camera.main.transform;
		var 	camPos		= myCamera.position;
		var 	sizeOfCam	= Constant.SizeOfCamera();
		while (true) {
			yield return Yielders.FixedUpdate;

			// A negative acceleration can take speed below zero, and the bullet then moves
			// backward. Steering then stops once speed reaches -1 or lower.
			speed += acceleration * Time.fixedDeltaTime;

			Vector2 nextDirection = thisDirection;
			if (styleMove == StyleMove.follow && targetTransform != null && targetTransform.gameObject.activeSelf && speed > -1f) {
				nextDirection = (targetTransform.position - compass.position).normalized;
			}
			// Turns at most fixedDeltaTime * rotSpeed radians per step. A magnitude delta of 0
			// keeps the vector's length.
			thisDirection = Vector3.RotateTowards (thisDirection, nextDirection, Time.fixedDeltaTime * rotSpeed, 0.0F);

			// Translate with one argument moves in thisTransform's local space.
			thisTransform.Translate (thisDirection * Time.fixedDeltaTime * speed);

			// Khi nằm ngoài tầm nhìn của Camera thì self destruct
			if (thisTransform.position.x < camPos.x - sizeOfCam.x/2f -1f ||
				thisTransform.position.x > camPos.x + sizeOfCam.x/2f +1f ||
				thisTransform.position.y < camPos.y - sizeOfCam.y/2f -1f ||
				thisTransform.position.y > camPos.y + sizeOfCam.y/2f +1f )
			{
				SelfDestruction ();
				yield break;
			}
		}
	}
}
