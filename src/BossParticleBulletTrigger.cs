/*
 * Supplies particle trigger followers from the PoolManager pool named "Bosses" and returns them to
 * it, so that pool must exist before these particles fire.
 */
using UnityEngine;
using PathologicalGames;

public class BossParticleBulletTrigger : ParticleSystemTrigger
{
    public override ParticleTrigger CreateParticleFollower()
    {
        ParticleTrigger particleFollower = PoolManager.Pools["Bosses"].Spawn(prefabParticleTrigger.transform).GetComponent<ParticleTrigger>();
        return particleFollower;
    }
    public override void DetroyParticleFollower(ParticleTrigger particleFollower)
    {
        PoolManager.Pools["Bosses"].Despawn(particleFollower.transform);
    }
}
