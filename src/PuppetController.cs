/*
 * Runs a temporary player-side object with three stages. Install registers it as
 * playerManager.puppet under the player manager. SetUpMove grows it from 0.2 to full scale while
 * tweening it to a destination. It then self-destructs after timeToSelfDestruction. While
 * installed, its triggers react to enemies, enemy bullets and explosions. On self-destruction it
 * plays sound and effects, fires an optional final explosion and the callback, clears the
 * registration and despawns into the "Effects" pool. Install must come before SetUpMove, since
 * every handler returns early until isInstalled is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class PuppetController : MonoBehaviour
{
    public GameObject effHitPrefab;
    public AudioClip sfxHit;
    public GameObject effDiePrefab;
    public AudioClip sfxDie;

    public System.Action callbackDestroy;

    /// <summary>
    /// Filled from the launcher in Install and passed unchanged to CreateExplosionA when the puppet
    /// dies.
    /// </summary>
    public BulletInfo finalExplosionInfo; // nổ khi puppet bị tiêu diệt
    /// <summary>
    /// Null means no explosion on death; ResetData clears it so a reused puppet does not inherit
    /// the last launcher's prefab.
    /// </summary>
    private GameObject explosionPrefab;

    private float timeToSelfDestruction;
    private bool isInstalled = false;

    private void Awake()
    {
        // Starts small so the scale tween in SetUpMove visibly grows it to full size.
        this.transform.localScale = new Vector3(0.2f, 0.2f, 1);
    }
    public void ResetData()
    {
        isInstalled = false;
        callbackDestroy = null;
        this.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        explosionPrefab = null;
    }
    /// <summary>
    /// Later calls are ignored until ResetData clears isInstalled on despawn; a newly installed
    /// puppet replaces whatever playerManager.puppet held.
    /// </summary>
    public void Install(float _timeToSelfDestruction, ExplosionLauncherController _finalExplosion = null)
    {
        if (!isInstalled)
        {
            timeToSelfDestruction = _timeToSelfDestruction;

            if (_finalExplosion != null)
            {
                finalExplosionInfo.Init(_finalExplosion);
                explosionPrefab = _finalExplosion.currentBulletPrefab;
            }

            this.transform.SetParent(GamePlayManager.instance.playerManager.transform);

            GamePlayManager.instance.playerManager.puppet = this;
            isInstalled = true;
        }
    }

    public void SetUpMove(Vector3 _des, LeanTweenType _tweenType = LeanTweenType.notUsed)
    {
        if (!isInstalled) return;
        LeanTween.scale(this.gameObject, new Vector3(1, 1, 1), 0.5f);
        // The self-destruct timer starts only when the move finishes, so lifetime is 0.5 s plus
        // timeToSelfDestruction; for example, 3 gives 3.5 s.
        LeanTween.move(this.gameObject, _des, 0.5f).setOnComplete(()=> 
        {
            WaitToSelfDestruction();
        }).setEase(_tweenType);
    }

    public Coroutine WaitToSelfDestruction()
    {
        return StartCoroutine(DoActionWaitToSelfDestruction());
    }
    IEnumerator DoActionWaitToSelfDestruction()
    {
        yield return Yielders.Get(timeToSelfDestruction);
        SelfDestruction();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isInstalled) return;

        if (other.CompareTag("Enemy"))
        {
            AudioManager.PlaySound(sfxHit);
            if (effHitPrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effHitPrefab, transform.position);
            }
        }
        else if (other.CompareTag("BulletOfEnemy"))
        {
            // The hit collider is on a child, so the bullet components are read from its parent
            // object.
            GameObject bulletGameObject = other.transform.parent.gameObject;
            BulletInfo b = bulletGameObject.GetComponent<BulletInfo>();
            BulletController bInfo = bulletGameObject.gameObject.GetComponent<BulletController>();
            if (b != null)
            {
                // Bubble bullets attach to the puppet instead of being destroyed; every other
                // enemy bullet shows its hit effect and self-destructs. bInfo is only used here
                // and must exist on non-bubble bullets.
                if (b.style == BulletInfo.BulletStyle.bubble)
                {
                    BubbleController bubbleController = bulletGameObject.gameObject.GetComponent<BubbleController>();
                    bubbleController.SetUpJoin(gameObject, null);
                }
                else
                {
                    b.AddEffectHit(null);
                    bInfo.SelfDestruction();
                }
            }
        }
        else if (other.CompareTag("Explosion"))
        {
            // An explosion only spawns its hit effect at the puppet; nothing here damages or
            // removes the puppet.
            GameObject bulletGameObject = other.transform.parent.gameObject;
            BulletInfo b = bulletGameObject.GetComponent<BulletInfo>();

            b.AddEffectHit(this.transform);
        }
    }
    private void OnParticleCollision(GameObject other)
    {
        if (!isInstalled) return;

        // Only Enemy particles create a hit effect, without a sound; enemy bullet particles pass
        // through the outer check and do nothing further.
        if (other.CompareTag("BulletOfEnemy") || other.CompareTag("Enemy"))
        {
            if (other.CompareTag("Enemy"))
            {
                if (effHitPrefab != null)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effHitPrefab, transform.position);
                }
            }
        }
    }

    public virtual void SelfDestruction()
    {
        // Returns early once the object is inactive, so a second call after despawn does no work.
        if (!gameObject.activeSelf) return;

        AudioManager.PlaySound(sfxDie);
        if (effDiePrefab != null)
        {
            GamePlayManager.instance.effectManager.CreateEffect(effDiePrefab, transform.position);
        }
        if (explosionPrefab != null)
        {
            GamePlayManager.instance.explosionManager.CreateExplosionA(explosionPrefab, transform.position, finalExplosionInfo);
        }
        if (callbackDestroy != null)
        {
            callbackDestroy();
        }
        // Clears the registration made in Install before the object returns to the pool.
        GamePlayManager.instance.playerManager.puppet = null;
        // Always despawns into "Effects"; OnDespawned then runs ResetData.
        PoolManager.Pools["Effects"].Despawn(gameObject.transform);
    }
    protected void OnSpawned()
    {

    }
    protected void OnDespawned()
    {
        ResetData();
    }
}
