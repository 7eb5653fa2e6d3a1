/*
 * Fires rows of pooled ping-pong bullets in waves. Each bullet follows a target when one is set
 * and flies straight along the gun's facing otherwise. Install marks the gun as penetrating, and
 * SetUpShotAction starts the Shot coroutine that loops while state is State.shot. Before each
 * bullet the coroutine refreshes targetLocked from findTargetController, either only once the
 * current target is gone or every time, as hasLockedTarget selects. It may also turn the gun
 * toward that target. Pauses between waves are taken out of the wait before the next shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunPingPongController : GunController
{
    /// <summary>
    /// Row spacing, used only when hasArrangeBySizeOfBullet is false.
    /// </summary>
    public float dxPos;

    [Header("Pingpong Info")]

    public int maxCountPingPong;

    public float percentDamageBonusAfterPingPong;

    /// <summary>
    /// When true, a live target is kept across bullets and a new one is asked for only once it is
    /// null or inactive; when false, findTargetController is queried before every bullet.
    /// </summary>
    public bool hasLockedTarget = true;

    public bool hasArrangeBySizeOfBullet = true;

    public float radiusFindNextTarget = 3;

    public override StyleShot styleShot { get { return StyleShot.pingpong; } }

    /// <summary>
    /// Runs the base install first, then sets canPenetrated, so the value set here wins over
    /// anything the base install assigned.
    /// </summary>
    public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null)
    {
        base.Install(_whoShot, _lvBullet, _gunInfo);
        canPenetrated = true;
    }

    /// <summary>
    /// Returns without starting anything until isInstalled is set; each call starts a fresh Shot
    /// coroutine and overwrites shotAction.
    /// </summary>
    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed)
    {
        if (!isInstalled)
            return;
        shotAction = Shot(_leanTweenTypeOfBullet);
        StartCoroutine(shotAction);
    }

    IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet)
    {
        float _tmpTimeDelay = 0;
        float _tmpTotalTimeDelay = 0;

        string _poolNameOfBullet = "BulletsOfPlayer";
        if (isGunOfEnemy)
        {
            _poolNameOfBullet = "BulletsOfEnemy";
        }

        while (state == State.shot)
        {
            _tmpTotalTimeDelay = 0;
            if (canShot)
            {
                // A negative numShotLoop means unlimited shots.
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop)
                {
                    SetUpStopShot();
                    break;
                }
                Vector2 _tmpSize = bulletPrefabController.GetSize() * bulletScale;
                float _tmpXStart = 0;
                if (hasArrangeBySizeOfBullet)
                {
                    // Centres the row: 2 bullets of scaled width 0.6 start at -(1)*0.6/2 = -0.3,
                    // giving offsets -0.3 and 0.3.
                    _tmpXStart = -(numBulletPerShot - 1) * _tmpSize.x / 2;
                }
                else
                {
                    _tmpXStart = -(numBulletPerShot - 1) * dxPos / 2;
                }
                // Sign flipped after each bullet when shotReverse is set; the alternation runs
                // across waves of the same shot.
                int _tmpReverseValue = 1;
                for (int _i = 0; _i < numWavePerShot; _i++)
                {
                    //Effect
                    if (hasSfxShot && sfxShot != null)
                    {
                        AudioManager.PlaySound(sfxShot, 1f);
                    }
                    if (effShot != null)
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
                    }
                    for (int _j = 0; _j < numBulletPerShot; _j++)
                    {

                        if (hasLockedTarget)
                        {
                            // Keeps the current target while it exists and is active.
                            if (targetLocked == null || !targetLocked.activeSelf)
                            {
                                if (findTargetController != null)
                                {
                                    // A target the finder has already locked is taken before a
                                    // fresh search.
                                    if (findTargetController.HasLockedTarget)
                                    {
                                        targetLocked = findTargetController.TargetLocked;
                                    }
                                    else
                                    {
                                        targetLocked = findTargetController.FindTarget();
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (findTargetController != null)
                            {
                                if (findTargetController.HasLockedTarget)
                                {
                                    targetLocked = findTargetController.TargetLocked;
                                }
                                else
                                {
                                    targetLocked = findTargetController.FindTarget();
                                }
                            }
                        }
                        // Turns the gun only when orientate is set and the target is live;
                        // subtracting 90 makes local +y, the bullet's travel axis, point at the
                        // target.
                        if (orientate && targetLocked != null && targetLocked.activeSelf)
                        {
                            Vector3 dir = targetLocked.transform.position - transform.position;
                            dir.Normalize();
                            float zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
                            transform.rotation = Quaternion.Euler(0f, 0f, zAngle);
                        }

                        Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);

                        if (parentOfBullet != null)
                        {
                            _tmpObj.SetParent(parentOfBullet);
                        }

                        Vector3 _pos = transform.position;
                        Vector3 _disBulletAndGun = new Vector3(0, 0, 0);
                        if (hasArrangeBySizeOfBullet)
                        {
                            _disBulletAndGun.x = _tmpXStart + _j * _tmpSize.x;
                        }
                        else
                        {
                            _disBulletAndGun.x = _tmpXStart + _j * dxPos;
                        }
                        _disBulletAndGun.y = _tmpSize.y / 2;
                        // Half the bullet height forward and the row offset sideways, both rotated
                        // to the gun's current facing.
                        _pos += transform.rotation * _disBulletAndGun;

                        _tmpObj.position = _pos;
                        _tmpObj.rotation = transform.rotation;

                        Vector3 _des = _pos;
                        // Reads the rangeShot field directly rather than currentRangeShot, so an
                        // override of currentRangeShot does not change this gun's range.
                        Vector3 velocity = new Vector3(0f, rangeShot, 0f);
                        _des += transform.rotation * velocity;
                        BulletPingPongController _tmpBulletController = _tmpObj.GetComponent<BulletPingPongController>();
                        _tmpBulletController.Install(this, _des);
                        _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                        // Only a null target sends the bullet straight to _des with the tween
                        // type; any non-null target, even an inactive one, is followed.
                        if (targetLocked == null)
                        {
                            _tmpBulletController.SetUpMove(_leanTweenTypeOfBullet);
                        }
                        else
                        {
                            _tmpBulletController.SetUpFollow(targetLocked);
                        }
                        if (shotReverse)
                        {
                            Vector3 _tmpLocalScale = _tmpObj.localScale;
                            _tmpLocalScale.x *= _tmpReverseValue;
                            _tmpObj.localScale = _tmpLocalScale;
                            _tmpReverseValue = -_tmpReverseValue;
                        }
                    }
                    // Between waves the coroutine waits one frame, then timeDelayForEachWave in
                    // fixed steps, and adds that time to _tmpTotalTimeDelay.
                    if (numWavePerShot > 1)
                    {
                        yield return null;
                        _tmpTimeDelay = 0;
                        _tmpTotalTimeDelay += timeDelayForEachWave;
                        while (_tmpTimeDelay < timeDelayForEachWave)
                        {
                            yield return Yielders.FixedUpdate;
                            _tmpTimeDelay += Time.fixedDeltaTime;
                        }
                    }
                }
                if(numShotLoop >= 0)
                {
                    countTimeShot += 1;
                    if (countTimeShot >= numShotLoop)
                    {
                        SetUpStopShot();
                        break;
                    }
                }
            }
            // A frame always passes before the pause between shots, even when no delay remains.
            yield return null;
            //Time Delay
            _tmpTimeDelay = 0;
            // Example: timeDelayToShot 1.2, three waves each pausing 0.2 (0.6 spent) and tempoShot
            // 1 leave a 0.6 second wait.
            while(_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
}
