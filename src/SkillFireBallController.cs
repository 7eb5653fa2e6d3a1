/*
 * Skill that fires a host-mounted GunController at a percentage of the host's bullet damage.
 * InitFirst reads the level's damage percent and subscribes to the host's install, shot, power-up
 * and silence events. Install configures the gun and starts two concurrent coroutines: the base
 * pool warm-up, and one that preloads this level's bullet and the explosion prefab named by its
 * BulletInfo. Each shot hook passes straight to the gun once installed, and Awake clears only the
 * install flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillFireBallController : IQuadeviaSkillController
{
    public GunController gun;

    private SkillFireballInfo skillInfo;
    private IMountController host;
    private float percentDamageFromHost;
    private int level;

    private bool isInitFirst = false;

    #region mono

    private void Awake()
    {
        ResetData();
    }

    #endregion mono

    #region function 

    /// <summary>
    /// Clears only the install flag; subscriptions made in InitFirst are kept and isInitFirst stays
    /// true.
    /// </summary>
    public void ResetData()
    {
        isInstalled = false;
    }

    public void InitFirst(SkillFireballInfo _skillInfo, IMountController _host, int _level)
    {
        if (!isInitFirst)
        {
            skillInfo = _skillInfo;
            host = _host;
            level = _level;
            // level is 1-based: level 1 reads levelInfo[0].
            percentDamageFromHost = skillInfo.levelInfo[level - 1].percentDamageFromHost;

            host.onInstallGun += Install;
            host.onShot += SetUpShot;
            host.onCollectItemLevelUp += SetUpHostGetPowerUp;
            host.onBeginSilent += SetUpPauseShot;
            host.onFinishSilent += SetUpResumeShot;
            isInitFirst = true;
        }
    }

    public void Install()
    {
        if (!isInitFirst)
        {
            return;
        }

        if (!isInstalled)
        {
            gun.Install(host.gameObject, level);
            gun.currentElementOfBullet = host.element;
            // Example: host bullet damage 300 at 40 percent gives 120 basic damage.
            gun.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
            // Attack speed is read from skillInfo here, while the damage percent was cached in
            // InitFirst.
            gun.basicAttackSpeed = skillInfo.levelInfo[level-1].atkSpeed;
            gun.SetTempoShotAgain();
            gun.SetInfoAgain();
            CreatePrefabInPoolFirst();
            CreatePrefabInPoolLate();

            isInstalled = true;
        }
    }

    private Coroutine CreatePrefabInPoolLate()
    {
        return StartCoroutine(DoActionCreatePrefabInPoolLate());
    }

    IEnumerator DoActionCreatePrefabInPoolLate()
    {
        // Requires level to fit gunsLevelDetail and the bullet prefab to carry BulletInfo, whose
        // explosionBonus supplies the second prefab.
        GameObject _bulletPrefab = gun.gunValueDetail.gunsLevelDetail[level - 1].bulletPrefab;
        BulletInfo _tmpBulletInfo = _bulletPrefab.GetComponent<BulletInfo>();
        GameObject _explosionPrefab = _tmpBulletInfo.explosionBonus;

        PathologicalGames.PrefabPool _tmpPrefabPoolFireBall;

        _tmpPrefabPoolFireBall = PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(_bulletPrefab);
        if (_tmpPrefabPoolFireBall == null)
        {
            _tmpPrefabPoolFireBall = new PathologicalGames.PrefabPool(_bulletPrefab.transform);
            // Two instances are preloaded, one per frame, followed by a 2/60 s wait.
            _tmpPrefabPoolFireBall.preloadAmount = 2;
            _tmpPrefabPoolFireBall.preloadTime = true;
            _tmpPrefabPoolFireBall.preloadFrames = _tmpPrefabPoolFireBall.preloadAmount;
            PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(_tmpPrefabPoolFireBall);
            yield return new WaitForSeconds(_tmpPrefabPoolFireBall.preloadAmount * 1f / 60f);
        }

        PathologicalGames.PrefabPool _tmpPrefabPoolExplosion;

        // Checked even when the bullet pool already existed, so each pool is created
        // independently.
        _tmpPrefabPoolExplosion = PathologicalGames.PoolManager.Pools["Explosions"].GetPrefabPool(_explosionPrefab);
        if (_tmpPrefabPoolExplosion == null)
        {
            _tmpPrefabPoolExplosion = new PathologicalGames.PrefabPool(_explosionPrefab.transform);
            _tmpPrefabPoolExplosion.preloadAmount = 2;
            _tmpPrefabPoolExplosion.preloadTime = true;
            _tmpPrefabPoolExplosion.preloadFrames = _tmpPrefabPoolExplosion.preloadAmount;
            PathologicalGames.PoolManager.Pools["Explosions"].CreatePrefabPool(_tmpPrefabPoolExplosion);
            yield return new WaitForSeconds(_tmpPrefabPoolExplosion.preloadAmount * 1f / 60f);
        }
    }

    /// <summary>
    /// Recomputed from the host's current damage, so a host power-up raises this gun's damage in
    /// proportion.
    /// </summary>
    public void SetUpHostGetPowerUp()
    {
        if (!isInstalled) return;
        var tempDamageFromHost = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gun.basicDamage = tempDamageFromHost;
        gun.SetInfoAgain();
    }

    public override void SetUpShot()
    {
        if (!isInstalled) return;
        ((IGunController)gun).SetUpShot(1f);

    }

    public override void SetUpStopShot()
    {
        if (!isInstalled) return;
        gun.SetUpStopShot();
    }

    /// <summary>
    /// Wired in InitFirst to the host's silence start; SetUpResumeShot is wired to its end.
    /// </summary>
    public override void SetUpPauseShot()
    {
        if (!isInstalled) return;
        gun.PauseShot();
    }

    public override void SetUpResumeShot()
    {
        if (!isInstalled) return;
        gun.ResumeShot();
    }

    #endregion function 
}
