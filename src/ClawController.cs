/*
 * Bullet that shakes the world view right after the base SetUpMove runs. OnExplode shakes it again
 * and plays explodeSfx when that clip is set.
 */
using UnityEngine;

public class ClawController : BulletController
{
    public AudioClip explodeSfx;

    override public void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
    {
        base.SetUpMove(_leanTweenType);
        GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(0.5f, 0.2f);
    }

    public void OnExplode()
    {
        if (explodeSfx != null)
        {
            AudioManager.PlaySound(explodeSfx, 1f);
        }
        GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(0.5f, 0.2f);
    }
}
