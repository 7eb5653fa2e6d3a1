using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each shot beams the main target, then chains to up to numNextTarget enemies near it, one beam
/// per link.
/// </summary>
public class ChainLightningController : GunController
{
    [Header("Lightning - Chain Lightning")]
    public LayerMask layerMaskOfTarget;
    public float widthLightning = -1; // <0 thì tuỳ trên bullet.prefab, >0 thì nó là width của tia
    public int numNextTarget = 2; // Số mục tiêu tiếp theoo
    public float radiusFindNextTarget = 3; //Tìm có thể quái nằm quanh quẩn + khoảng này
    float saveAngleZ;
    public override StyleShot styleShot
    {
        get
        {
            return StyleShot.chainLightning;
        }
    }

    void Awake()
    {
        // Read before base.Awake. Used as the fallback facing when there is no live target.
        saveAngleZ = transform.rotation.eulerAngles.z;
        base.Awake();
    }

    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed)
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        shotAction = Shot();
        StartCoroutine(shotAction);
    }

    private IEnumerator Shot()
    {
        float _tmpTimeDelay = 0;
        float _tmpTotalTimeDelay = 0;
        List<GameObject> _enemiesExcept = new List<GameObject>();
        List<GameObject> _enemies = new List<GameObject>();
        List<GameObject> _nextEnemies = new List<GameObject>();
        string _poolNameOfBullet = "BulletsOfPlayer";
        if (isGunOfEnemy)
        {
            _poolNameOfBullet = "BulletsOfEnemy";
        }
        while (state == IGunController.State.shot)
        {
            _tmpTotalTimeDelay = 0;
            if (canShot)
            {
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop) //Nếu ngắt để đổi quái
                {
                    SetUpStopShot();
                    break;
                }
                // Without a findTargetController the gun never fires. It only waits
                // timeDelayToShot each round.
                if (findTargetController != null) //Kiểm tra có đội tìm quái không
                {
                    //Kiểm tra xem có quái bị lock không
                    if (findTargetController.HasLockedTarget)// Boss
                    {
                        targetLocked = findTargetController.TargetLocked;
                    }
                    else // Nếu ko có quái Bị lock
                    {
                        targetLocked = findTargetController.FindTarget();
                    }
                }
                else //Ko có đội săn mồi
                {
                    // This wait is not divided by tempoShot and skips the one-frame yield at the
                    // end of the loop.
                    yield return Yielders.Get(timeDelayToShot);
                    continue;
                }
                if (targetLocked != null && targetLocked.activeSelf) //Kiểm tra mục tiêu Còn tồn tại ko
                {
                    Vector3 dir = targetLocked.transform.position - transform.position; // Vị trí cần đến  - vị trí hiện tại của nó
                    dir.Normalize();
                    float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                    transform.rotation = Quaternion.Euler(0, 0, zAngle);
                }
                else // không tồn tại hoặc ko tìm thấy mục tiêu thì
                {
                    // Turns back to the starting angle while idle, so the next aim starts from
                    // there.
                    transform.rotation = Quaternion.Euler(0, 0, saveAngleZ); //nả đạn thẳng
                    yield return Yielders.Get(timeDelayToShot);
                    continue;
                }
                // Sound and shot effect play only when there is at least one bullet.
                if (numBulletPerShot > 0)
                {
                    if (hasSfxShot && sfxShot != null)//Kiểm tra có phát âm thanh đạn không
                    {
                        AudioManager.PlaySound(sfxShot);
                    }
                    if (effShot != null)
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
                    }
                }
                _enemiesExcept.Clear();
                // The main target is excluded from the nearby search, so the chain never links
                // back to it.
                _enemiesExcept.Add(targetLocked);
                _enemies.Clear();
                _enemies.Add(targetLocked);
                _nextEnemies.Clear();
                // The result replaces the list, so the chain order is the main target followed by
                // the found enemies in returned order.
                _nextEnemies = findTargetController.FindListEnemiesInArea(targetLocked.transform.position, numNextTarget, radiusFindNextTarget, _enemiesExcept);
                for (int i = 0; i < _nextEnemies.Count; i++)
                {
                    _enemies.Add(_nextEnemies[i]);
                }
                // Each bullet repeats the whole chain, so numBulletPerShot 2 draws every link
                // twice.
                for (int i = 0; i < numBulletPerShot; i++)// số nhát đạn
                {
                    Vector3 _startPosition = transform.position;
                    Quaternion _rot = transform.rotation;
                    float _tmpCurrentDamage = currentDamageOfBullet;
                    for (int j = 0; j < _enemies.Count; j++)
                    {
                        Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);
                        if (parentOfBullet != null)
                        {
                            _tmpObj.SetParent(parentOfBullet);
                        }
                        Vector3 _pos = _startPosition;
                        // Random ±0.1 offset keeps repeated beams of the same link from lying
                        // exactly on top of each other.
                        _pos.x = Random.Range(_pos.x - 0.1f, _pos.x + 0.1f);
                        _pos.y = Random.Range(_pos.y - 0.1f, _pos.y + 0.1f);
                        _pos.z = -5; // tia sáng
                        _tmpObj.position = _pos;
                        _tmpObj.rotation = _rot;
                        Vector3 _des = _enemies[j].transform.position;
                        float _tmpRangeShot = Vector2.Distance(_startPosition, _des);
                        LightningBeamController _tmpLightningBeamController = _tmpObj.GetComponent<LightningBeamController>();
                        _tmpLightningBeamController.Install(this, _des, _tmpRangeShot, widthLightning, layerMaskOfTarget);
                        _tmpLightningBeamController.isBulletOfEnemy = isGunOfEnemy;
                        // Only the first beam is tied to the gun's transform and follows the gun's
                        // pause or stop. Later links join enemy to enemy.
                        if (j == 0) // Là tia lóc đầu từ trên đầu khí trụ -> nó
                        {
                            _tmpLightningBeamController.SetUpLightning(transform, _enemies[j].transform);
                            _tmpLightningBeamController.CheckIfGunPauseOrStopShot();
                        }
                        else // Từ nó -> thằng khác
                        {
                            _tmpLightningBeamController.SetUpLightning(_enemies[j - 1].transform, _enemies[j].transform);
                        }
                        // The next link starts from this enemy and faces the next one.
                        _startPosition = _des;
                        if (j < _enemies.Count - 1)
                        {
                            Vector3 dir = _enemies[j + 1].transform.position - _enemies[j].transform.position; // Vị trí cần đến  - vị trí hiện tại của nó
                            dir.Normalize();
                            float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                            _rot = Quaternion.Euler(0, 0, zAngle);
                        }
                        _tmpCurrentDamage /= 2;
                    }
                }
                if (numShotLoop >= 0)
                {
                    countTimeShot++;
                    if (countTimeShot >= numShotLoop)
                    {
                        SetUpStopShot();
                        break;
                    }
                }
            }
            yield return null; // Quan trọng!! Tap to shot target.
            _tmpTimeDelay = 0;
            // _tmpTotalTimeDelay stays 0 here, so the wait is timeDelayToShot / tempoShot. 1 s at
            // tempo 2 gives 0.5 s, counted in whole fixed steps.
            while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)// Delay giữa lia đạn
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
}
