/*
 * A boomerang variant that does not home: after the same stop, turn and speed-up it flies straight
 * back along the reversed heading. Leaving the camera view calls callbackMiss, and overlapping the
 * gun's collider calls callbackReturnGun. Each callback is nulled after it runs, so it fires at
 * most once per flight. SetUpReturnToGunType02 binds both callbacks to the gun, and ResetData
 * clears them along with the gun for reuse.
 */
using UnityEngine;
using System.Collections;

public class BoomerangType02Controller : BoomerangController 
{
	private GunBoomerangType02Controller gunBoomerangType02;
	private System.Action callbackMiss;
	private System.Action callbackReturnGun;

	public override void ResetData()
	{
		base.ResetData();
		callbackMiss = null;
		callbackReturnGun = null;
		gunBoomerangType02 = null;
	}

	public void SetUpReturnToGunType02(GunBoomerangType02Controller _gun)
	{
		if (!isInstalled) 
		{
			return;
		}

		gunBoomerangType02 = _gun;
		// The gun is told to reload on a miss, and to take the bullet back when it is caught.
		callbackMiss = gunBoomerangType02.SetUpLoadBullet;
		callbackReturnGun = gunBoomerangType02.SetUpGetBulletBack;
	}

	/// <summary>
	/// The base SetUpMove completion callback calls this virtual method, so the override is what
	/// makes this class's own DoActionReturn run instead of the base one.
	/// </summary>
	public override void SetUpReturn()
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state == State.move && currentSubState != SubState.returning) 
		{
			currentSubState = SubState.returning;
			StartCoroutine(DoActionReturn());
		}
	}

	IEnumerator DoActionReturn() 
	{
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
					// The turnaround is always a plain 180-degree flip, whether or not a gun is
					// set.
					zAngle = compass.transform.rotation.eulerAngles.z+180;
					Quaternion desiredRot = Quaternion.Euler (0, 0, zAngle);
					compass.transform.rotation = desiredRot;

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
		while (state == State.move && currentSubState == SubState.returning) 
		{
			yield return Yielders.FixedUpdate;	

			Vector3 pos = transform.position;

			Vector3 velocity = new Vector3 (0, speed * Time.fixedDeltaTime, 0);
			pos += compass.transform.rotation * velocity;

			transform.position = pos;

			Vector3 camPos = Camera.main.transform.position;
			Vector2 sizeOfCam = Constant.SizeOfCamera();

			// The off-screen check comes before the catch check, so a bullet outside the bounds
			// counts as a miss on that step.
			if (pos.x < camPos.x-sizeOfCam.x/2 - 1 || pos.x > camPos.x+sizeOfCam.x/2 + 1 || pos.y < camPos.y-sizeOfCam.y/2 - 1 || pos.y > camPos.y+sizeOfCam.y/2 + 1) 
			{
				if (callbackMiss != null) 
				{
					callbackMiss();
					callbackMiss = null;
				}

				SelfDestruction();
				yield break;
			}

			// The catch is tested only while the gun exists and is active in the hierarchy.
			if (gunBoomerangType02 != null && gunBoomerangType02.gameObject.activeInHierarchy) 
			{
				if (myCollider.IsOverLap(gunBoomerangType02.myCollider))
				{
					if (callbackReturnGun != null) 
					{
						callbackReturnGun();
						callbackReturnGun = null;
					}

					SelfDestruction();
					yield break;
				}
			}
		}
	}
}
