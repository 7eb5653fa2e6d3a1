/*
 * Fires bullets one at a time while turning the gun by a fixed step, sweeping angleZ degrees over
 * numBulletPerShot bullets, then pauses and repeats. SetUpShotAction works out the step and its
 * sign from styteRotate. The Shot coroutine sets the gun's z rotation directly, overriding any
 * other aim. GunSpiralRandomRotation picks a random direction on enable and shifts degreeStart so
 * both directions cover the same arc.
 */
using System.Collections;
using UnityEngine;

public class GunSpiralController : GunController
{
    public enum StyteRotate { clockwise, counter_Clockwise };
    public StyteRotate styteRotate;
    public float degreeStart;
    /// <summary>
    /// Total sweep in degrees from the first bullet of a shot to the last.
    /// </summary>
    public float angleZ;
    /// <summary>
    /// Wait between bullets within a shot, counted toward the pause before the next shot.
    /// </summary>
    public float dTimeRotate;
    /// <summary>
    /// Distance along the facing from the gun to each bullet's spawn point.
    /// </summary>
    public float dyStartOfBullet;
    /// <summary>
    /// When true, each shot sweeps back the way the previous one came.
    /// </summary>
    public bool shotChangeStyleRotate;

    /// <summary>
    /// Degrees turned between bullets; set in SetUpShotAction and negated by the coroutine after
    /// each shot when shotChangeStyleRotate is on.
    /// </summary>
    protected float dDegree;

    public override StyleShot styleShot { get { return StyleShot.spiral; } }

    void Awake()
    {
        base.Awake();
    }

    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed) 
    {
        if (!isInstalled)
            return;
        // angleZ 90 over 4 bullets gives 90 / 3 = 30 degrees, so the bullets face 0, 30, 60 and 90
        // from the start angle; a single bullet gets no step. Clockwise negates the step because a
        // positive z angle turns counter-clockwise.
        dDegree = numBulletPerShot > 1 ? angleZ / (numBulletPerShot - 1) : 0f;
        if (styteRotate == StyteRotate.clockwise)
        {
            dDegree = -dDegree;
        }

        shotAction = Shot(_leanTweenTypeOfBullet);
        StartCoroutine(shotAction);
    }

    IEnumerator Shot(LeanTweenType _leanTweenTypeOfBullet) 
    {
        float _tmpTimeDelay = 0;
        // The start angle is read here and again at each shot reset, so with direction swapping
        // off, a change to degreeStart takes effect at the next shot.
        float _tmpAngle = degreeStart % 360;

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
                if (numShotLoop >= 0 && countTimeShot >= numShotLoop)
                {
                    SetUpStopShot();
                    break;
                }
                // Sound and effect play once per shot, and only when there are bullets to fire.
                if(numBulletPerShot > 0)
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
                }
                transform.rotation = Quaternion.Euler(0f, 0f, _tmpAngle);
                for (int _j = 0; _j < numBulletPerShot; _j++)
                {
                    Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);

                    if (parentOfBullet != null)
                    {
                        _tmpObj.SetParent(parentOfBullet);
                    }

                    Vector3 _pos = transform.position;
                    _tmpObj.rotation = transform.rotation;

                    Vector3 _tmpVeclocity = new Vector3(0f, dyStartOfBullet, 0f);
                    _pos += transform.rotation * _tmpVeclocity;
                    _tmpObj.position = _pos;

                    Vector3 _des = _pos;
                    Vector3 velocity = new Vector3(0f, rangeShot, 0f);
                    _des += transform.rotation * velocity;
                    BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController>();
                    _tmpBulletController.Install(this, _des);
                    _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
                    _tmpBulletController.SetUpMove(_leanTweenTypeOfBullet);

                    _tmpAngle += dDegree;
                    transform.rotation = Quaternion.Euler(0f, 0f, _tmpAngle);

                    // Each bullet is followed by one frame and then dTimeRotate in fixed steps,
                    // including after the last bullet.
                    yield return null;
                    _tmpTimeDelay = 0;
                    _tmpTotalTimeDelay += dTimeRotate;
                    while (_tmpTimeDelay < dTimeRotate)
                    {
                        yield return Yielders.FixedUpdate;
                        _tmpTimeDelay += Time.fixedDeltaTime;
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
                if (shotChangeStyleRotate)
                {
                    // After the sweep the angle sits one step past the last bullet, so stepping
                    // back and reversing starts the next shot at the last bullet's angle. With 0,
                    // 30, 60, 90 the angle ends at 120, returns to 90, and the next sweep goes 90,
                    // 60, 30, 0.
                    _tmpAngle = (_tmpAngle - dDegree) % 360;
                    dDegree = -dDegree;
                }
                else
                {
                    _tmpAngle = degreeStart % 360;
                }

            }
            yield return null;
            //Time Delay
            _tmpTimeDelay = 0;
            // The remaining delay after the bullet waits is divided by tempoShot; 4 bullets with
            // dTimeRotate 0.1 take 0.4 off timeDelayToShot.
            while(_tmpTimeDelay < (timeDelayToShot - _tmpTotalTimeDelay) / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }
    }
}

public class GunSpiralRandomRotation : MonoBehaviour 
{
    public GunSpiralController gun;

    /// <summary>
    /// degreeStart as it was before any OnEnable ran, cached in Awake so repeated enables do not
    /// compound the shift.
    /// </summary>
    float baseStartAngle;

    private void Awake()
    {
        baseStartAngle = gun.degreeStart;
    }
    private void OnEnable() {
        // The integer Random.Range excludes its max, so the cast yields clockwise or
        // counter_Clockwise with equal odds.
        GunSpiralController.StyteRotate randomStyleRotate = (GunSpiralController.StyteRotate)Random.Range(0, 2);
        // The gun reads styteRotate only when SetUpShotAction computes dDegree, so the choice
        // affects shots started after this point.
        gun.styteRotate = randomStyleRotate;
        if(randomStyleRotate == GunSpiralController.StyteRotate.clockwise)
        {
            gun.degreeStart = baseStartAngle;
        }
        else
        {
            // Counter-clockwise sweeps upward, so starting angleZ below the base angle makes it
            // cover the same arc the clockwise sweep covers going down from the base.
            gun.degreeStart = baseStartAngle - gun.angleZ;
        }
    }
}
