/*
 * Keeps one follower object per live particle. Each frame it creates or destroys followers until
 * their count matches the particle count, then moves each follower to its particle's position.
 * Creation and destruction go through virtual methods that subclasses can override, and disabling
 * the component destroys every follower.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemTrigger : MonoBehaviour
{
    public ParticleSystem particles;
    public ParticleTrigger prefabParticleTrigger;

    private ParticleSystem.Particle[] arrayParticles;
    private List<ParticleTrigger> particleFollowers = new List<ParticleTrigger>();

    public virtual ParticleTrigger CreateParticleFollower()
    {
        return Instantiate(prefabParticleTrigger);
    }

    public virtual void DetroyParticleFollower(ParticleTrigger particleFollower)
    {
        Destroy(particleFollower.gameObject);
    }

    void LateUpdate()
    {
        int _count = 0;
        if (particles != null && particles.particleCount > 0)
        {
            // The buffer only grows; it is reallocated only when the particle count exceeds its
            // current length.
            if (arrayParticles == null || arrayParticles.Length < particles.particleCount)
            {
                arrayParticles = new ParticleSystem.Particle[particles.particleCount];
            }
            // The count that GetParticles returns drives everything below. With no system or no
            // particles the count stays 0, and every follower is removed.
            _count = particles.GetParticles(arrayParticles);
        }

        while (particleFollowers.Count < _count)
        {
            particleFollowers.Add(CreateParticleFollower());
        }

        while (particleFollowers.Count > _count)
        {
            RemoveLastFollower();
        }

        for (int i = 0; i < _count; i++)
        {
            particleFollowers[i].transform.position = arrayParticles[i].position;
        }
    }

    void RemoveLastFollower()
    {
        int _last = particleFollowers.Count - 1;
        // A follower destroyed elsewhere compares equal to null, so it is only dropped from the
        // list and not destroyed a second time.
        if (particleFollowers[_last] != null)
        {
            DetroyParticleFollower(particleFollowers[_last]);
        }
        particleFollowers.RemoveAt(_last);
    }

    void OnDisable()
    {
        while (particleFollowers.Count > 0)
        {
            RemoveLastFollower();
        }
    }
}
