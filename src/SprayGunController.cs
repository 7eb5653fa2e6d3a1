/*
 * Sprays in bursts. While active, it plays a particle effect and spawns one pooled bullet every
 * timePerHit seconds. After timeSpray seconds of hits, it stops the particles and rests before
 * starting the next burst. Install must come before SetUpShot, which starts DoActionShot.
 * PauseShot, ResumeShot and SetUpStopShot steer that coroutine through canShot and state and keep
 * the particles in step. numShotLoop caps how many bursts run, and ResetData clears the install
 * flag so Install can run again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SprayGunController : IGunController {
    public bool isGunOfEnemy;

    public ParticleSystem myParticleSystem;
    /// <summary>
    /// Also exposed as currentRangeShot, the distance from the gun to each bullet's target point.
    /// </summary>
    public float rangeSpray;
    /// <summary>
    /// The length of one burst, where 0 ends the attack before any bullet and -1 sprays without
    /// resting.
    /// </summary>
    public float timeSpray;

    public float timePerHit;
    /// <summary>
    /// A negative value repeats bursts until stopped.
    /// </summary>
    public float numShotLoop;//số lần shot trong 1 lần tấn công.
    float countTimeShot;
    protected AudioClip sfxShot;

    protected GameObject bulletPrefab;
    protected BulletController bulletPrefabController;

    public override TypeGun typeGun {
        get {
            return TypeGun.spray;
        }
    }

    /// <summary>
    /// The value -1 means not yet computed, and ResetData sets it back to -1.
    /// </summary>
    float _timeDelayToSpray;
    /// <summary>
    /// Computed on first read as 1 / currentAttackSpeed and cached, so an attack speed of 2 gives
    /// 0.5 s. It reads 0 when not installed, without gun data, or at zero attack speed, and a value
    /// set directly stays until ResetData.
    /// </summary>
    public float timeDelayToSpray {
        get {
            if (!isInstalled || gunValueDetail == null || currentAttackSpeed == 0)
                return 0;
            if (_timeDelayToSpray == -1) {
                _timeDelayToSpray = 1 / (currentAttackSpeed);
            }
            return _timeDelayToSpray;
        }
        set {
            _timeDelayToSpray = value;
        }
    }

    public override float currentRangeShot {
        get {
            return rangeSpray;
        }

        set {
            rangeSpray = value;
        }
    }

    public GameObject currentBulletPrefab {
        get {
            if (gunValueDetail != null)
                return gunValueDetail.gunsLevelDetail[currentLevelOfBullet - 1].bulletPrefab;
            return null;
        }
    }

    /// <summary>
    /// Always reads 10 whatever is assigned, while the setter stores into the base property.
    /// </summary>
    public override float currentSpeedOfBullet {
        get {
            return 10f;
        }

        set {
            base.currentSpeedOfBullet = value;
        }
    }

    protected void Awake() {
        ResetData();
    }


    public override void ResetData() {
        base.ResetData();
        state = State.none;
        canShot = false;
        isInstalled = false;
        tempoShot = 1;
        _timeDelayToSpray = -1;
        speedOfBulletScale = 1;
        StopAllCoroutines();
    }

    //Khoi tao gun cho lan spray này  
    public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null) {
        if (!isInstalled) {
            currentLevelOfBullet = _lvBullet;
            if (_gunInfo != null)
                gunValueDetail = new GunValueDetail(_gunInfo, currentLevelOfBullet);
            whoShot = _whoShot;
            isInstalled = true;
            // Particles stay off until SetUpShot plays them.
            myParticleSystem.Stop();

            if (gunValueDetail != null && gunValueDetail.gunsLevelDetail != null
                && currentLevelOfBullet - 1 >= 0 && currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count) {
                gunValueDetail.freezeStatusEffect.Init(currentLevelOfBullet);
                gunValueDetail.poisonStatusEffect.Init(currentLevelOfBullet);
                gunValueDetail.burnStatusEffect.Init(currentLevelOfBullet);
            }

            // Caches the level's prefab and its BulletController so DoActionShot can spawn without
            // looking them up again.
            bulletPrefab = currentBulletPrefab;
            if (bulletPrefab != null)
                bulletPrefabController = bulletPrefab.GetComponent<BulletController>();
        }
    }

    public override void SetInfoAgain() {
    }

    [ContextMenu("Start Shot")]
    public override void SetUpShot() {
        if (!isInstalled)
            return;
        // Prevents a second start while a spray is running.
        if (currentState != State.shot) {
            SetCheckCallBackForGun();
            currentState = State.shot;
            myParticleSystem.Play();
            canShot = true;
            countTimeShot = 0;
            StartCoroutine(DoActionShot());
        }
    }

    IEnumerator DoActionShot() {
        if (timeSpray == 0) {
            SetUpStopShot();
            yield break;
        }

        float _tmpTime = 0;
        float _tmpTimeDelay = 0;
        float _tmpTotalTimeDelay = 0;

        string _poolNameOfBullet = "BulletsOfPlayer";
        if (isGunOfEnemy)
            _poolNameOfBullet = "BulletsOfEnemy";

        while (state == State.shot) {
            _tmpTotalTimeDelay = 0;
            // A tempo of zero or less holds fire, and the loop then idles one fixed step at a
            // time.
            if (canShot && tempoShot > 0) {
                // Restarts particles that were stopped by the rest between bursts.
                if (myParticleSystem.isStopped) {
                    myParticleSystem.Play();
                }

                Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);
                //tinh toan vi tri cua bullet
                Vector3 _pos = transform.position;
                Vector3 _disBulletAndGun = new Vector3(0, 0, 0);
                // The offset is zero, so bullets spawn exactly at the gun's position.
                _pos += transform.rotation * _disBulletAndGun;
                _tmpObj.position = _pos;
                _tmpObj.rotation = transform.rotation;
                //------------

                Vector3 _des = _pos;
                Vector3 velocity = new Vector3(0, rangeSpray, 0);
                _des += transform.rotation * velocity;


                BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController>();
                _tmpBulletController.Install(this, _des);

                _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                _tmpBulletController.SetUpMove(LeanTweenType.notUsed);

                //cho cho bullet di duoc 1 doan
                yield return null;


                //cho timedelay shot lai
                _tmpTimeDelay = 0;
                // Holds only the latest timePerHit, because each pass of the outer loop clears it,
                // and the rest below subtracts it.
                _tmpTotalTimeDelay += timePerHit;
                while (_tmpTimeDelay < timePerHit) {
                    yield return Yielders.FixedUpdate;
                    _tmpTimeDelay += Time.fixedDeltaTime;
                }
                //ban 1 lan
                _tmpTime += timePerHit;


                //tôi thời gian shot thì stop
                if (timeSpray != -1 && _tmpTime >= timeSpray) {
                    // A finished burst counts toward numShotLoop, so numShotLoop 2 stops after two
                    // bursts.
                    if (numShotLoop >= 0) {
                        countTimeShot++;
                        if (countTimeShot >= numShotLoop) {//tới số lần shot rồi thì cho dừng lại
                            SetUpStopShot();
                            break;
                        }
                    }

                    // Starts timing the next burst from zero.
                    _tmpTime = 0;
                    myParticleSystem.Stop();
                    //cho dot stop lai
                    yield return null;

                    //cho dot stop va delay 
                    _tmpTimeDelay = 0;
                    // The rest is timeDelayToSpray minus one hit's wait, divided by tempo. With
                    // timeDelayToSpray 0.5 and timePerHit 0.1, it rests 0.4 s at tempo 1 and 0.2 s
                    // at tempo 2, and there is no rest when the difference is not positive.
                    while (_tmpTimeDelay < (timeDelayToSpray - _tmpTotalTimeDelay) / tempoShot) {
                        yield return Yielders.FixedUpdate;
                        _tmpTimeDelay += Time.fixedDeltaTime;
                    }
                }
            }
            else
                yield return Yielders.FixedUpdate;
        }

    }

    [ContextMenu("Pause Shot")]
    public override void PauseShot() {
        if (!isInstalled)
            return;

        // Also stops the particles, while the coroutine idles until ResumeShot.
        if (state == State.shot) {
            canShot = false;
            myParticleSystem.Stop();
        }
    }

    [ContextMenu("Resume Shot")]
    public override void ResumeShot() {
        if (!isInstalled)
            return;

        // Turns the particles back on together with firing.
        if (state == State.shot) {
            canShot = true;
            myParticleSystem.Play();
        }
    }

    [ContextMenu("Stop Shot")]
    public override void SetUpStopShot() {
        if (!isInstalled)
            return;

        // Ends DoActionShot and the particles, and SetUpShot is needed to spray again.
        if (state == State.shot) {
            state = State.none;
            StopAllCoroutines();
            canShot = false;
            myParticleSystem.Stop();
        }
    }


}
