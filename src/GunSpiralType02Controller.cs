/*
 * A gun that fires its bullets one at a time, turning itself before each one and launching the
 * bullet straight along the new angle. ShotOneTurn stops early if state leaves shot, and when it
 * finishes it sets state to none and clears shotAction.
 */
using System.Collections;
using UnityEngine;

// Bắn 1 lượt xoay từ degreeStart qua angleZ rồi dừng, mỗi lần SetUpShot là 1 lượt
public class GunSpiralType02Controller : GunSpiralController
{
    public override void SetUpShotAction(LeanTweenType _leanTweenTypeOfBullet = LeanTweenType.notUsed)
    {
        if (!isInstalled)
            return;
        // The step spreads angleZ over the gaps between bullets. With angleZ 90 and 4 bullets the
        // step is 30, so from degreeStart 10 the angles are 10, 40, 70 and 100, or 10, -20, -50
        // and -80 when clockwise. A single bullet uses a step of zero.
        dDegree = numBulletPerShot > 1 ? angleZ / (numBulletPerShot - 1) : 0;
        if (styteRotate == StyteRotate.clockwise)
        {
            dDegree = -dDegree;
        }

        shotAction = ShotOneTurn(_leanTweenTypeOfBullet);
        StartCoroutine(shotAction);
    }

    IEnumerator ShotOneTurn(LeanTweenType _leanTweenTypeOfBullet)
    {
        float _tmpTimeDelay = 0;
        float _tmpAngle = degreeStart % 360;

        string _poolNameOfBullet = "BulletsOfPlayer";
        if (isGunOfEnemy)
        {
            _poolNameOfBullet = "BulletsOfEnemy";
        }

        // Sound and effect play once per sweep, and not at all when there are no bullets.
        if (numBulletPerShot > 0)
        {
            if (hasSfxShot && sfxShot != null)
            {
                AudioManager.PlaySound(sfxShot, 1f);
            }
            if (effShot != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effShot, transform.position);
            }
        }

        for (int _j = 0; _j < numBulletPerShot && state == State.shot; _j++)
        {
            // While canShot is false, the sweep pauses on fixed steps and keeps its place.
            while (!canShot && state == State.shot)
            {
                yield return Yielders.FixedUpdate;
            }

            transform.rotation = Quaternion.Euler(0f, 0f, _tmpAngle);

            Transform _tmpObj = PathologicalGames.PoolManager.Pools[_poolNameOfBullet].Spawn(bulletPrefab.transform);

            if (parentOfBullet != null)
            {
                _tmpObj.SetParent(parentOfBullet);
            }

            Vector3 _pos = transform.position;
            _tmpObj.rotation = transform.rotation;
            // The spawn point lies dyStartOfBullet ahead along the gun's facing, and the target
            // lies rangeShot beyond it on the same line.
            _pos += transform.rotation * new Vector3(0f, dyStartOfBullet, 0f);
            _tmpObj.position = _pos;

            Vector3 _des = _pos + transform.rotation * new Vector3(0f, rangeShot, 0f);
            BulletController _tmpBulletController = _tmpObj.GetComponent<BulletController>();
            _tmpBulletController.Install(this, _des);
            _tmpBulletController.isBulletOfEnemy = isGunOfEnemy;
            _tmpBulletController.SetUpMove(_leanTweenTypeOfBullet);

            _tmpAngle += dDegree;

            _tmpTimeDelay = 0;
            // The gap is dTimeRotate divided by tempoShot, so a higher tempo sweeps faster; the
            // gap also runs after the last bullet.
            while (_tmpTimeDelay < dTimeRotate / tempoShot)
            {
                yield return Yielders.FixedUpdate;
                _tmpTimeDelay += Time.fixedDeltaTime;
            }
        }

        state = State.none;
        shotAction = null;
    }
}
