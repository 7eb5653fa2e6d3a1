// A stand-in for PoolManager: a pool of reusable instances, grouped under this object, found by its name.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "").Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            StopAllCoroutines();
            prefabPools.Clear();
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (!AddPrefabPool(prefabPool)) return;
            // Preloading over time here starts at once and adds ceil(preloadAmount /
            // preloadFrames) instances a frame, so 10 over 3 frames go 4, 4, 2; PoolManager first
            // waits its preloadDelay and puts the remainder in the last frame (3, 3, 4).
            if (prefabPool.preloadTime) StartCoroutine(Preload(prefabPool, Mathf.CeilToInt(prefabPool.preloadAmount / (float)Mathf.Max(1, prefabPool.preloadFrames)), 0f));
            else for (int i = prefabPool.totalCount; i < prefabPool.preloadAmount; i++) prefabPool.DespawnInstance(prefabPool.SpawnNew(), false);
        }

        // Creates the prefab pool and preloads its instances, 'numberPerTime' of them each 'timeEach' seconds.
        public IEnumerator RoutineCreatePrefabPool(PrefabPool prefabPool, int numberPerTime, float timeEach)
        {
            if (!AddPrefabPool(prefabPool)) return new object[0].GetEnumerator();
            return Preload(prefabPool, Mathf.Max(1, numberPerTime), timeEach);
        }

        IEnumerator Preload(PrefabPool prefabPool, int perStep, float wait)
        {
            while (prefabPool.totalCount < prefabPool.preloadAmount)
            {
                for (int i = 0; i < perStep && prefabPool.totalCount < prefabPool.preloadAmount; i++)
                {
                    prefabPool.DespawnInstance(prefabPool.SpawnNew(), false);
                }
                if (wait > 0f) yield return new WaitForSeconds(wait);
                else yield return null;
            }
        }

        bool AddPrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null)
            {
                Debug.LogError(string.Format("Prefab '{0}' is already in SpawnPool '{1}'.", prefabPool.prefab.name, poolName));
                return false;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            return true;
        }

        public PrefabPool GetPrefabPool(Transform prefab) { return prefab == null ? null : GetPrefabPool(prefab.gameObject); }

        public PrefabPool GetPrefabPool(GameObject prefab)
        {
            foreach (PrefabPool p in prefabPools)
            {
                if (p.prefab != null && p.prefab.gameObject == prefab) return p;
            }
            return null;
        }

        public int GetNumItemInPrefabPool(PrefabPool prefabPool) { return prefabPool.totalCount; }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }
        public Transform Spawn(Transform prefab, Transform parent) { return Spawn(prefab, Vector3.zero, Quaternion.identity, parent); }
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot, null); }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            Transform inst = prefabPool.SpawnInstance(pos, rot);
            if (inst == null) return null;
            // With no parent given, the instance is always moved under this pool's own transform;
            // PoolManager leaves it in place when its dontReparent option is set.
            bool worldPositionStays = !(inst is RectTransform);
            if (parent != null) inst.SetParent(parent, worldPositionStays);
            else if (inst.parent != transform) inst.SetParent(transform, worldPositionStays);
            Broadcast(inst, "OnSpawned", this);
            return inst;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            instance.SetParent(parent);
            Despawn(instance);
        }

        public void Despawn(Transform instance)
        {
            foreach (PrefabPool p in prefabPools)
            {
                if (p.spawnedList.Contains(instance))
                {
                    p.DespawnInstance(instance, true);
                    return;
                }
                if (p.despawnedList.Contains(instance))
                {
                    Debug.LogError(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", poolName, instance.name));
                    return;
                }
            }
            Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
        }

        // Destroys one instance and drops it from its prefab pool.
        public void Remove(Transform instance, PrefabPool prefabPool)
        {
            prefabPool.spawnedList.Remove(instance);
            prefabPool.despawnedList.Remove(instance);
            if (instance != null) Destroy(instance.gameObject);
        }

        public void RemoveAllPrefabPool() { RemoveAllPrefabPoolExceptList(null); }

        // Destroys the instances of every prefab pool but those kept, and drops those pools.
        public void RemoveAllPrefabPoolExceptList(List<PrefabPool> keep)
        {
            foreach (PrefabPool p in prefabPools.ToArray())
            {
                if (keep != null && keep.Contains(p)) continue;
                p.DestroyAll();
                prefabPools.Remove(p);
            }
        }

        internal static void Broadcast(Transform inst, string message, SpawnPool pool)
        {
            foreach (MonoBehaviour mb in inst.GetComponentsInChildren<MonoBehaviour>()) EngineLoop.SendMessage(mb, message, pool);
        }
    }
}
