/*
 * Fires the fourth boss's blades as particles. One particle system holds the two-blade shots and
 * another holds the rotating blades. Install turns off automatic emission, so particles appear
 * only through the explicit Emit(1) calls in the shoot methods. The boss controller clears these
 * particles, or turns them into gold pickups, through the two bullet-handling methods.
 */
using UnityEngine;
using System.Collections;

public class Boss04GunController : IBossUnderlingController {
    public ParticleSystem particles2Blades;
    public ParticleSystem particlesRotatingBlades;

    public float atkSpeedPerLevel;

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        {
            // Speeds up only the two-blade particles with level: with atkSpeedPerLevel 0.1, level
            // 3 plays at 1.3 times normal speed. The rotating blades keep normal speed.
            particles2Blades.playbackSpeed = atkSpeedPerLevel * level + 1;
            ParticleSystem.EmissionModule emissionModule = particles2Blades.emission;
            emissionModule.enabled = false;
        }

        {
            ParticleSystem.EmissionModule emissionModule = particlesRotatingBlades.emission;
            emissionModule.enabled = false;
        }
    }

    public void StartClearAllBullets()
    {
        particles2Blades.Clear();
        particlesRotatingBlades.Clear();
    }

    public void StartChangeBulletIntoGold(AlchemyBangController alchemyBangController)
    {
        // Each live particle in both systems becomes one gold drop at its current position; all
        // particles are cleared afterwards.
        if(particles2Blades.particleCount > 0)
        {
            // get all particles;
            ParticleSystem.Particle[] arrayParticles = new ParticleSystem.Particle[particles2Blades.particleCount];
            particles2Blades.GetParticles(arrayParticles);
            for (int i = 0; i < arrayParticles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(arrayParticles[i].position);
            }
        }

        if (particlesRotatingBlades.particleCount > 0)
        {
            ParticleSystem.Particle[] arrayParticles = new ParticleSystem.Particle[particlesRotatingBlades.particleCount];
            particlesRotatingBlades.GetParticles(arrayParticles);
            for (int i = 0; i < arrayParticles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(arrayParticles[i].position);
            }
        }
        StartClearAllBullets();
    }

    public Coroutine StartShoot2Blades(Vector2 direction)
    {
        // Activates the gun object before firing.
        gameObject.SetActive(true);
        return StartCoroutine(Shoot2Blades(direction));
    }

    public IEnumerator Shoot2Blades(Vector2 direction)
    {
        // Gives the angle that turns direction onto the right axis; for a downward direction this
        // is 90 degrees. It is written into the X Euler angle while Y stays fixed at 90.
        float angle = Quaternion.FromToRotation(direction, Vector2.right).eulerAngles.z;
        particles2Blades.transform.localEulerAngles = new Vector3(angle, 90, 0);
        particles2Blades.Emit(1);
        yield break;
    }

    public Coroutine StartShootRotatingBlade(Vector2 direction)
    {
        return StartCoroutine(ShootRotatingBlade(direction));
    }

    public IEnumerator ShootRotatingBlade(Vector2 direction)
    {
        // Uses the same angle conversion as Shoot2Blades, on the rotating-blade system.
        float angle = Quaternion.FromToRotation(direction, Vector2.right).eulerAngles.z;
        particlesRotatingBlades.transform.localEulerAngles = new Vector3(angle, 90, 0);
        particlesRotatingBlades.Emit(1);
        yield break;
    }
}
