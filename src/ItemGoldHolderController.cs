/*
 * Picks a gold prefab at random, weighted by each entry's weight as read after Init is given the
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGoldHolderController : MonoBehaviour
{
    public List<ItemGoldCanDropInfo> listGoldInfo;
 
    public GameObject GetPrefabGold(int _hpLevel)
    {
        if (listGoldInfo == null || listGoldInfo.Count == 0)
            return null;

        for (int i = 0; i < listGoldInfo.Count; i++)
        {
            listGoldInfo[i].Init(_hpLevel);
        }


        float totalWeight = 0f;
        for (int i = 0; i < listGoldInfo.Count; i++)
        {
            totalWeight += listGoldInfo[i].weight;
        }


        GameObject _prefabGold = null; // quà rơi ra 
        float random_prize = Random.Range(0f, totalWeight);


        // Entry i wins when the roll is below the sum of weights 0 to i. With weights 1 and 3 the
        // total is 4, and a roll of 2.5 passes 1 and stops at 4, picking the second entry. With
        // all weights zero, no entry matches and null is returned.
        for (int i = 0; i < listGoldInfo.Count; i++)
        {
            float sum_weight = 0f;
            for (int j = i; j >= 0; j--)
            {
                sum_weight += listGoldInfo[j].weight;
            }

            if (random_prize < sum_weight)
            {
                _prefabGold = listGoldInfo[i].prefab;
                break;
            }
        }

        return _prefabGold;
    }

}
