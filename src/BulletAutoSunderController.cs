/*
 * When it hits an enemy, the bullet splits into numBulletClone new bullets taken from a pool and
 * fanned evenly around its current heading. Each clone is installed with the same gun, aimed at
 * the gun's range, started moving, and has its collider turned off for 0.2 s. Because each clone
 * is installed through this class, it splits again on its own enemy hits. After splitting, the
 * original bullet turns off its own collider.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class BulletAutoSunderController : BulletController 
{
	public Collider2D mainCollider;

	public int numBulletClone;
	public int dDegreeSunder;

	public override void ResetData()
	{
		base.ResetData();
		mainCollider.gameObject.SetActive(true);
	}

	public override void Install(GunController _gun, Vector2 _des)
	{
		base.Install(_gun, _des);
		// SetUpSunder is added to the base callbackHit each time Install runs.
		callbackHit += SetUpSunder;
	}

	public void SetUpSunder(GameObject _target)
	{
		if (!isInstalled) 
		{
			return;
		}

		// Hits on anything not tagged "Enemy" are ignored.
		if (!_target.CompareTag("Enemy")) 
		{
			return;
		}

		if (numBulletClone > 0) 
		{
			string nameOfPoolB = "BulletsOfPlayer";
			// Clones go to the same pool side as the parent, player or enemy.
			if (isBulletOfEnemy) 
			{
				nameOfPoolB = "BulletsOfEnemy";
			}

			// The fan starts half the total spread above the heading, and each clone is
			// dDegreeSunder lower. With n=3 and d=30 the angles are +30, 0 and -30. The
			// half-spread is integer arithmetic, so n=2 and d=15 give +7 and -8.
			float _firstZAngle = transform.rotation.eulerAngles.z + (numBulletClone-1) * dDegreeSunder/2;
			GunController _gun = info.whichGun.GetComponent<GunController>();
			for (int i = 0; i < numBulletClone; i++) 
			{
				Transform _tran = PathologicalGames.PoolManager.Pools[nameOfPoolB].Spawn(_gun.currentBulletPrefab.transform, transform.parent);
				Vector3 v = transform.position;
				_tran.position = v;
				Quaternion _rot = Quaternion.Euler(0,0,_firstZAngle - i * dDegreeSunder);
				_tran.transform.rotation = _rot; 
				// Each clone's destination lies currentRangeShot units along its own heading from
				// the split point.
				Vector3 _des = v + _rot * new Vector3(0, _gun.currentRangeShot, 0);

				BulletAutoSunderController _ctrl = _tran.GetComponent<BulletAutoSunderController>();
				_ctrl.Install(_gun, _des);
				_ctrl.isBulletOfEnemy = isBulletOfEnemy;
				_ctrl.SetUpMove();
				_ctrl.SetUpWaitToActiveCollider();
				_ctrl.SetUpCheckAutoSelfDestruction();
			}
		}

		mainCollider.gameObject.SetActive(false);
	}

	public Coroutine SetUpWaitToActiveCollider()
	{
		// The collider is disabled first and re-enabled 0.2 s later by the coroutine.
		mainCollider.gameObject.SetActive(false);
		return StartCoroutine(DoActionWaitToActiveCollider());
	}

	IEnumerator DoActionWaitToActiveCollider()
	{
		yield return Yielders.Get(0.2f);
		mainCollider.gameObject.SetActive(true);
	}

	public Coroutine SetUpCheckAutoSelfDestruction()
	{
		return StartCoroutine(DoActionCheckAutoSelfDestruction());
	}

	IEnumerator DoActionCheckAutoSelfDestruction() 
	{
		Vector3 camPos = Camera.main.transform.position;
		Vector2 sizeOfCam = Constant.SizeOfCamera();

		Transform _thisTransform = transform;

		// Bounds use the camera as it was when the check started, and checking stops once the
		// state leaves move.
		while (state == State.move) 
		{
			yield return Yielders.FixedUpdate;

			Vector3 myPos = _thisTransform.position;
			if (myPos.x < camPos.x-sizeOfCam.x/2 - 1 || myPos.x > camPos.x+sizeOfCam.x/2 + 1 || myPos.y < camPos.y-sizeOfCam.y/2 - 1 || myPos.y > camPos.y+sizeOfCam.y/2 + 1) 
			{
				SelfDestruction();
				yield break;
			}
		}
	}
}
