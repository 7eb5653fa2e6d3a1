/*
 * A gun whose shots are explosions sent to a point in front of it. While the state is shot, the
 * Shot coroutine fires waves of explosions through ExplosionManager. It counts shot cycles against
 * numShotLoop, where a negative value means no limit, and waits between waves and between cycles.
 * When the limit is reached it stops itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionLauncherController : GunController
{
    public override StyleShot styleShot
    {
        get
        {
            return StyleShot.unknown;
        }
    }

    private void Awake()
    {
        base.Awake();
    }

    public override void ResetData()
    {
        base.ResetData();
    }

    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed)
    {
        if(!isInstalled)
        {
            return;
        }

        shotAction = Shot(_leanTweenTypeOfBullet);
        StartCoroutine(shotAction);
    }

    private IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet)
    {
        float _tmpTimeDelay = 0f;
        float _tmpTotalTimeDelay = 0f;

        while (state == State.shot)
        {
            _tmpTotalTimeDelay = 0f;

            if(canShot)
            {
                // Checked before firing too, so a launcher that has already used all its cycles
                // stops without shooting again.
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop)
                {
                    SetUpStopShot();
                    break;
                }

                int _tmpReverseValue = 1;

                for (int j = 0; j < numWavePerShot; j++)
                {
                    if (hasSfxShot && sfxShot != null)
                    {
                        AudioManager.PlaySound(sfxShot, 1f);
                    }

                    // The target is rangeShot units along the launcher's local up axis, worked out
                    // from its rotation.
                    Vector3 _vec = new Vector3(0, rangeShot, 0);
                    Vector3 _des = transform.position;
                    _des += transform.rotation * _vec;

                    for (int i = 0; i < numBulletPerShot; i++)
                    {
                        // Every bullet in a wave starts and ends at the same points.
                        GamePlayManager.instance.explosionManager.CreateExplosionByLauncher(this, bulletPrefab, transform.position, _des, parentOfBullet);
                    }

                    // This wait also runs after the last wave. Its time is added to
                    // _tmpTotalTimeDelay, so the gap between cycles gets shorter by the same
                    // amount.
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

                // Counts one cycle after all its waves. With numShotLoop 2, the second cycle's
                // count reaches 2 and the launcher stops.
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

            yield return null;

            _tmpTimeDelay = 0;
            // Waits for the rest of timeDelayToShot, divided by tempoShot. For example, with a
            // delay of 1 s, three waves of 0.2 s each and a tempo of 2, the wait is (1 - 0.6) / 2
            // = 0.2 s. While canShot is false, the full delay is waited.
            while (_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
}
