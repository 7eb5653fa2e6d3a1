/*
 * Returns a pooled visual effect to the PoolManager pool it came from: "EffectsOfEnemy" when
 * isEffectPoolOfEnemy is set, otherwise "Effects". If the effect is no longer under its pool's
 * GamePlayManager container, it is reparented there as it despawns. DoActionAutoDestroy is a
 * coroutine the caller must start; it waits selfDestructionTime and then despawns. ResetData is an
 * empty hook for subclasses, run once in Awake and again on every despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class EffectController : MonoBehaviour
{
    public bool autoDestroy = false;
    public float selfDestructionTime = 0.5f;

    public bool isEffectPoolOfEnemy { get; set; }

    // Use this for initialization
    void Awake()
    {
        ResetData();
    }

    public virtual void ResetData()
    {

    }

    public virtual void SelfDestruction()
    {
        // transform.parent must not be null here, because Equals is called on it directly.
        if (!isEffectPoolOfEnemy)
        {
            if (!gameObject.transform.parent.Equals(GamePlayManager.instance.effectManager.transform))
            {
                // Passing the container as the parent puts the instance back under the container
                // as it is despawned.
                PoolManager.Pools["Effects"].Despawn(gameObject.transform, GamePlayManager.instance.effectManager.transform);
            }
            else
            {
                PoolManager.Pools["Effects"].Despawn(gameObject.transform);
            }
        }
        else
        {
            if (!gameObject.transform.parent.Equals(GamePlayManager.instance.poolEffectsOfEnemy.transform))
            {
                PoolManager.Pools["EffectsOfEnemy"].Despawn(gameObject.transform, GamePlayManager.instance.poolEffectsOfEnemy.transform);
            }
            else
            {
                PoolManager.Pools["EffectsOfEnemy"].Despawn(gameObject.transform);
            }
        }
    }

    public IEnumerator DoActionAutoDestroy()
    {
        yield return Yielders.Get(selfDestructionTime);
        SelfDestruction();
    }

    void OnSpawned()
    {
    }
    /// <summary>
    /// The pool calls this on despawn, so a reused instance starts from reset state.
    /// </summary>
    void OnDespawned()
    {
        ResetData();
    }
}
