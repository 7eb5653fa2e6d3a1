/*
 * Chooses a monster prefab for an HP level from entries that each name a minimum level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterHolderController : MonoBehaviour
{
    [Serializable]
    public class MonsterOfHpLevel
    {
        public int minHpLevel;
        public GameObject prefab;
    }

    public List<MonsterOfHpLevel> listMonster;

    /// <summary>
    /// Picks the entry with the highest minimum not above the level, falling back to the first
    /// entry. For example, minimums 0, 5, 10 at level 7 pick the 5 entry. With no entries, this
    /// object is returned.
    /// </summary>
    public GameObject GetPrefabMonster(int _hpLevel)
    {
        if (listMonster == null || listMonster.Count == 0)
        {
            return gameObject;
        }

        MonsterOfHpLevel _result = listMonster[0];
        for (int i = 1; i < listMonster.Count; i++)
        {
            if (listMonster[i].minHpLevel <= _hpLevel && listMonster[i].minHpLevel >= _result.minHpLevel)
            {
                _result = listMonster[i];
            }
        }

        return _result.prefab;
    }
}
