/*
 * A gun that fires fans of bullets centred on its own facing. While state is shot, each cycle
 * fires numWavePerShot waves of numBulletPerShot bullets and counts the cycle against numShotLoop.
 * It then waits timeDelayToShot, scaled by tempoShot and shortened by the time already spent
 * between waves. A negative numShotLoop means there is no limit; reaching the limit calls
 * SetUpStopShot and ends the coroutine.
 */
using System.Collections;
using UnityEngine;

public class GunSpreadController : GunController
{
    [Tooltip("Góc giữa 2 viên đạn")]
    public float dDegree;

    public override StyleShot styleShot { get { return StyleShot.spread; } }

    void Awake()
    {
        base.Awake();
    }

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
                // Checked before firing as well, so a counter already at the limit stops without
                // firing another cycle.
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop)
                {
                    SetUpStopShot();
                    break;
                }
                for (int _i = 0; _i < numWavePerShot; _i++)
                {
                    SetUpOrientate();

                    if (hasSfxShot && sfxShot != null)
                    {
                        AudioManager.PlaySound(sfxShot, 1f);
                    }
                    if (effShot != null)
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
                    }

                    // The first bullet sits half the fan's width counterclockwise from the gun's z
                    // angle, and each next one is dDegree further clockwise. Three bullets at
                    // dDegree 15 with the gun at 90 give 105, 90 and 75.
                    float _tmpDegreeStart = transform.rotation.eulerAngles.z + (numBulletPerShot - 1) * dDegree / 2;
                    for (int _j = 0; _j < numBulletPerShot; _j++)
                    {
                        Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);

                        if (parentOfBullet != null)
                        {
                            _tmpObj.SetParent(parentOfBullet);
                        }

                        Vector3 _pos = transform.position;
                        Quaternion _rotAngle = Quaternion.Euler(0, 0, _tmpDegreeStart - _j * dDegree);
                        _tmpObj.position = _pos;
                        _tmpObj.rotation = _rotAngle;

                        Vector3 _des = _pos;
                        // The destination is currentRangeShot along each bullet's own up axis.
                        Vector3 velocity = new Vector3(0f, currentRangeShot, 0f);
                        _des += _rotAngle * velocity;
                        BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController>();
                        _tmpBulletController.Install(this, _des);
                        _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                        _tmpBulletController.SetUpMove(_leanTweenTypeOfBullet);
                        _tmpObj.localScale = Vector3.one * bulletScale;
                    }
                    // Waves are separated by one frame plus timeDelayForEachWave of fixed steps,
                    // with no tempo scaling. The gap follows the last wave too, and each gap adds
                    // to the cycle's total.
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
                if (numShotLoop >= 0)
                {
                    countTimeShot += 1;
                    if (countTimeShot >= numShotLoop)
                    {
                        SetUpStopShot();
                        break;
                    }
                }
            }
            // Runs whether or not canShot was true, so a blocked gun still waits a full delay
            // between checks.
            yield return null;
            //Time Delay
            _tmpTimeDelay = 0;
            // For example, timeDelayToShot 1, three waves 0.1 apart (0.3 in total) and tempoShot 2
            // give (1 - 0.3) / 2 = 0.35 seconds.
            while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
}
