/*
 * Base gun component that holds the bullet, range, speed and timing settings, and the state
 * machine its subclasses share. Install runs once per installation: it records the shooter and
 * level, builds level details from GunInfo, picks that level's bullet prefab and saves the base
 * bullet speed. ResetData restores the saved speed, stops coroutines and clears the installed
 * flag. SetUpShot moves the state to shot and calls the virtual SetUpShotAction, which subclasses
 * override to start their firing coroutine. PauseShot and ResumeShot toggle canShot, and
 * SetUpStopShot returns the state to none and stops every coroutine.
 */
using UnityEngine;
using System.Collections;

public class GunController : IGunController {

	public bool isGunOfEnemy = false;

	// phải có class BulletController của bullet shot
	public GameObject bulletPrefab { get; set; }
	public BulletController bulletPrefabController {get; set;}

	public GameObject effShot;

	public bool canPenetrated = false;

	protected GameObject targetLocked;

	public float speedOfBullet;
	public float rangeShot;

	// Số lượng đạn trên mỗi phát bắn ra
	// vũ khí sắp ra có thể bắn ra nhiều đạn
	public int numBulletPerShot;

	public override float currentRangeShot {
		get{ return rangeShot; }
		set { rangeShot = value; }
	}

	public override float currentSpeedOfBullet {
		get{ return speedOfBullet; }
		set { speedOfBullet = value; }
	}

	public float currentSizeOfBulletIncrease {get; set;}

	protected IEnumerator shotAction;

	public virtual StyleShot styleShot {
		get { return StyleShot.normal; }
	}

	public override TypeGun typeGun {
		get { return TypeGun.normal; }
	}

	protected float timeToMove = 0;

	/// <summary>
	/// Number of shot cycles before the gun stops itself; any negative value means no limit.
	/// </summary>
	public int numShotLoop = -1;

	/// <summary>
	/// Reset to 0 by SetUpShot only when numShotLoop is non-negative.
	/// </summary>
	protected int countTimeShot = 0;

	protected bool hasSfxShot = false;

	// Xoay hướng theo quái
	public bool orientate = false;
	public FindTargetController findTargetController;

	[Tooltip("Số đợt trong 1 lần bắn")]
	public int numWavePerShot = 1;

	[Tooltip("Thời gian delay giữa các đợt")]
	public float timeDelayForEachWave;

	[Tooltip("Bắn đảo ngược đạn sau mỗi phát")]
	public bool shotReverse = false;

	protected Transform parentOfBullet;

	protected AudioClip sfxShot;

	// ================== Normal ==================
	protected void Awake() {
		// Puts the component in the uninstalled, idle state before any Install.
		ResetData ();
	}


	public override void ResetData () {

		base.ResetData ();

		// The speed is restored only while installed, because only Install saves a base speed.
		// This must run before isInstalled is cleared below.
		if (isInstalled) {
			ResetToBaseGunSpeed ();
		}

		StopAllCoroutines ();

		state = State.none;
		canShot = true;
		isInstalled = false;

		hasSfxShot = false;
		sfxShot = null;

		bulletScale = 1;
		tempoShot = 1;
		speedOfBulletScale = 1;

		shotAction = null;



	} // Normal
		

