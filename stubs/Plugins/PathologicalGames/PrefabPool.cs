// A stand-in for PoolManager: the instances of one prefab, spawned and despawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool preloadTime;
        public int preloadFrames = 2;

        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawnedList = new List<Transform>();
        internal readonly List<Transform> despawnedList = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        public List<Transform> spawned { get { return new List<Transform>(spawnedList); } }
        public List<Transform> despawned { get { return new List<Transform>(despawnedList); } }

        internal int totalCount { get { return spawnedList.Count + despawnedList.Count; } }

        public Transform SpawnNew() { return SpawnNew(Vector3.zero, Quaternion.identity); }

        public Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            Transform group = spawnPool.transform;
            if (pos == Vector3.zero) pos = group.position;
            if (rot == Quaternion.identity) rot = group.rotation;
            Transform inst = UnityEngine.Object.Instantiate(prefab.gameObject, pos, rot).transform;
            inst.name += (totalCount + 1).ToString("#000");
            inst.SetParent(group, !(inst is RectTransform));
            spawnedList.Add(inst);
            return inst;
        }

        /// <summary>
        /// This stub sets no instance limit, so an empty despawned list always makes a new
        /// instance; in PoolManager, a PrefabPool with limitInstances set can return null instead
        /// once it holds limitAmount instances.
        /// </summary>
        internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
        {
            despawnedList.RemoveAll(t => t == null);
            if (despawnedList.Count == 0) return SpawnNew(pos, rot);
            Transform inst = despawnedList[0];
            despawnedList.RemoveAt(0);
            spawnedList.Add(inst);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        internal void DespawnInstance(Transform inst, bool sendEventMessage)
        {
            spawnedList.Remove(inst);
            despawnedList.Add(inst);
            if (sendEventMessage) SpawnPool.Broadcast(inst, "OnDespawned", spawnPool);
            inst.gameObject.SetActive(false);
        }

        internal void DestroyAll()
        {
            foreach (Transform t in spawnedList) if (t != null) UnityEngine.Object.Destroy(t.gameObject);
            foreach (Transform t in despawnedList) if (t != null) UnityEngine.Object.Destroy(t.gameObject);
            spawnedList.Clear();
            despawnedList.Clear();
        }
    }
}
