/*
 * Spawns visual effects from the PoolManager pools at a position, with an optional parent. When
 * the effect's EffectController has autoDestroy set, it starts the effect's auto-destroy
 * coroutine. The two methods match except for the pool they use, "Effects" or "EffectsOfEnemy",
 * and the enemy method also marks the effect with isEffectPoolOfEnemy.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    public GameObject CreateEffect(GameObject _effectPrefab, Vector3 _pos, Transform _parent = null)
    {
        if (_effectPrefab != null)
        {
            GameObject go = null;

            if (_parent != null)
            {
                go = PathologicalGames.PoolManager.Pools["Effects"].Spawn(_effectPrefab.transform, _pos, Quaternion.identity, _parent).gameObject;
            }
            else
            {
                go = PathologicalGames.PoolManager.Pools["Effects"].Spawn(_effectPrefab.transform, _pos, Quaternion.identity).gameObject;
            }

            EffectController _effect = go.GetComponent<EffectController>();
            if (_effect != null)
            {
                if (_effect.autoDestroy)
                {
                    // The coroutine runs on this manager, not on the effect, so it keeps running
                    // when the effect object is deactivated.
                    StartCoroutine(_effect.DoActionAutoDestroy());
                }
            }

            return go;
        }

        // A null prefab spawns nothing and returns null.
        return null;
    }

    public GameObject CreateEffectPoolOfEnemy(GameObject _effectPrefab, Vector3 _pos, Transform _parent = null)
    {
        if (_effectPrefab != null)
        {
            GameObject go = null;

            if (_parent != null)
            {
                go = PathologicalGames.PoolManager.Pools["EffectsOfEnemy"].Spawn(_effectPrefab.transform, _pos, Quaternion.identity, _parent).gameObject;
            }
            else
            {
                go = PathologicalGames.PoolManager.Pools["EffectsOfEnemy"].Spawn(_effectPrefab.transform, _pos, Quaternion.identity).gameObject;
            }

            EffectController _effect = go.GetComponent<EffectController>();
            if (_effect != null)
            {
                // Marks the effect as coming from the enemy pool, so its own code can tell which
                // pool it came from.
                _effect.isEffectPoolOfEnemy = true;

                if (_effect.autoDestroy)
                {
                    StartCoroutine(_effect.DoActionAutoDestroy());
                }
            }

            return go;
        }

        return null;
    }
}
