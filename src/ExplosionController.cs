/*
 * Base class for pooled explosions in the "Explosions" pool. Install marks the object ready.
 * SetUpExplode switches to the explode state once, plays a sound and can start a timer that
 * despawns the object. Calling SetUpExplode before Install despawns the object instead. On
 * despawn, ResetData clears the state so the pooled instance can be used again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class ExplosionController : MonoBehaviour
{
    public enum State : int
    {
        none,
        explode
    }

    /// <summary>
    /// Not serialized, so it begins at none on each instance and ResetData sets it back to none.
    /// </summary>
    [System.NonSerialized] public State state;
    public AudioClip soundSfx;
    public BulletInfo info;

    public bool autoDestroy;
    public float timeToSelfDestruction;

    protected bool isInstalled;

    public virtual void ResetData()
    {
        state = State.none;
        info.ResetData();
        isInstalled = false;
    }

    public virtual void Install()
    {
        if (!isInstalled)
        {
            isInstalled = true;
        }
    }

    public virtual void SetUpExplode()
    {
        // Without an Install first, the explosion is removed at once instead of going off.
        if (!isInstalled)
        {
            SelfDestruction();
            return;
        }

        if (state != State.explode)
        {
            state = State.explode;
            
            if (soundSfx == null)
            {
                // An unset sound falls back to the bomb explosion clip. The field keeps that clip
                // afterwards.
                soundSfx = DataAudioList.Instance.listAudioInGamePlay.explosionBomb;
            }

            AudioManager.PlaySound(soundSfx, 1f);

            if(autoDestroy)
            {
                StartCoroutine(DoActionAutoDestroy());
            }
        }
    }

    private IEnumerator DoActionAutoDestroy()
    {
        yield return Yielders.Get(timeToSelfDestruction);
        SelfDestruction();
    }

    public virtual void SetUpMove(Vector3 _destination, float _speed)
    {
    }

    public virtual void SelfDestruction()
    {
        // An inactive object is treated as already despawned, so a second call does not despawn it
        // twice.
        if (!gameObject.activeSelf)
        {
            return;
        }

        PoolManager.Pools["Explosions"].Despawn(gameObject.transform);
    }

    protected void OnSpawned()
    {
    }

    /// <summary>
    /// PoolManager's despawn message handler. It makes each reused instance start from none with
    /// cleared info.
    /// </summary>
    protected void OnDespawned()
    {
        ResetData();
    }
}
