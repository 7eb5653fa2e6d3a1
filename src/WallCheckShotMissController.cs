/*
 * Reports player shots that reach a wall as misses by calling callbackShotMiss with the shooter.
 * The collider entry reads BulletInfo from the bullet and the particle entry reads
 * BulletParticleInfo; both report only when hasCheckedShotMiss is true, and both methods are
 * virtual.
 */
using UnityEngine;

public class WallCheckShotMissController : MonoBehaviour
{
    public virtual void CheckOnEventTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("BulletOfPlayer")) return;
        // Returns early when a callback manager exists but has no miss callback set.
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackShotMiss == null) return;

        // The trigger collider sits on a child, so the bullet data is read from its parent object.
        GameObject _bullet = other.transform.parent.gameObject;
        BulletInfo _bulletInfo = _bullet.GetComponent<BulletInfo>();
        if (_bulletInfo != null && _bulletInfo.whoShot != null)
        {
            // Lightning, boomerang and slash bullets never count as misses here.
            if (_bulletInfo.style == BulletInfo.BulletStyle.lightning || _bulletInfo.style == BulletInfo.BulletStyle.boomerang || _bulletInfo.style == BulletInfo.BulletStyle.slash) return;

            // An electrified bullet is reported and destroyed only while its controller is in the
            // Damege state; the return keeps it out of the general branch below in every case.
            if (_bulletInfo.style == BulletInfo.BulletStyle.electrified && _bulletInfo.hasCheckedShotMiss == true)
            {
                ElectrifiedBulletController _electrifiedBulletController = _bullet.gameObject.GetComponent<ElectrifiedBulletController>();
                if (_electrifiedBulletController.myState == ElectrifiedBulletController.State.Damege)
                {
                    GamePlayManager.instance.callbackManager.callbackShotMiss(_bulletInfo.whoShot);
                    _electrifiedBulletController.SelfDestruction();
                }
                return;
            }

            // Virtual bullets are reported but not destroyed; every other style is reported and
            // then destroyed through its BulletController.
            if (_bulletInfo.style == BulletInfo.BulletStyle.virtualBullet)
            {
                if (_bulletInfo.hasCheckedShotMiss == true)
                {
                    GamePlayManager.instance.callbackManager.callbackShotMiss(_bulletInfo.whoShot);
                }
            }
            else
            {
                if (_bulletInfo.hasCheckedShotMiss == true)
                {
                    GamePlayManager.instance.callbackManager.callbackShotMiss(_bulletInfo.whoShot);
                    _bullet.gameObject.GetComponent<BulletController>().SelfDestruction();
                }
            }
        }
    }
    public virtual void CheckOnParticleCollision(GameObject _wall, GameObject other)
    {
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackShotMiss == null) return;
        BulletParticleInfo _bulletParticleInfo = other.GetComponent<BulletParticleInfo>();
        // Here other is the particle object; a miss is reported only when its info names a shooter
        // and hasCheckedShotMiss is set.
        if (_bulletParticleInfo != null && _bulletParticleInfo.whoShot != null && _bulletParticleInfo.hasCheckedShotMiss == true)
        {
            GamePlayManager.instance.callbackManager.callbackShotMiss(_bulletParticleInfo.whoShot);
        }
    }
}
