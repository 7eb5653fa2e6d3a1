/*
 * Fires single aimed particle shots for the sixth boss. Install turns off automatic emission.
 * StartShoot shows a charge particle, waits 0.4 s, then emits one particle rotated toward the
 * direction. Clearing and gold conversion act directly on the live particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06BulletController : IBossUnderlingController
{
    #region Class Member
    public ParticleSystem particles;
    public ParticleSystem particlesCharge;

    public Action onPlaySfxShot;
    #endregion

    #region Base override methods
    public override void Install(int level, int index)
    {
        base.Install(level, index);

        ParticleSystem.EmissionModule em = particles.emission;
        em.enabled = false;

        em = particlesCharge.emission;
        em.enabled = false;
    }
    #endregion

    #region Custom methods
    public Coroutine StartShoot(Vector2 direction)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Shoot(direction));
    }

    public IEnumerator Shoot(Vector2 direction)
    {
        // The boss moves this shared controller to each shooter; restoring the cached position
        // keeps this shot at its own origin if another shot moves it during the wait.
        Vector3 position = transform.position;
        particlesCharge.Emit(1);
        yield return StartWaitForSeconds(0.4f);

        if (onPlaySfxShot != null)
        {
            onPlaySfxShot();
        }

        transform.position = position;
        float angle = Quaternion.FromToRotation(direction, Vector2.right).eulerAngles.z;
        particles.transform.localEulerAngles = new Vector3(angle, 90, 0);
        particles.Emit(1);
    }

    /// <summary>
    /// Declared with new, so only calls through a Boss06BulletController reference reach this
    /// version; it clears both systems and children.
    /// </summary>
    public new Coroutine StartClearAllBullets()
    {
        particles.Clear(true);
        particlesCharge.Clear(true);
        return null;
    }

    public new void StartChangeBulletIntoGold(AlchemyBangController alchemyBangController)
    {
        if(particles.particleCount > 0)
        {
            ParticleSystem.Particle[] listParticle = new ParticleSystem.Particle[particles.particleCount];
            // Copies the live particles so each one's position can become gold before the system
            // is cleared.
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
