/*
 * Runs the same wave-based firing loop as the ordinary item gun, but lets each bullet be swapped
 * for a special one. For every bullet it rolls a number from 0 to 100. A roll below
 * percentShotSpecialBullet spawns specialBulletPrefab, and any other roll spawns the level's
 * bullet prefab. Both kinds are installed, scaled, optionally mirrored and moved in the same way.
 * Waves, the shot limit and the wait between cycles match the other gun loops.
 */
using UnityEngine;
using System.Collections;

public class GunNormalCreateItemType02Controller : GunCreateItemController {
	
	[Header("Special Bullet Info")]
	[Tooltip("Tỷ lệ bắn ra viên đạn đặc biệt")]
	public float percentShotSpecialBullet = 0;
	public GameObject specialBulletPrefab;

	public override StyleShot styleShot {
		get { return StyleShot.normal; }
	}

	void Awake() {
		base.Awake ();
	}

	public override void ResetData() {
		base.ResetData ();
	}


	public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed) {

		if (!isInstalled)
			return;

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

				// Set per cycle, so mirroring alternates over every bullet of the cycle, special
				// or not.
				int _tmpReverseValue = 1;

				for (int z = 0; z < numWavePerShot; z++) {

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

					for (int i = 0; i < numBulletPerShot; i++) {

						// Re-aims before each bullet; without a live target the previous rotation
						// stays.
						if (orientate) {

							if (findTargetController) {
								if (findTargetController.HasLockedTarget) {
									targetLocked = findTargetController.TargetLocked;
								}
								else {
									targetLocked = findTargetController.FindTarget ();
								}
							}

							if (targetLocked && targetLocked.activeSelf) {
								Vector3 dir = targetLocked.transform.position - transform.position;
								dir.Normalize();
								float  zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90.0f;
								transform.rotation = Quaternion.Euler(0, 0, zAngle);
							}
						}


						Transform _tmpObj = null;

						// e.g. with percentShotSpecialBullet 25, a roll of 12.4 spawns the special
						// bullet and a roll of 60 spawns the normal one, about one in four
						// overall.
						float _tmpPercentSpecialBullet = Random.Range (0f, 100f);
						// Special Bullet
						if (_tmpPercentSpecialBullet < percentShotSpecialBullet) {
							_tmpObj = PathologicalGames.PoolManager.Pools [_poolNameOfBullet].Spawn (specialBulletPrefab.transform);
						}
						// Normal Bullet
						else {
							_tmpObj = PathologicalGames.PoolManager.Pools [_poolNameOfBullet].Spawn (bulletPrefab.transform);
						}

						if (parentOfBullet) {
							_tmpObj.SetParent (parentOfBullet);
						}


						Vector3 _pos = transform.position;
						_tmpObj.position = _pos;
						_tmpObj.rotation = transform.rotation;


						Vector3 _des = _pos;
						Vector3 velocity = new Vector3(0, rangeShot, 0);
						_des += transform.rotation * velocity;

						// Both prefabs are driven through BulletController, so the special prefab
						// needs that component as well.
						BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController> ();
						_tmpBulletController.Install (this, _des);
						_tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
						_tmpBulletController.SetUpMove (_leanTweenTypeOfBullet);

						_tmpObj.localScale = Vector3.one * bulletScale;

						if (shotReverse) {
							Vector3 _tmpLocalScale = _tmpObj.localScale;
							_tmpLocalScale.x *= _tmpReverseValue;
							_tmpObj.localScale = _tmpLocalScale;
							_tmpReverseValue *= -1;

						}

					}


					
					// Wave
					if (numWavePerShot > 1) {
						yield return null;

						_tmpTimeDelay = 0;
						// Summed so the wait between cycles shrinks by the time spent waiting
						// between waves.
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
			
			// Wait is (timeDelayToShot - total wave delay) / tempoShot; e.g. (0.8 - 0.2) / 1 = 0.6
			// s. A total wave delay at or above timeDelayToShot skips this wait.
			while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot) {

				yield return Yielders.FixedUpdate;

				_tmpTimeDelay += Time.fixedDeltaTime;
			}

		}

	} // Share

}
