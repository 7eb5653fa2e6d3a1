/*
 * Empty component type that ParticleSystemTrigger instantiates once for each live particle.
 */
using UnityEngine;

public class ParticleTrigger : MonoBehaviour
{
}
