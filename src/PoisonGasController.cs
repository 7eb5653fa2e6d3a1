/*
 * A poison cloud explosion. When SetUpExplode runs on an installed instance, it emits particles at
 * 30 per second and keeps its circle trigger on for timeDuration seconds. Enemies that enter the
 * trigger are poisoned, and enemies that leave are told so. At the end it turns off the trigger
 * and fires onFinished once. It then stops emission and waits one particle lifetime before calling
 * SelfDestruction. SetRadius keeps the particle shape and the collider the same size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisonGasController : ExplosionController
{
    [SpaceAttribute(10)]
    public ParticleSystem myParticleSystem;
    public CircleCollider2D myCollider;
    public float timeDuration;

    public System.Action onFinished;

    private List<IEnemyController> enemies;

    public override void ResetData()
    {
        base.ResetData();
        onFinished = null;
        // DoActionExplode disables the collider at the end, so it is turned back on here for the
        // next use.
        myCollider.enabled = true;
    }

    public void SetRadius(float _radius)
    {
        var _radiusS = myParticleSystem.shape;
        _radiusS.radius = _radius;
        myCollider.radius = _radius;
    }

    public override void SetUpExplode()
    {
        // If not installed, the gas removes itself without exploding.
        if (!isInstalled)
        {
            SelfDestruction();
            return;
        }
        // The state check stops a second call from restarting emission or starting another
        // coroutine.
        if (state != State.explode)
        {
            state = State.explode;
            ParticleSystem.EmissionModule emission = myParticleSystem.emission;
            var rate = new ParticleSystem.MinMaxCurve(30f);
            emission.rate = rate;
            if (soundSfx != null)
            {
                AudioManager.PlaySound(soundSfx, 1f);
            }
            StartCoroutine(DoActionExplode());
        }
    }

    IEnumerator DoActionExplode()
    {
        float _tmpTime = 0;
        // The loop also ends early if state is moved away from explode.
        while (state == State.explode && _tmpTime < timeDuration)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;
        }
        myCollider.enabled = false;
        if (onFinished != null)
        {
            onFinished();
            // Clearing the callback makes it fire at most once per explosion.
            onFinished = null;
        }
        ParticleSystem.EmissionModule emission = myParticleSystem.emission;
        var rate = new ParticleSystem.MinMaxCurve(0);
        emission.rate = rate;
        // Waiting one start lifetime lets particles already emitted finish before removal.
        yield return Yielders.Get(myParticleSystem.startLifetime);
        SelfDestruction();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Enemy")) return;
        var _tmpEnemyController = other.transform.GetComponentInParent<IEnemyController>();
        // Poison time and damage come from info.valueDetail; this gas is passed as the source.
        _tmpEnemyController.SetUpPoison(this, info.valueDetail.timePoison, info.valueDetail.damagePoison);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("Enemy")) return;
        var _tmpEnemyController = other.transform.GetComponentInParent<IEnemyController>();
        _tmpEnemyController.SetUpOutOfPoisonGas(this);
    }
}
