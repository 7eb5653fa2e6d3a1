using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws boomerang bullets in a row across the gun's facing. Each bullet is told to return to this
/// gun.
/// </summary>
public class GunBoomerangController : GunController
{
    public MyCollider2D myCollider;
    public override StyleShot styleShot
    {
        get
        {
            return StyleShot.boomerang;
        }
    }

    void Awake()
    {
        base.Awake();
    }
    #region SHOT
    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed)
    {
        if (!isInstalled)
        {
            return;//Nếu chưa cài thì thôi
        }
        shotAction = Shot(_leanTweenTypeOfBullet);
        StartCoroutine(shotAction);
    }

    private IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet)
    {
        float _tmpTimeDelay = 0;
        float _tmpTotalTimeDelay = 0;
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
                //Khởi tạo toạ độ bắt đầu của đạn (vì gun có thể bao gồm số lượng đạn lớn > 1)
                Vector2 sizeOfBullet = bulletPrefabController.GetSize(); // Size của bullet
                // Centres the row on the gun. 3 bullets 0.4 wide start at -0.4, giving offsets
                // -0.4, 0 and 0.4.
                float _tmpXStart = 0 - (numBulletPerShot - 1) * sizeOfBullet.x / 2; //Toạ độ x bắt đầu của đạn
                //Phát đạn bắn
                for (int n = 0; n < numWavePerShot; n++) // Lần ( Đợt bắn lần 2 )
                {
                    if (hasSfxShot && sfxShot != null)//Kiểm tra có phát âm thanh đạn không
                    {
                        AudioManager.PlaySound(sfxShot, 1);
                    }
                    if (effShot != null)
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
                    }
                    for (int i = 0; i < numBulletPerShot; i++)// số nhát đạn
                    {
                        // Re-aims before every bullet. With no live target the gun keeps its last
                        // rotation.
                        if (orientate)
                        {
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
                            if (targetLocked != null && targetLocked.activeSelf) //Kiểm tra mục tiêu Còn tồn tại ko
                            {
                                Vector3 dir = targetLocked.transform.position - transform.position; // Vị trí cần đến  - vị trí hiện tại của nó
                                dir.Normalize();
                                float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                                transform.rotation = Quaternion.Euler(0, 0, zAngle);
                            }
                        }
                        Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);
                        if (parentOfBullet != null)
                        {
                            _tmpObj.SetParent(parentOfBullet);
                        }
                        Vector3 _pos = transform.position;
                        Vector3 _disBulletAndGun = new Vector3(0, 0, 0);
                        _disBulletAndGun.x = _tmpXStart + i * sizeOfBullet.x; //Điểm vị trí xuất hiện Đz
                        // The offset is rotated with the gun, so the row stays square to the aim.
                        _pos += transform.rotation * _disBulletAndGun;
                        _tmpObj.position = _pos; // Đạn xuất hiện  
                        Vector3 _des = _pos;
                        // Destination is rangeShot ahead of the bullet's own spawn point along the
                        // gun's up.
                        Vector3 velocity = new Vector3(0, rangeShot, 0);
                        _des += transform.rotation * velocity;
                        BoomerangController _tmpBulletController = _tmpObj.GetComponent<BoomerangController>();
                        _tmpBulletController.Install((GunController)this, _des);
                        _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                        // Set before SetUpMove so the bullet starts moving already facing the
                        // gun's way and knowing where to return.
                        _tmpBulletController.compass.transform.rotation = transform.rotation;
                        _tmpBulletController.SetUpReturnToGun(this);
                        _tmpBulletController.SetUpMove(_leanTweenTypeOfBullet);
                    }
                    // With more than one wave, the wait after each wave, the last included, is
                    // subtracted from the gap before the next shot. Delay 1 s, 2 waves of 0.2 s
                    // leave (1 - 0.4) / tempoShot.
                    if (numWavePerShot > 1)
                    {
                        yield return null;
                        _tmpTimeDelay = 0;
                        _tmpTotalTimeDelay += timeDelayForEachWave;
                        while (_tmpTimeDelay < timeDelayForEachWave)// Delay giữa lần bắn
                        {
                            yield return Yielders.FixedUpdate;
                            _tmpTimeDelay += Time.fixedDeltaTime;
                        }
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
            // Yields at least one frame per round, even when the computed delay is zero or
            // negative.
            yield return null; // Quan trọng !! Tap to shot target
            _tmpTimeDelay = 0;
            while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
    #endregion

    #region OPTIONAL
    public override void ResetData()
    {
        base.ResetData();
    }
    #endregion
}
