/*
 * Fires a quick series of player bullets when the skill is used. Install records the host, bullet
 * level, damage and wave count, then preloads a prefab pool in the "BulletsOfPlayer" pool. Each
 * SetUpShot starts a coroutine that spawns numWavePerShot bullets, delay seconds apart. Each
 * bullet gets the host's element and this damage, lands at a random spot within ±posRange, and
 * faces the other way from the one before. After the last wave, SetUpStopShot invokes onFinished
 * once and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class SkillWindSlashsController : IQuadeviaSkillController
{
    public List<BulletPrefab> bulletPrefabs;

    private IMountController host;
    private int lvBullet;
    private int numWavePerShot;
    private float damagePerhit;

    public float delay = 0.1f;
    public Vector2 posRange = new Vector2(1, 1);

    public AudioClip sfx { get { return DataAudioList.Instance.listAudioInGamePlay.usingSkillWindSlashs; } }

    public void Install(IMountController _host, int _lvBullet, float _damagePerHit, float _cooldown, int _numWavePerShot)
    {
        if (isInstalled) return;

        host = _host;
        lvBullet = _lvBullet;
        damagePerhit = _damagePerHit;
        numWavePerShot = _numWavePerShot;
        CreatePrefabInPoolFirst();
        CreatePrefabInPoolLate();
        isInstalled = true;
    }

    Coroutine CreatePrefabInPoolLate()
    {
        return StartCoroutine(DoActionCreatePrefabInPoolLate());
    }
    /// <summary>
    /// Creates the pool only if none exists for this prefab, preloading one instance per wave over
    /// that many frames; the wait of amount/60 s matches those frames at 60 fps.
    /// </summary>
    IEnumerator DoActionCreatePrefabInPoolLate()
    {
        Transform _bulletPrefab = GetCurrentBulletPrefab();
        PrefabPool _tmpPrefabPoolBearScratch = PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(_bulletPrefab);
        if (_tmpPrefabPoolBearScratch == null)
        {
            _tmpPrefabPoolBearScratch = new PrefabPool(_bulletPrefab);
            _tmpPrefabPoolBearScratch.preloadAmount = numWavePerShot;
            _tmpPrefabPoolBearScratch.preloadTime = true;
            _tmpPrefabPoolBearScratch.preloadFrames = _tmpPrefabPoolBearScratch.preloadAmount;
            PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(_tmpPrefabPoolBearScratch);
            yield return new WaitForSeconds(_tmpPrefabPoolBearScratch.preloadAmount * 1f / 60f);
        }
    }

    public override void SetUpShot()
    {
        if (!isInstalled) return;

        StartCoroutine(Shot());
    }


    public Transform GetCurrentBulletPrefab()
    {
        // lvBullet is 1-based and must lie between 1 and bulletPrefabs.Count.
        BulletInfo _bulletPrefab = bulletPrefabs[lvBullet - 1].prefab;
        return _bulletPrefab.transform;
    }

    IEnumerator Shot()
    {
        int numberOfWave = 0;
        while (numberOfWave < numWavePerShot)
        {
            // A missing host ends the burst at once, so SetUpStopShot and onFinished are skipped.
            if (host == null) yield break;

            BulletInfo _bulletPrefab = bulletPrefabs[lvBullet - 1].prefab;
            BulletInfo bullet = PoolManager.Pools["BulletsOfPlayer"].Spawn(_bulletPrefab.transform).GetComponent<BulletInfo>();
            // Activates the spawned bullet explicitly before its values are set.
            bullet.gameObject.SetActive(true);
            bullet.valueDetail.damageBasic = damagePerhit;
            bullet.valueDetail.element = host.element;
            bullet.whoShot = host.gameObject;
            bullet.whichGun = gameObject;

            // The random x and y stay within ±posRange; z steps 0, -1, -2 and so on per wave.
            bullet.transform.position = new Vector3(Random.Range(-posRange.x, posRange.x), Random.Range(-posRange.y, posRange.y), -numberOfWave);
            bullet.transform.eulerAngles = new Vector3(0, (numberOfWave % 2) * 180, 0);


            AudioManager.PlaySound(sfx);

            numberOfWave++;
            // Total burst time is numWavePerShot × delay; for example, 5 waves at 0.1 s take 0.5
            // s.
            yield return Yielders.Get(delay);
        }

        SetUpStopShot();
        yield return null;
    }

    public override void SetUpStopShot()
    {
        if (!isInstalled) return;

        if (onFinished != null)
        {
            onFinished();
            onFinished = null;
        }
    }
}