	public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null) {
	

		// Calls made while already installed are ignored, so ResetData must run before
		// reinstalling at another level.
		if (!isInstalled) {

			currentLevelOfBullet = _lvBullet;

			if (_gunInfo != null) {
				gunValueDetail = new GunValueDetail (_gunInfo, currentLevelOfBullet);
			}

			whoShot = _whoShot;

			isInstalled = true;
			// Levels are 1-based; level 0, or a level past the list count, skips the size and
			// status effect setup.
			if(gunValueDetail != null && gunValueDetail.gunsLevelDetail != null
				&& currentLevelOfBullet -1 >= 0 
				&& currentLevelOfBullet -1 < gunValueDetail.gunsLevelDetail.Count) {
				currentSizeOfBulletIncrease = gunValueDetail.gunsLevelDetail[currentLevelOfBullet - 1].sizeOfBulletIncrease;

				gunValueDetail.freezeStatusEffect.Init (currentLevelOfBullet);
				gunValueDetail.poisonStatusEffect.Init (currentLevelOfBullet);
				gunValueDetail.burnStatusEffect.Init (currentLevelOfBullet);
			}

			// Comes from the level details at currentLevelOfBullet; null when no GunValueDetail
			// exists.
			bulletPrefab = currentBulletPrefab;
			if (bulletPrefab) {
				bulletPrefabController = bulletPrefab.GetComponent<BulletController> ();
			}

			RefreshCurrentBullet ();

			// Records the value that ResetData later restores to speedOfBullet.
			SaveBaseGunSpeed ();
		}

	}

	public void SetSfxShot(AudioClip _sfxShot) {
		hasSfxShot = true;
		sfxShot = _sfxShot;
	}


	// C Normal

	public GameObject currentBulletPrefab {

		get {
			if (gunValueDetail != null) {
				// Index is currentLevelOfBullet - 1, e.g. level 1 reads entry 0.
				return gunValueDetail.gunsLevelDetail [currentLevelOfBullet - 1].bulletPrefab;
			}

			return null;
		}
	}


	public override void RefreshCurrentBullet () {

	}

	protected void SetUpOrientate() {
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
				// Atan2 measures from the +x axis, and subtracting 90 turns the gun's up axis
				// toward the target; e.g. a target straight to the right gives 0 - 90 = -90
				// degrees.
				float  zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90.0f;
				transform.rotation = Quaternion.Euler(0, 0, zAngle);
			}
		}
	} // Share

	public void SetParentOfBullet(Transform _t) {
		parentOfBullet = _t;
	} // Share


	/// <summary>
	/// Registers the gun callbacks, then starts firing with no tween type.
	/// </summary>
	public override void SetUpShot() {
		SetCheckCallBackForGun ();
		SetUpShot (LeanTweenType.notUsed);
	}
	public void SetUpShot(LeanTweenType _leanTweenTypeOfBullet) {

		if (!isInstalled)
			return;
		
		// Only the change into shot starts a coroutine, so calling again while shooting never
		// starts a second firing loop.
		if (state != State.shot) {
			state = State.shot;
			canShot = true;

			if (numShotLoop >= 0) {
				countTimeShot = 0;
			}

			SetUpShotAction (_leanTweenTypeOfBullet);
		}

	} // Share

	public virtual void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed) {


	}

	public void SetTarget(GameObject _target) {
		targetLocked = _target;
	} // Share

	public override void PauseShot() {

		if (!isInstalled)
			return;
		
		if (state == State.shot) {
			// The firing loops skip spawning while canShot is false, but state stays shot so
			// ResumeShot can carry on.
			canShot = false;
		}
	}

	public override void ResumeShot() {

		if (!isInstalled)
			return;
		
		if (state == State.shot) {
			canShot = true;
		}
	}

	public override void SetUpStopShot() {

		if (!isInstalled)
			return;
		
		if (state == State.shot) {
			state = State.none;
			canShot = false;
			// Ends the subclass firing coroutine along with any other coroutine on this component.
			StopAllCoroutines ();
		}
	}

	public override void SetUpTempoShotInfo(float _ratio) {

		if (!isInstalled)
			return;
		
		// The firing loops divide the delay between shots by tempoShot; a value of 2 halves it.
		tempoShot = _ratio;
	}

	public override void SetUpSpeedScaleOfBulletInfo(float _ratio) {

		if (!isInstalled)
			return;
		
		speedOfBulletScale = _ratio;
	}



	public virtual void SaveBaseGunSpeed() {
		savedBulletSpeed = speedOfBullet;
	}

	public virtual void ResetToBaseGunSpeed() {
		speedOfBullet = savedBulletSpeed;
	}


	protected float savedBulletSpeed;

	public enum StyleShot {
		unknown = 0,
		normal = 1,
		pursue = 2,
		spread = 3,
		machine = 4,
		spreadRandom = 5,
		spiral = 6,
		spreadAndPursue = 7,
		laser = 8,
		lightningBeam = 9,
		chainLightning = 10,
		boomerang = 11,
		pingpong = 12,
	}

} // Normal
