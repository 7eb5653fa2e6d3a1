/*
 * Fires lightning beams from pooled objects in a coroutine loop while the gun is in the shot
 * state. With orientate set, each cycle aims at a target from findTargetController. When no target
 * is active, it restores the rotation saved in Awake and waits timeDelayToShot. Beams are parented
 * to the gun, jittered slightly and given range, width and layer mask through
 * LightningBeamController. Waves, the shot limit and the wait between cycles follow the same
 * scheme as the other gun loops.
 */
using UnityEngine;
using System.Collections;

public class GunLightningController : GunController {

	public LayerMask layerMaskOfTarget;

	// Góc z ban đầu của đối tượng
	float saveAngleZ;

	public float widthLightning = -1;

	public override StyleShot styleShot {
		get { return StyleShot.lightningBeam; }
	}

	void Awake() {
		// Saved before base Awake so the no-target case can restore the starting angle.
		saveAngleZ = transform.rotation.eulerAngles.z;

		base.Awake ();
	}


	public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed) {

		if (!isInstalled)
			return;

		// Beams become children of the gun, so they move and rotate with it.
		SetParentOfBullet(transform);
		shotAction = Shot (_leanTweenTypeOfBullet);
		StartCoroutine (shotAction);

	}


	IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet) {

		float _tmpTimeDelay = 0;
		float _tmpTotalTimeDelay = 0;

		// Sử dụng PoolManager của PathologicalGames
		string _poolNameOfBullet = "BulletsOfPlayer";
		if(isGunOfEnemy) {
			_poolNameOfBullet = "BulletsOfEnemy";
		}

		while (state == State.shot) {

			_tmpTotalTimeDelay = 0;


			if (canShot) {

				// dừng vũ khí nếu đã đủ số lần bắn
				if (numShotLoop >= 0 && countTimeShot >= numShotLoop) {
					SetUpStopShot();
					break;
				}

				if (orientate) {

					if (findTargetController) {
						if (findTargetController.HasLockedTarget) {
							targetLocked = findTargetController.TargetLocked;
						}
						else {
							targetLocked = findTargetController.FindTarget ();
						}
					}
					else {
						// With no finder there is no target to aim at, so the cycle waits and
						// retries without firing or counting a shot.
						yield return Yielders.Get(timeDelayToShot);

						continue;
					}

					
					// Có target truy vết thì mới đổi angle trục z
					if (targetLocked && targetLocked.activeSelf) {
						Vector3 dir = targetLocked.transform.position - transform.position;
						dir.Normalize();
						float  zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90.0f;
						transform.rotation = Quaternion.Euler(0, 0, zAngle);
					}
					else {
						// Going back to the saved angle keeps the gun from staying turned toward a
						// target that is gone.
						transform.rotation = Quaternion.Euler(0, 0, saveAngleZ);
						yield return Yielders.Get(timeDelayToShot);

						continue;
					}
				}


				if (numBulletPerShot > 0) {
					if (effShot) {
						GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position, transform);
					}
				}

				for (int z = 0; z < numWavePerShot; z++) {

					// Không có target truy vết thì dừng sinh bullet
					if (orientate && (targetLocked == null || !targetLocked.activeSelf)) {
						break;
					}

					for (int i = 0; i < numBulletPerShot; i++) {

						if (orientate && (targetLocked == null || !targetLocked.activeSelf)) {
							break;
						}

						// Play SFX
						if (hasSfxShot) {
							if (sfxShot) {
								AudioManager.PlaySound (sfxShot);
							}
						}


						Transform _tmpObj = PathologicalGames.PoolManager.Pools [_poolNameOfBullet].Spawn (bulletPrefab.transform);
						if (parentOfBullet) {
							_tmpObj.SetParent (parentOfBullet);
						}

						Vector3 _pos = transform.position;

						// tmp: them1 chut ngau ngau
						_pos.x = UnityEngine.Random.Range(_pos.x - 0.1f, _pos.x + 0.1f);
						_pos.y = UnityEngine.Random.Range(_pos.y - 0.1f, _pos.y + 0.1f);

						_tmpObj.position = _pos;
						_tmpObj.rotation = transform.rotation;




						Vector3 _des = _pos;
						Vector3 velocity = new Vector3(0, rangeShot, 0);
						_des += transform.rotation * velocity;

						LightningBeamController _tmpLightningBeamController = _tmpObj.GetComponent<LightningBeamController> ();

						_tmpLightningBeamController.Install (this, _des, currentRangeShot, widthLightning, layerMaskOfTarget);
						_tmpLightningBeamController.isBulletOfEnemy = isGunOfEnemy;
						if (orientate) {
							// With orientate the beam also gets the target's transform; otherwise
							// it gets null.
							_tmpLightningBeamController.SetUpLightning (transform, targetLocked.transform);
						}
						else {
							_tmpLightningBeamController.SetUpLightning (transform, null);
						}

						_tmpLightningBeamController.CheckIfGunPauseOrStopShot ();



					} // Num bullet per shot

					if (numWavePerShot > 1) {
						yield return null;
						_tmpTimeDelay = 0;
						// Wave delays are summed so the wait between cycles is shortened by the
						// time already spent in waves.
						_tmpTotalTimeDelay += timeDelayForEachWave;
						while (_tmpTimeDelay < timeDelayForEachWave) {

							yield return Yielders.FixedUpdate;

							_tmpTimeDelay += Time.fixedDeltaTime;
						}
					}

				} // Số đợt bắn

				if (numShotLoop >= 0) {

					countTimeShot ++;

					// dừng vũ khí nếu đã đủ số lần bắn
					if (countTimeShot >= numShotLoop) {
						SetUpStopShot();
						break;
					}

				}

			}



			yield return null;

			_tmpTimeDelay = 0;
			
			// Wait is (timeDelayToShot - total wave delay) / tempoShot; e.g. 1.0 s with 3 waves of
			// 0.2 s and tempo 1 leaves 0.4 s. Unlike the reload in the boomerang gun, time keeps
			// counting while paused.
			while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot) {

				yield return Yielders.FixedUpdate;

				_tmpTimeDelay += Time.fixedDeltaTime;

			}


			// Chỗ này để vòng lặp ko gây lỗi
			// Khi đóng băng và time về 0 
			if (TimeScaleManager.timeScale == 0 &&  timeDelayToShot == 0) {
				yield return Yielders.FixedUpdate;
			}
		}

	} // Share


}
