/*
 * Fires one boomerang at a time from a coroutine loop while the gun is in the shot state. Shot
 * spawns a pooled bullet and aims it rangeShot units along the gun's rotated up axis. It passes
 * the gun itself to the bullet through SetUpReturnToGunType02. The noMoreBullet flag stops further
 * spawns until SetUpGetBulletBack or a finished reload clears it. SetUpLoadBullet sets isLoading,
 * so the loop waits a reload delay after its current pass. ResetData forces one bullet per wave,
 * one wave and no wave delay.
 */
using UnityEngine;
using System.Collections;

public class GunBoomerangType02Controller : GunBoomerangController {

	/// <summary>
	/// While true, the loop only idles one frame per pass instead of spawning.
	/// </summary>
	private bool noMoreBullet = false;
	/// <summary>
	/// Set by SetUpLoadBullet and checked at the end of each loop pass to run the reload wait.
	/// </summary>
	private bool isLoading = false;

	public override void ResetData (){

		base.ResetData ();
		noMoreBullet = false;
		isLoading = false;
		orientate = false;
		canPenetrated = true;
		numWavePerShot = 1;
		numBulletPerShot = 1;
		timeDelayForEachWave = 0;

	}

	public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed) {

		if (!isInstalled)
			return;
		
		shotAction = Shot (_leanTweenTypeOfBullet);
		StartCoroutine (shotAction);

	}


	IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet) {

		Debug.Log ("hehehehe");
		
		float _tmpTimeDelay = 0;
		float _tmpTotalTimeDelay = 0;

		// Sử dụng PoolManager của PathologicalGames
		string _poolNameOfBullet = "BulletsOfPlayer";
		if(isGunOfEnemy) {
			_poolNameOfBullet = "BulletsOfEnemy";
		}

		// Cleared at the start so that flags left by an earlier stopped coroutine cannot block the
		// new sequence.
		noMoreBullet = false;
		isLoading = false;
		
		while (state == State.shot) {

			_tmpTotalTimeDelay = 0;

			if (canShot) {

				// dừng vũ khí nếu đã đủ số lần bắn
				if (numShotLoop >= 0 && countTimeShot >= numShotLoop) {
					SetUpStopShot();
					break;
				}


				if (!noMoreBullet) {

					// Play SFX
					if (hasSfxShot) {
						if (sfxShot) {
							AudioManager.PlaySound (sfxShot);
						}
					}
					
					// Add Effect
					if (effShot) {
						GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
					}

					Transform _tmpObj = PathologicalGames.PoolManager.Pools [_poolNameOfBullet].Spawn (bulletPrefab.transform);
					if (parentOfBullet) {
						_tmpObj.SetParent (parentOfBullet);
					}


					_tmpObj.position = transform.position;

					// Target point is rangeShot along the rotated up axis; e.g. rangeShot 5 with
					// zero rotation gives position + (0, 5, 0).
					Vector3 _des = transform.position;
					Vector3 velocity = new Vector3(0, rangeShot, 0);
					_des += transform.rotation * velocity;

					BoomerangType02Controller _tmpBulletController = _tmpObj.GetComponent<BoomerangType02Controller> ();
					_tmpBulletController.Install (this, _des);
					_tmpBulletController.isBulletOfEnemy = isGunOfEnemy;

					_tmpBulletController.compass.transform.rotation = transform.rotation;
					_tmpBulletController.SetUpReturnToGunType02 (this);
					_tmpBulletController.SetUpMove (_leanTweenTypeOfBullet);

					// Blocks every later pass from spawning until the boomerang is taken back or a
					// reload ends.
					noMoreBullet = true;
				

					yield return null;

					// Shots are counted only when numShotLoop is non-negative; -1 fires without
					// limit.
					if (numShotLoop >= 0) {
						
						countTimeShot++;

						// dừng vũ khí nếu đã đủ số lần bắn
						if (countTimeShot >= numShotLoop) {
							SetUpStopShot();
							break;
						}
					}

				}
				else {
					yield return null;
				}

			}
			else {
				yield return null;
			}

			if (isLoading) {
				_tmpTimeDelay = 0;
				// _tmpTotalTimeDelay stays 0 here, so the wait is timeDelayToShot / tempoShot;
				// e.g. 1.0 / 2 = 0.5 s. Time only accumulates while canShot is true, so a pause
				// lengthens the reload.
				while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot) {

					yield return Yielders.FixedUpdate;

					if (canShot) {
						_tmpTimeDelay += Time.fixedDeltaTime;
					}

				}

				isLoading = false;
				noMoreBullet = false;
			}

		}

		shotAction = null;

	} // Share


	/// <summary>
	/// Lets the loop spawn again on its next pass; ignored unless the gun is installed and
	/// shooting.
	/// </summary>
	public void SetUpGetBulletBack() {

		if (!isInstalled)
			return;

		if (state != State.shot)
			return;

		noMoreBullet = false;
	
	}

	/// <summary>
	/// Ignored unless installed and shooting; the wait itself runs inside Shot once the current
	/// pass ends.
	/// </summary>
	public void SetUpLoadBullet() {
	
		if (!isInstalled)
			return;

		if (state != State.shot)
			return;

		isLoading = true;
	
	}

}
