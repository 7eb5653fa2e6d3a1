/*
 * Fires the boss's bullets as particles from four particle systems. Each shot sets the emitter's
 * local rotation and emits single particles, so aim comes from the X Euler angle with Y fixed at
 * -90. The boss places the gun object before calling, and the sweep pattern moves it between two
 * hand transforms itself. The same systems' live particles can be read back for gold conversion or
 * cleared at once.
 */
using UnityEngine;
using System.Collections;

public class Boss08GunController : IBossUnderlingController
{
    public ParticleSystem particleZigzag;
    public ParticleSystem particleZigzag2;
    public ParticleSystem particleStraightBullet;
    public ParticleSystem particleSpreadBullet;
    public float atkSpeedPerLevel;

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        // Straight bullets play faster as level rises. Example: atkSpeedPerLevel 0.1 at level 3
        // gives 1.3 times speed.
        particleStraightBullet.playbackSpeed = atkSpeedPerLevel * level + 1;
    }

    public void StartClearAllBullets()
    {
        particleStraightBullet.Clear();
        particleSpreadBullet.Clear();
        particleZigzag.Clear();
        particleZigzag2.Clear();
    }

    public void StartChangeBulletIntoGold(AlchemyBangController alchemyBangController)
    {
        // Each system's live particle positions are passed to the alchemy controller before
        // everything is cleared. A count of 0 skips the array work.
        if (particleStraightBullet.particleCount > 0)
        {
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleStraightBullet.particleCount];
            particleStraightBullet.GetParticles(particles);
            for (int i = 0; i < particles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(particles[i].position);
            }
        }
        if (particleSpreadBullet.particleCount > 0)
        {
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSpreadBullet.particleCount];
            particleSpreadBullet.GetParticles(particles);
            for (int i = 0; i < particles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(particles[i].position);
            }
        }
        if (particleZigzag.particleCount > 0)
        {
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleZigzag.particleCount];
            particleZigzag.GetParticles(particles);
            for (int i = 0; i < particles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(particles[i].position);
            }
        }
        if (particleZigzag2.particleCount > 0)
        {
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleZigzag2.particleCount];
            particleZigzag2.GetParticles(particles);
            for (int i = 0; i < particles.Length; i++)
            {
                alchemyBangController.TransformBulletToGold(particles[i].position);
            }
        }
        StartClearAllBullets();
    }

    public Coroutine StartShootZigzagBullet(Vector2 direction)
    {
        gameObject.SetActive(true);
        return StartCoroutine(ShootZigzagBullets(direction));
    }

    public IEnumerator ShootZigzagBullets(Vector2 direction)
    {
        // The angle is measured from the left vector and applied as the X Euler angle. The second
        // zigzag emitter uses the same aim with Z set to 180.
        float angle = Quaternion.FromToRotation(Vector2.left, direction).eulerAngles.z;
        particleZigzag.transform.localEulerAngles = new Vector3(angle, -90f, 0f);
        particleZigzag.Emit(1);

        particleZigzag2.transform.localEulerAngles = new Vector3(angle, -90f, 180f);
        particleZigzag2.Emit(1);
        yield break;
    }

    public Coroutine StartShootSpeadBullets(bool flag, int amount, float speed)
    {
        // The ring spacing is 360 / amount. flag shifts every bullet by half a step. amount 0
        // would divide by zero, but the loop then emits nothing.
        float range = 360f / amount;
        for (int i = 0; i < amount; i++)
        {
            // Shared startSpeed is set before emitting, so the ring's speed also applies to later
            // spread emissions until another caller changes it.
            particleSpreadBullet.startSpeed = speed;
            Vector3 eulerAngle = new Vector3((i + (flag ? 0.5f : 0)) * range, -90f, 0f);
            particleSpreadBullet.transform.localEulerAngles = eulerAngle;
            particleSpreadBullet.Emit(1);
        }
        return null;
    }

    public Coroutine StartShootVortexBullets(float maxAngle, float duration)
    {
        return StartCoroutine(ShootVortexBullets(maxAngle, duration));
    }

    public IEnumerator ShootVortexBullets(float maxAngle, float duration)
    {
        // Six streams 60 degrees apart, offset from the emitter's rotation at the start. The whole
        // fan turns with eased progress toward maxAngle.
        int amount = 6;
        float range = 360f / amount;
        float progress = 0f;
        float delay = 0.3f;
        particleSpreadBullet.startSpeed = 4f;
        Vector3 eulerAngle = particleSpreadBullet.transform.localEulerAngles;
        while (progress < 1)
        {
            // Example: duration 2 and delay 0.3 add 0.15 per volley, so the loop fires 7 volleys
            // (at 0.15 through 1.05) about 0.3 s apart.
            progress += (delay / duration);
            float angle = Mathf.SmoothStep(0f, maxAngle, progress);
            for (int i = 0; i < amount; i++)
            {
                Vector3 eulerAngleF = eulerAngle;
                eulerAngleF.x += i * range + angle;
                particleSpreadBullet.transform.localEulerAngles = eulerAngleF;
                particleSpreadBullet.Emit(1);
            }
            yield return new WaitForSeconds(delay);
        }
    }

    public Coroutine StartShootTrippleBullet(Vector2 direction)
    {
        // One bullet goes along the aim, and two more go 30 degrees to either side of it.
        float angle = Quaternion.FromToRotation(Vector2.left, direction).eulerAngles.z;
        particleStraightBullet.startSpeed = 8f;
        particleStraightBullet.transform.localEulerAngles = new Vector3(angle, -90f, 0);
        particleStraightBullet.Emit(1);
        particleStraightBullet.transform.localEulerAngles = new Vector3(angle + 30f, -90f, 0);
        particleStraightBullet.Emit(1);
        particleStraightBullet.transform.localEulerAngles = new Vector3(angle - 30f, -90f, 180);
        particleStraightBullet.Emit(1);
        return null;
    }

    public Coroutine StartShootSweepBullet(Vector2 direction, Transform transformA, Transform transformB)
    {
        return StartCoroutine(ShootSweepBullet(direction, transformA, transformB));
    }

    public IEnumerator ShootSweepBullet(Vector2 direction, Transform transformA, Transform transformB)
    {
        float progress = 0f;
        float maxAngle = 60f;
        float delay = 0.05f;
        float speed = 12f;
        float duration = 0.8f;
        // Example: delay 0.05 and duration 0.8 add 0.0625 per volley, so each phase fires 16
        // paired volleys.
        float angle = Quaternion.FromToRotation(Vector2.left, direction).eulerAngles.z;
        particleStraightBullet.startSpeed = speed;
        while (progress < 1)
        {
            progress += (delay / duration);
            // In the first phase each hand's stream closes from 60 degrees off the aim to 5
            // degrees. Hand A fires on one side and hand B on the other.
            float angleUsing = Mathf.SmoothStep(maxAngle, 5f, progress);
            // The gun object moves to each hand before its emission.
            transform.position = transformA.position;
            particleStraightBullet.transform.localEulerAngles = new Vector3(angle - angleUsing, -90f, 0f);
            particleStraightBullet.Emit(1);
            transform.position = transformB.position;
            particleStraightBullet.transform.localEulerAngles = new Vector3(angle + angleUsing, -90f, 0f);
            particleStraightBullet.Emit(1);
            yield return new WaitForSeconds(delay);
        }
        progress = 0f;
        while (progress < 1)
        {
            progress += (delay / duration);
            transform.position = transformA.position;
            // The second phase holds both streams 3 degrees off the aim.
            particleStraightBullet.transform.localEulerAngles = new Vector3(angle - 3f, -90f, 0f);
            particleStraightBullet.Emit(1);
            transform.position = transformB.position;
            particleStraightBullet.transform.localEulerAngles = new Vector3(angle + 3f, -90f, 0f);
            particleStraightBullet.Emit(1);
            yield return new WaitForSeconds(delay);
        }
    }

}
