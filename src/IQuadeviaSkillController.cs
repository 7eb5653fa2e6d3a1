/*
 * Base class for skill components that warms up object pools and gives subclasses four shot hooks,
 * which do nothing here. CreatePrefabInPoolFirst starts one coroutine that walks
 * listPrefabNeedToCreateInPool in order and maps each entry's type to a named PoolManager pool.
 * For each prefab it either creates a new prefab pool with a timed preload, or grows an existing
 * one by spawning and despawning copies one at a time. isInstalled is shared with subclasses,
 * which set it and use it to gate their hooks, and onFinished is a callback slot that subclasses
 * invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IQuadeviaSkillController : MonoBehaviour
{
    /// <summary>
    /// Entries whose type matches none of the three cases in the warm-up switch are skipped.
    /// </summary>
    public List<PrefabOfNeedToCreateInPool> listPrefabNeedToCreateInPool;
    public float cooldown;

    protected bool isInstalled = false;

    public Action onFinished;

    #region virtual function

    public virtual void SetUpShot() { }
    public virtual void SetUpStopShot() { }
    public virtual void SetUpPauseShot() { }
    public virtual void SetUpResumeShot() { }

    /// <summary>
    /// Returns null instead of a coroutine when the list is null or empty; otherwise returns the
    /// running warm-up.
    /// </summary>
    public virtual Coroutine CreatePrefabInPoolFirst()
    {
        if (listPrefabNeedToCreateInPool == null || listPrefabNeedToCreateInPool.Count == 0)
        {
            return null;
        }

        return StartCoroutine(DoActionCreatePrefabInPoolFirst());
    }

    IEnumerator DoActionCreatePrefabInPoolFirst()
    {
        string _poolName = string.Empty;
        PathologicalGames.PrefabPool _tmpPrefabPool = null;
        for (int i = 0; i < listPrefabNeedToCreateInPool.Count; i++)
        {
            // Reset for each entry so an unmapped type cannot reuse the previous entry's pool
            // name.
            _poolName = string.Empty;
            switch (listPrefabNeedToCreateInPool[i].myType)
            {
                case PrefabOfNeedToCreateInPool.Type.Bullet:
                    _poolName = "BulletsOfPlayer";
                    break;
                case PrefabOfNeedToCreateInPool.Type.Effect:
                    _poolName = "Effects";
                    break;
                case PrefabOfNeedToCreateInPool.Type.Explosion:
                    _poolName = "Explosions";
                    break;
            }

            if (!string.IsNullOrEmpty(_poolName))
            {
                GameObject _tmpGameObject = listPrefabNeedToCreateInPool[i].prefab;
                // The named pool is only looked up here; at most the per-prefab pool inside it
                // gets created.
                _tmpPrefabPool = PathologicalGames.PoolManager.Pools[_poolName].GetPrefabPool(_tmpGameObject);
                if (_tmpPrefabPool == null)
                {
                    _tmpPrefabPool = new PathologicalGames.PrefabPool(_tmpGameObject.transform);
                    _tmpPrefabPool.preloadAmount = listPrefabNeedToCreateInPool[i].quantity;
                    _tmpPrefabPool.preloadTime = true;
                    // One preload frame per instance: for quantity 6 the pool preloads over 6
                    // frames, and the coroutine waits 6/60 = 0.1 s before the next entry.
                    _tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;
                    PathologicalGames.PoolManager.Pools[_poolName].CreatePrefabPool(_tmpPrefabPool);
                    yield return new WaitForSeconds(_tmpPrefabPool.preloadAmount * 1f / 60f);
                }
                else
                {
                    // The pool already exists, so its preload target is raised and quantity
                    // instances are added now, each spawned at (100,100) and despawned at once,
                    // with 1/60 s between them.
                    _tmpPrefabPool.preloadAmount += listPrefabNeedToCreateInPool[i].quantity;
                    for (int j = 0; j < listPrefabNeedToCreateInPool[i].quantity; j++)
                    {
                        Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew(new Vector3(100, 100), Quaternion.identity);
                        PathologicalGames.PoolManager.Pools[_poolName].Despawn(_tmpNewPrefab);
                        yield return new WaitForSeconds(1f / 60f);
                    }
                }
            }
        }
        yield return null;
    }

    #endregion virtual function

}
