/*
 * Runs a pooled dark-hole blast in two stages: an aura that pulls targets, then an explosion.
 * Awake stores the starting collider radii. Install hides both stage objects. SetUpExplode starts
 * the DoActionExplode coroutine once per spawn. That coroutine shows the aura, turns on the magnet
 * in gravityInfo and waits on it, then shows the explosion, calls onFinished once and returns the
 * object to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage's trigger circle and its particles. SetRadius keeps the particle scale equal to the
/// collider radius.
/// </summary>
[Serializable]
public class DarkHoleAuraDetail
{
    public GameObject myObject;
    public CircleCollider2D darkHoleCollider;
    public ParticleSystem darkHoleAura;
    public ParticleScaler particleDarkHoleAura;
    private float basicRadiusCollider;

    public void BackUpDetail()
    {
        basicRadiusCollider = darkHoleCollider.radius;
    }

    public void SetRadius(float _radius)
    {
        darkHoleCollider.radius = _radius;
        // Reads the radius back from the collider, so the particle scale always matches what the
        // collider holds.
        particleDarkHoleAura.particleScale = darkHoleCollider.radius;
    }
}

[Serializable]
public class ExplosionOfDarkHoleDetail
{
    public GameObject myObject;
    public CircleCollider2D explosionCollider;
    public ParticleScaler particleScalerOfExplosion;
    private float basicRadiusCollider;

    public void BackUpDetail()
    {
        basicRadiusCollider = explosionCollider.radius;
    }

    public void SetRadius(float _radius)
    {
        explosionCollider.radius = _radius;
        particleScalerOfExplosion.particleScale = explosionCollider.radius;
    }
}

public class DarkHoleController : ExplosionController
{
    public DarkHoleAuraDetail darkHoleAuraDetail;
    public ExplosionOfDarkHoleDetail explosionOfDarkHoleDetail;
    public GravityInfo gravityInfo;

    public Action onFinished;

    void Awake()
    {
        // Runs once per instance, before any SetRadius call, so the stored radii are the prefab's
        // values.
        darkHoleAuraDetail.BackUpDetail();
        explosionOfDarkHoleDetail.BackUpDetail();
    }

    public override void ResetData()
    {
        base.ResetData();

        onFinished = null;
        gravityInfo.ResetData();
    }

    public override void Install()
    {
        base.Install();

        // Both stages start hidden after each Install. DoActionExplode reveals them one at a time.
        explosionOfDarkHoleDetail.myObject.SetActive(false);
        darkHoleAuraDetail.myObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the base behaviour completely. There is no fallback sound and no autoDestroy timer
    /// here. The coroutine decides when the object is destroyed.
    /// </summary>
    public override void SetUpExplode()
    {
        if (!isInstalled)
        {
            SelfDestruction();
            return;
        }

        // The state check means a second call during the same spawn does nothing.
        if (state != State.explode)
        {
            state = State.explode;
            gravityInfo.canMagnet = true;
            StartCoroutine(DoActionExplode());
        }
    }

    private IEnumerator DoActionExplode()
    {
        darkHoleAuraDetail.myObject.SetActive(true);

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.darkHole, 1f);
        // Waits on whatever SetMagnet returns before the pull is switched off, so the magnet phase
        // lasts as long as that routine runs.
        yield return gravityInfo.SetMagnet();

        yield return Yielders.Get(0.1f);

        // Pulling stops about 0.1 s after the magnet routine ends, before the explosion stage
        // appears.
        gravityInfo.canMagnet = false;

        explosionOfDarkHoleDetail.myObject.SetActive(true);

        if (soundSfx != null)
        {
            AudioManager.PlaySound(soundSfx, 1f);
        }

        yield return Yielders.Get(0.3f);

        if (onFinished != null)
        {
            onFinished();
            // Cleared after the call so the callback fires at most once per spawn.
            onFinished = null;
        }

        SelfDestruction();
    }
}
