/*
 * Flies the bullet out to its destination with a LeanTween move, and when that move completes
 * starts a return coroutine. The return first slows the bullet to a stop, turns it around and
 * speeds it back up. It then keeps turning it toward the gun until it overlaps the gun's collider
 * or leaves the camera view. SetUpReturnToGun supplies the gun to home on; with no gun, or with a
 * gun that has been deactivated, the boomerang reverses and flies until it is off-screen.
 * currentSubState stops a second return from starting, and ResetData clears it when the bullet is
 * reused.
 */
using UnityEngine;
using System.Collections;

public class BoomerangController : BulletController
{
	public enum SubState {none, returning}
	protected SubState currentSubState;
	public MyCollider2D myCollider;

	private GunBoomerangController gun;

	void Awake()
	{
		base.Awake();
		info.style = BulletInfo.BulletStyle.boomerang;
	}

	public override void ResetData()
	{
		base.ResetData();
		currentSubState = SubState.none;
	}

	public void SetUpReturnToGun(GunBoomerangController _gun)
	{
		if (!isInstalled) 
		{
			return;
		}

		gun = _gun;
	}

	public override void SetUpMove(LeanTweenType _leanTweenType= default(LeanTweenType))
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state != State.move) 
		{
			state = State.move;
			// Tween time is distance divided by speed, so the bullet travels at a constant speed;
			// for example a distance of 6 at speed 12 gives 0.5 s.
			timeToMove = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), destination)/speed;
			// Both branches differ only in easing, and both clear moveTween before starting the
			// return, so nothing is left holding a finished tween.
			if (_leanTweenType == default(LeanTweenType)) 
			{
				moveTween = LeanTween.move(gameObject, destination, timeToMove).setOnComplete( () => 
					{
						moveTween = null;
						SetUpReturn();
					});
			}
			else
			{
				moveTween = LeanTween.move(gameObject, destination, timeToMove).setEase(_leanTweenType).setOnComplete( () => 
					{
						moveTween = null;
						SetUpReturn();
					});
			}

			StartCoroutine(EnableSprite());
		}
	}

	public virtual void SetUpReturn()
	{
		if (!isInstalled) 
		{
			return;
		}

		// Only a bullet that is still moving and not already returning starts the coroutine, so
		// repeated calls never stack return coroutines.
		if (state == State.move && currentSubState != SubState.returning) 
		{
			currentSubState = SubState.returning;
			StartCoroutine(DoActionReturn());
		}
	}

	IEnumerator DoActionReturn() 
	{
		// The first loop moves at _saveSp and then lowers it by speed/30 each fixed step. At speed
		// 12 that is 0.4 per step, reaching zero after about 30 steps. The bullet then turns,
		// pauses 0.1 s, and climbs back to full speed over about 30 more steps before the loop
		// breaks.
		float _saveSp = speed;
		bool _tmp = false;
		while (true) 
		{
			yield return Yielders.FixedUpdate;

			Vector3 pos = transform.position;
			Vector3 velocity = new Vector3 (0, _saveSp * Time.fixedDeltaTime, 0);
			pos += compass.transform.rotation * velocity;
			transform.position = pos;

			if (!_tmp) 
			{
				_saveSp -= speed/30;
				if (_saveSp <= 0) 
				{
					// A gun that has been deactivated is dropped and the heading is flipped 180
					// degrees; an active gun is faced directly. The -90 is needed because movement
					// runs along local up, not the +x axis that Atan2 measures from: a gun
					// straight to the right gives Atan2 0 and zAngle -90.
					if (gun != null) 
					{
						if (!gun.gameObject.activeInHierarchy) 
						{
							gun = null;
							zAngle = compass.transform.rotation.eulerAngles.z+180;
							Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
							compass.transform.rotation = desiredRot;
						}
						else
						{
							Vector3 dir = gun.transform.position - transform.position;
							dir.Normalize();
							zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
							Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
							compass.transform.rotation = desiredRot;
						}
					}
					else
					{
						zAngle = compass.transform.rotation.eulerAngles.z+180;
						Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
						compass.transform.rotation = desiredRot;
					}

					_tmp = true;
					yield return Yielders.Get(0.1f);
				}
			}
			else
			{
				_saveSp += speed/30;
				if (_saveSp >= speed) 
				{
					break;
				}
			}
		}
		// Homing phase: RotateTowards turns the heading by at most rotSpeed degrees per second, so
		// the path curves instead of snapping. The loop ends if the state leaves move or the
		// sub-state is reset.
		while (state == State.move && currentSubState == SubState.returning) 
		{
			yield return Yielders.FixedUpdate;	

			if (gun != null) 
			{
				if (!gun.gameObject.activeInHierarchy) 
				{
					gun = null;
					Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
					compass.transform.rotation = Quaternion.RotateTowards(compass.transform.rotation, desiredRot, rotSpeed * Time.fixedDeltaTime);
				}
				else
				{
					Vector3 dir = gun.transform.position - transform.position;
					dir.Normalize();
					zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
					Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
					compass.transform.rotation = Quaternion.RotateTowards(compass.transform.rotation, desiredRot, rotSpeed * Time.fixedDeltaTime);		
				}
			}
			else
			{
				Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
				compass.transform.rotation = Quaternion.RotateTowards(compass.transform.rotation, desiredRot, rotSpeed * Time.fixedDeltaTime);
			}

			Vector3 pos = transform.position;

			Vector3 velocity = new Vector3 (0, speed * Time.fixedDeltaTime, 0);
			pos += compass.transform.rotation * velocity;

			transform.position = pos;

			// With no active gun, the bullet is destroyed once it is more than one unit outside
			// the camera rectangle. With an active gun, only overlapping the gun's collider ends
			// the flight.
			if (gun == null || !gun.gameObject.activeInHierarchy) 
			{
				Vector3 camPos = Camera.main.transform.position;
				Vector2 sizeOfCam = Constant.SizeOfCamera();

				if (pos.x < camPos.x-sizeOfCam.x/2 - 1 || pos.x > camPos.x+sizeOfCam.x/2 + 1 || pos.y < camPos.y-sizeOfCam.y/2 - 1 || pos.y > camPos.y+sizeOfCam.y/2 + 1) 
				{
					SelfDestruction();
					yield break;
				}
			}
			else
			{
				if (myCollider.IsOverLap(gun.myCollider))
				{
					SelfDestruction();
					yield break;
				}
			}
		}
	}
}
