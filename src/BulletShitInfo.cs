/*
 * Replaces the base explosion with poison gas. AddEffectExplode uses the same placement and
 * critical choice as BulletInfo, but calls CreatePoisonGas with basicRadiusToxicSmoke as the
 * radius.
 */
using UnityEngine;

public class BulletShitInfo : BulletInfo
{
    /// <summary>
    /// Radius passed to CreatePoisonGas on every branch of AddEffectExplode.
    /// </summary>
    public float basicRadiusToxicSmoke = 0.75f;
    public float additionalRadiusToxicSmoke = 0.15f;

    /// <summary>
    /// Requires explosionBonus. The gas spawns at the target, or at the bullet offset by
    /// localPosOfEffectHit, jittered by up to 0.1 on each axis.
    /// </summary>
    public override void AddEffectExplode(Transform _target)
    {
        // Uses the bullet's shared critical roll, so the gas choice agrees with GetTotalDamage for
        // the same bullet.
        SetCritical();
        if (explosionBonus != null)
        {
            Vector3 tmpPos = Vector3.zero;
            if (_target != null)
            {
                tmpPos = _target.position;
                tmpPos.y += Random.Range(-0.1f, 0.1f);
                tmpPos.x += Random.Range(-0.1f, 0.1f);
            }
            else
            {
                tmpPos = transform.position;
                tmpPos.y += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.y;
                tmpPos.x += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.x;
            }
            // At criticalChance 100 or more the critical gas is always chosen; below 100 it is
            // chosen only when the roll is at most criticalChance and criticalChance is positive.
            // Without explosionCriticalBonus, every branch uses explosionBonus.
            if (valueDetail.criticalChance < 100)
            {
                if (_tmpTyLeCritical <= valueDetail.criticalChance && valueDetail.criticalChance > 0f)
                {
                    if (explosionCriticalBonus != null)
                    {
                        GamePlayManager.instance.explosionManager.CreatePoisonGas(explosionCriticalBonus,
                                                         tmpPos, 
                                                         basicRadiusToxicSmoke,
                                                         this);
                    }
                    else
                    {
                        GamePlayManager.instance.explosionManager.CreatePoisonGas(explosionBonus,
                                                         tmpPos,
                                                         basicRadiusToxicSmoke,
                                                         this);
                    }
                }
                else
                {
                    GamePlayManager.instance.explosionManager.CreatePoisonGas(explosionBonus,
                                                     tmpPos,
                                                     basicRadiusToxicSmoke,
                                                     this);
                }
            }
            else
            {
                if (explosionCriticalBonus != null)
                {
                    GamePlayManager.instance.explosionManager.CreatePoisonGas(explosionCriticalBonus,
                                                     tmpPos,
                                                     basicRadiusToxicSmoke,
                                                     this);
                }
                else
                {
                    GamePlayManager.instance.explosionManager.CreatePoisonGas(explosionBonus,
                                                     tmpPos,
                                                     basicRadiusToxicSmoke,
                                                     this);
                }
            }
        }
    }
}
