/*
 * Fires the fifth boss's aimed bullets as particles, with playback sped up by level.
 * StartShoot3Bullets emits a spread of three particles around an aim direction. Bullets can be
 * cleared, or turned into gold at each particle's position and then cleared.
 */
using System.Collections;
using UnityEngine;

public class Boss05BulletController : IBossUnderlingController
{
	[Header("[Setup]")]
	public float angleRange = 20;
	public float atkSpeedPerLevel;
	public ParticleSystem particles;

	// for bullet
	public int bulletAmount;
	public ParticleSystem.Particle[] arrayParticle;

	public override void Install(int level, int index)
	{
		base.Install(level, index);
		particles.playbackSpeed = atkSpeedPerLevel * level + 1;
		// A fixed buffer of 15 particles, reused by UpdateBulletsPosition.
		arrayParticle = new ParticleSystem.Particle[15];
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

	public Coroutine StartShoot3Bullets(Vector2 direction)
	{
		// Same direction-to-angle conversion as the fourth boss's gun: a downward direction gives
		// 90 degrees.
		float angle = Quaternion.FromToRotation(direction, Vector2.right).eulerAngles.z;
		particles.transform.localEulerAngles = new Vector3(angle, 90, 0);
		particles.Emit(1);

		// The side shots are angleRange degrees to each side of the center; with the default 20
		// and a downward aim, the three shots go at 90, 70 and 110.
		particles.transform.localEulerAngles = new Vector3(angle - angleRange, 90, 0);
		particles.Emit(1);

		particles.transform.localEulerAngles = new Vector3(angle + angleRange, 90, 0);
		particles.Emit(1);
		return null;
	}

	public Coroutine StartShootBullet(Vector2 direction)
	{
		return StartCoroutine(ShootBullet(direction));
	}

	public IEnumerator ShootBullet(Vector2 direction)
	{
		yield return null;
	}

	public Coroutine StartUpdateBulletsPosition()
	{
		return StartCoroutine(UpdateBulletsPosition());
	}

	public IEnumerator UpdateBulletsPosition()
	{
		// GetParticles copies at most the buffer's 15 particles and returns how many it copied.
		int currentAmount = particles.GetParticles(arrayParticle);
		yield return null;
	}
}
