/*
 * Fires a salvo that rotates through several GunSpreadController barrels, and each turn spawns a
 * fan of pooled bullets from the current barrel. Install or InstallAgain configures all barrels
 * before SetUpShot starts the Shot coroutine. Pause, resume, stop and tempo calls act on that
 * coroutine through the shared canShot, state and tempoShot fields. A full pass over the barrels
 * counts as one loop, and after numShotLoop loops the salvo stops itself until ResetData lets
 * everything be set up again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OddsGunSpreadController : MonoBehaviour {
    public enum State { none, shot }
    public bool canShot;
    public bool isGunOfEnemy;
    public List<GunSpreadController> gunControllers;

    GunSpreadController currentGun;
    State state;
    /// <summary>
    /// A negative value means no limit, and zero means no bullets at all.
    /// </summary>
    public int numShotLoop;//số lần shot trong 1 lần tấn công.
    /// <summary>
    /// Counts finished passes over every barrel, and only Install and ResetData set it back to
    /// zero.
    /// </summary>
    int countTimeShot;
    int indexGun;
    /// <summary>
    /// The wait between barrels is divided by this ratio.
    /// </summary>
    float tempoShot;
    /// <summary>
    /// Blocks a second Install until ResetData and makes the control methods ignore calls while
    /// false.
    /// </summary>
    bool isInstalled;

    public void ResetData() {
        isInstalled = false;
        state = State.none;
        canShot = false;
        tempoShot = 1;
        currentGun = null;
        countTimeShot = 0;
        indexGun = 0;
        for (int a = 0; a < gunControllers.Count; a++) {
            gunControllers[a].ResetData();
        }
    }

    /// <summary>
    /// Repeats each barrel's setup even when already installed. A non-negative _currentDamage
    /// replaces the damage stored for the 1-based level _lvBullet and feeds it to basicDamage
    /// before SetInfoAgain runs.
    /// </summary>
    public void InstallAgain(GameObject _whoShot, int _lvBullet, float _currentDamage = -1) {
        for (int a=0;a<gunControllers.Count;a++) {
            gunControllers[a].InstallAgain(_whoShot, _lvBullet);
            //neu damage truyen vao khac -1 thi su dung no ngay
            if(_currentDamage>=0) {
                gunControllers[a].gunValueDetail.gunsLevelDetail[_lvBullet - 1].damage = _currentDamage;//thay the lai damage goc
                gunControllers[a].basicDamage = gunControllers[a].gunValueDetail.gunsLevelDetail[_lvBullet - 1].damage;
                gunControllers[a].SetInfoAgain();
            }
        }
    }

    /// <summary>
    /// Runs only once until ResetData. When a damage value is given, it overrides each barrel's
    /// level damage the same way InstallAgain does.
    /// </summary>
    public void Install(CharactorParameterBonus _parameterbonus, GameObject _whoShot, int _lvBullet, float _currentDamage=-1, GunInfo _gunInfo = null) {
        if(!isInstalled) {
            for (int a = 0; a < gunControllers.Count; a++) {
                if (_parameterbonus != null) {
                    gunControllers[a].SetParameterBonusFromHost(_parameterbonus);//set skill cho gun
                }
                gunControllers[a].Install(_whoShot, _lvBullet);
                //neu damage truyen vao khac -1 thi su dung no ngay
                if (_currentDamage >= 0) {
                    gunControllers[a].gunValueDetail.gunsLevelDetail[_lvBullet - 1].damage = _currentDamage;//thay the lai damage goc
                    gunControllers[a].basicDamage = gunControllers[a].gunValueDetail.gunsLevelDetail[_lvBullet - 1].damage;
                    gunControllers[a].SetInfoAgain();
                }
            }
            canShot = false;
            tempoShot = 1;
            countTimeShot = 0;
            indexGun = 0;
            // Begins with the first barrel, and an empty barrel list throws at this point.
            currentGun = gunControllers[indexGun];
            isInstalled = true;
        }
    }

    /// <summary>
    /// While paused, the coroutine still cycles its waits but fires no fans.
    /// </summary>
    public void PauseShot() {
        if (!isInstalled)
            return;
        if (state == State.shot)
            canShot = false;
    }

    public void ResumeShot() {
        if (!isInstalled)
            return;
        if (state == State.shot)
            canShot = true;
    }

    /// <summary>
    /// StopAllCoroutines also ends Shot when Shot reaches its loop limit and calls this.
    /// </summary>
    public void SetUpStopShot() {
        if (!isInstalled)
            return;
        if (state == State.shot) {
            state = State.none;
            canShot = false;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Ignored until installed, while SetTempoShotNormal resets to 1 at any time.
    /// </summary>
    public void SetUpTempoShotInfo(float _ratio) {
        if (!isInstalled)
            return;
        tempoShot = _ratio;
    }

    public void SetTempoShotNormal() {
        tempoShot = 1.0f;
    }

    /// <summary>
    /// Refuses fewer than two barrels and returns null both then and when a salvo is already in
    /// progress.
    /// </summary>
    public Coroutine SetUpShot() {
        if(gunControllers==null || gunControllers.Count<2) {
            Debug.LogError("SetUp chưa đủ số gun!");
            return null;
        }
        if (state != State.shot) {
            state = State.shot;
            canShot = true;
            indexGun = 0;
            currentGun = gunControllers[indexGun];
            return StartCoroutine(Shot());
        }
        return null;
    }
    
    IEnumerator Shot() {
        float _tmpTimeDelay = 0;
        string _poolNameOfBullet = "BulletsOfPlayer";
        if (isGunOfEnemy)
            _poolNameOfBullet = "BulletsOfEnemy";


        while (state == State.shot) {

            if (canShot) {

                // Stops at once if the limit is already met, for example numShotLoop 0 or a second
                // start without a reset.
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop) {//tới số lần shot rồi thì cho dừng lại
                    SetUpStopShot();
                    break;
                }

                // The first angle turns the barrel's facing by half the fan's total width, and
                // each later bullet steps back by dDegree. With a facing of 90, three bullets and
                // a dDegree of 15, the start is 105 and the bullets fly at 105, 90 and 75 degrees,
                // centred on the facing.
                float _tmpDegreeStart = currentGun.transform.rotation.eulerAngles.z + (currentGun.numBulletPerShot - 1) * currentGun.dDegree / 2;
                //tinh toan vi tri cua bullet
                for (int _tmp = 0; _tmp < currentGun.numBulletPerShot; _tmp++) {
                    // Every bullet of one fan spawns at the barrel's position with no forward
                    // offset.
                    Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(currentGun.bulletPrefab.transform);
                    Vector3 _pos = currentGun.transform.position;
                    _tmpObj.position = _pos;
                    Quaternion _rotAngle = Quaternion.Euler(0, 0, _tmpDegreeStart - _tmp * currentGun.dDegree);
                    _tmpObj.transform.rotation = _rotAngle;

                    Vector3 _des = _pos;
                    Vector3 velocity = new Vector3(0, currentGun.currentRangeShot, 0);
                    // Each bullet's target lies currentRangeShot units away along that bullet's
                    // own angle, not the barrel's.
                    _des += _rotAngle * velocity;
                    BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController>();
                    _tmpBulletController.Install(currentGun, _des);
                    _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                    _tmpBulletController.SetUpMove(LeanTweenType.notUsed);
                }

                //kiem tra xem da trong 1 vong shot chua
                indexGun++;
                // Passing the last barrel completes a loop, so with numShotLoop 1 and two barrels
                // the salvo ends after two fans.
                if (indexGun >= gunControllers.Count) {
                    indexGun = 0;
                    if (numShotLoop >= 0) {
                        countTimeShot++;
                        if (countTimeShot >= numShotLoop) {
                            SetUpStopShot();
                            break;
                        }
                    }
                }

                currentGun = gunControllers[indexGun];
            }
            _tmpTimeDelay = 0;
            // The next barrel's delay, divided by tempo and by the barrel count, sets the gap
            // between fans, so a delay of 1 with four barrels at tempo 1 waits 0.25 s.
            while (_tmpTimeDelay < (currentGun.timeDelayToShot / tempoShot) / gunControllers.Count) {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }

}
