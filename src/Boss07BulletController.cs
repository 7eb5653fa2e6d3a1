/*
 * Fires boss bullets as particles from one ParticleSystem. Install scales playback speed with
 * level and turns off automatic emission, so bullets appear only through StartShoot, which emits
 * one particle per evenly spaced angle. StartChangeBulletIntoGold passes each live particle's
 * position to an AlchemyBangController and then clears all particles.
 */
using UnityEngine;

public class Boss07BulletController : IBossUnderlingController 
{
    public ParticleSystem particles;

    public float atkRatePerLevel;

    // ---------------------------------------------

    public override void Install(int level, int index)
    {
        base.Install(level, index);

        particles.playbackSpeed = 1 + (atkRatePerLevel * level);

        var emissionModule = particles.emission;
        emissionModule.enabled = false;
    }

    public Coroutine StartClearAllBullets()
    {
        particles.Clear(true);

        return null;
    }

    public void StartChangeBulletIntoGold(AlchemyBangController alchemyBangController)
    {
        if (particles.particleCount > 0)
        {
            var array = new ParticleSystem.Particle[particles.particleCount];
            particles.GetParticles(array);
            for (int i = 0; i < array.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(array[i].position);
            }
        }
        StartClearAllBullets();
    }

    public Coroutine StartShoot(int amount)
    {
        // Spacing in degrees: an amount of 8 gives 45, so particles go out at x angles 0, 45, and
        // so on up to 315. An amount of 0 yields infinity, but then the loop does not run.
        var divideIntoAmount = 360f / amount;
        var emitDirection = particles.transform.localEulerAngles;

        for (int j = 0; j < amount; j++)
        {
            emitDirection.x = j * divideIntoAmount;
            particles.transform.localEulerAngles = emitDirection;

            particles.Emit(1);
        }

        return null;
    }
}
