// A stand-in for PoolManager: the pools in the scene, by name.
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(key, out pool) && pool != null) return pool;
                throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. \nPools={1}", key, string.Join(", ", pools.Keys)));
            }
        }

        internal void Add(SpawnPool pool)
        {
            SpawnPool old;
            if (pools.TryGetValue(pool.poolName, out old) && old != null)
            {
                UnityEngine.Debug.LogError(string.Format("A pool with the name '{0}' already exists.", pool.poolName));
                return;
            }
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool old;
            if (pools.TryGetValue(pool.poolName, out old) && ReferenceEquals(old, pool)) pools.Remove(pool.poolName);
        }
    }
}
