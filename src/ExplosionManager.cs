/*
 * Spawns explosions and poison gas into the "Explosions" pool. When no parent is given, it parents
 * them under this manager. Every method calls Install before SetUpExplode, because SetUpExplode
 * despawns an object that has not been installed. Bullet or launcher data is copied into the
 * explosion's info, and a bullet's explosion sound is set, before SetUpExplode plays that sound.
 */
using UnityEngine;
using DG.Tweening;

public class ExplosionManager : MonoBehaviour
{
    public void CreatePoisonGas(GameObject _poisonGasPrefab, Vector3 _pos, float _radius, BulletInfo _bulletInfo = null, Transform _parent = null)
    {
        if (_poisonGasPrefab != null)
        {
            GameObject go = PathologicalGames.PoolManager.Pools["Explosions"].Spawn(_poisonGasPrefab.transform, _pos, Quaternion.identity, (_parent != null) ? _parent : transform).gameObject;
            PoisonGasController _poisonGas = go.GetComponent<PoisonGasController>();
            // Install comes before SetRadius and SetUpExplode. For a fire-hole type controller,
            // this order also activates the object before it grows.
            _poisonGas.Install();

            if (_poisonGas.info != null && _bulletInfo != null)
            {
                _poisonGas.info.Init(_bulletInfo);
            }

            // Sets the size the gas grows to. The radius must be set before SetUpExplode starts
            // the growth.
            _poisonGas.SetRadius(_radius);
            _poisonGas.SetUpExplode();
        }
    }

    public void CreateExplosionByLauncher(ExplosionLauncherController _launcher, GameObject _explosionPrefab, Vector3 _pos, Vector3 _des, Transform _parent = null)
    {
        if(_explosionPrefab == null)
        {
            return;
        }

        GameObject go = PathologicalGames.PoolManager.Pools["Explosions"].Spawn(_explosionPrefab.transform, _pos, Quaternion.identity, (_parent != null) ? _parent : transform).gameObject;
        ExplosionController _explosion = go.GetComponent<ExplosionController>();
        _explosion.Install();

        // Launcher explosions can pass through targets and do not explode again. Their critical
        // roll, from 0 to 99, is stored before the explosion starts.
        if (_explosion.info != null)
        {
            _explosion.info.Init(_launcher);
            _explosion.info.canPenetrated = true;
            _explosion.info.canExplode = false;
            _explosion.info.hasSetCritical = true;
            _explosion.info._tmpTyLeCritical = Random.Range(0, 100);
            _explosion.info.hasCheckedShotMiss = false;
        }

        _explosion.SetUpExplode();
        // Movement starts after the explosion is set up. The base SetUpMove does nothing, so only
        // subclasses such as ExplosionType02Controller move.
        _explosion.SetUpMove(_des, _launcher.speedOfBullet);
    }

    /// <summary>
    /// Returns the controller so callers can change it after it goes off. Returns null when the
    /// prefab is null.
    /// </summary>
    public ExplosionController CreateExplosionA(GameObject _explosionPrefab, Vector3 _pos, BulletInfo _bulletInfo = null, Transform _parent = null)
    {
        if (_explosionPrefab != null)
        {
            GameObject go = PathologicalGames.PoolManager.Pools["Explosions"].Spawn(_explosionPrefab.transform, _pos, Quaternion.identity, (_parent != null) ? _parent : transform).gameObject;
            ExplosionController _explosion = go.GetComponent<ExplosionController>();
            _explosion.Install();

            if (_explosion.info != null && _bulletInfo != null)
            {
                _explosion.info.Init(_bulletInfo);
                
                if(_bulletInfo.soundExplode != null)
                {
                    // The bullet's own explosion sound replaces the prefab's before SetUpExplode
                    // plays it.
                    _explosion.soundSfx = _bulletInfo.soundExplode;
                }
            }

            _explosion.SetUpExplode();
            return _explosion;
        }

        return null;
    }

    /// <summary>
    /// Same flow as CreateExplosionA, but it takes particle bullet data and returns nothing.
    /// </summary>
    public void CreateExplosionB(GameObject _explosionPrefab, Vector3 _pos, BulletParticleInfo _bulletInfo = null, Transform _parent = null)
    {
        if (_explosionPrefab != null)
        {
            GameObject go = PathologicalGames.PoolManager.Pools["Explosions"].Spawn(_explosionPrefab.transform, _pos, Quaternion.identity, (_parent != null) ? _parent : transform).gameObject;
            ExplosionController _explosion = go.GetComponent<ExplosionController>();
            _explosion.Install();

            if (_explosion.info != null && _bulletInfo != null)
            {
                _explosion.info.Init(_bulletInfo);

                if (_bulletInfo.soundExplode != null)
                {
                    _explosion.soundSfx = _bulletInfo.soundExplode;
                }
            }

            _explosion.SetUpExplode();
        }
    }
}
