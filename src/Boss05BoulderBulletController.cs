/*
 * Fires the fifth boss's boulder bullets as particles, with playback sped up by level and
 * automatic emission turned off so only StartShoot emits. Bullets can be cleared or turned into
 * gold at each particle's position.
 */
using UnityEngine;

public class Boss05BoulderBulletController : IBossUnderlingController
{
	public ParticleSystem particles;
	public float atkRatePerLevel;

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		// With atkRatePerLevel 0.2, level 2 plays particles at 1.4 times normal speed.
		particles.playbackSpeed = 1 + atkRatePerLevel * level;
		ParticleSystem.EmissionModule emissionModule = particles.emission;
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
			// get all particles;
			ParticleSystem.Particle[] arrayParticles = new ParticleSystem.Particle[particles.particleCount];
			particles.GetParticles(arrayParticles);
			for (int i = 0; i < arrayParticles.Length; i++)
			{
				alchemyBangController.TransformBulletToGold(arrayParticles[i].position);
			}
		}
		StartClearAllBullets();
	}

	public Coroutine StartShoot(int amount)
	{
		// Spreads the shots evenly around a full circle: amount 8 puts them 45 degrees apart, at
		// 0, 45, up to 315. An amount of 0 emits nothing.
		float angularRange = 360f / amount;
		Vector3 localEulerAngles = particles.transform.localEulerAngles;
		for (int i = 0; i < amount; i++)
		{
			// Only the X angle changes; the Y and Z angles keep their current values.
			localEulerAngles.x = i * angularRange;
			particles.transform.localEulerAngles = localEulerAngles;

			particles.Emit(1);
		}
		return null;
	}
}
