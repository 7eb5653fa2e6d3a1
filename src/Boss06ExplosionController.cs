/*
 * Holds the burst particles left when a sixth-boss form is destroyed. Emission is manual and
 * collision is on. Skills or alchemy can clear the particles or turn them into gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06ExplosionController : IBossUnderlingController 
{
    #region Class Member

    public ParticleSystem particles;

    #endregion

    #region Base override methods
    public override void Install(int level, int index)
    {
        base.Install(level, index);

        ParticleSystem.EmissionModule em = particles.emission;
        // With emission off, particles appear only through Emit. Collision stays on until
        // StartClearAllBullets turns it off, and in this class only Install turns it back on.
        em.enabled = false;
        ParticleSystem.CollisionModule col = particles.collision;
        col.enabled = true;
    }

    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        base.SetUpHit(_bulletInfo, _posOfHit);

        // A Skill-tagged hit on any particle wipes the whole system, children included.
        if(_bulletInfo.CompareTag("Skill"))
        {
            particles.Clear(true);
        }
    }
    #endregion

    #region Custom
    public Coroutine StartEmit(int amount)
    {
        gameObject.SetActive(true);
        // Emit has no yield before its yield break, so the particles are out by the time
        // StartCoroutine returns.
        return StartCoroutine(Emit(amount));
    }

    public IEnumerator Emit(int amount)
    {
        particles.Emit(amount);
        yield break;
    }

    public new Coroutine StartClearAllBullets()
    {
        ParticleSystem.CollisionModule col = particles.collision;
        col.enabled = false;
        particles.Clear(true);
        return null;
    }

    public new void StartChangeBulletIntoGold(AlchemyBangController alchemyBangController)
    {
        if(particles.particleCount > 0)
        {
            ParticleSystem.Particle[] listParticle = new ParticleSystem.Particle[particles.particleCount];
            // Copies the live particles so each position becomes gold before everything is
            // cleared.
            particles.GetParticles(listParticle);

            for(int i = 0; i < listParticle.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(listParticle[i].position);
            }
        }

        StartClearAllBullets();
    }
    #endregion
}
