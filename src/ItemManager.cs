/*
 * Spawns pickups from the pool named "Items". The list overloads either roll weighted picks from
 * ItemTypeDrop entries or take prefabs as given, and they swap gold prefabs for a level-matched
 * one. Each spawned ItemController gets a first point to move to and the shared
 * colliderNeedToCheck list. The delayed variants wait and then call the same spawning methods, and
 * the staggered variant spawns one entry every 0.05 seconds. All of these run as coroutines on
 * this component, so they stop if its GameObject is deactivated or it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PathologicalGames;

public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Shared scratch slot for the prefab being spawned; each method resets it to null before
    /// choosing, so nothing from an earlier call carries over.
    /// </summary>
    private GameObject itemPrefab;
    [System.NonSerialized]
    public List<MyCollider2D> colliderNeedToCheck;

    void Awake()
    {
        colliderNeedToCheck = new List<MyCollider2D>();
    }

    /// <summary>
    /// Create the items after time delayed.
    /// </summary>
    /// <param name="_itemType">Item type.</param>
    /// <param name="_soLuong">Quantity.</param>
    /// <param name="_pos">Position.</param>
    /// <param name="_timeDelayToCreate">Time delay to create.</param>
    public Coroutine CreateItemsAfterTimeDelay(List<ItemTypeDrop> _itemType, int _soLuong
                                             , Vector3 _pos, int _itemLv = 1, float _timeDelayToCreate = 0
                                             , RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        // Returns the Coroutine so a caller can stop the delayed spawn before it fires.
        return StartCoroutine(DoActionCreateItemsAfterTimeDelay(_itemType, _soLuong
                                                                   , _pos, _itemLv, _timeDelayToCreate
                                                                   , _posRangeRandomX, _posRangeRandomY));
    }

    /// <summary>
    /// Waits _timeDelayToCreate seconds, then runs the weighted CreateItems with the same
    /// arguments.
    /// </summary>
    IEnumerator DoActionCreateItemsAfterTimeDelay(List<ItemTypeDrop> _itemType, int _soLuong
                                                                   , Vector3 _pos, int _itemLv = 1, float _timeDelayToCreate = 0
                                                                   , RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        yield return Yielders.Get(_timeDelayToCreate);

        CreateItems(_itemType, _soLuong, _pos, _itemLv, _posRangeRandomX, _posRangeRandomY);
    }
    /// <summary>
    /// Creates the items.
    /// </summary>
    /// <param name="_itemType">Item type.</param>
    /// <param name="_soLuong">Quantity.</param>
    /// <param name="_pos">Position.</param>
    /// <param name="_posRangeRandomX"> should random in range 2m both left and right from x axis </param>
    /// <param name="_posRangeRandomY"> should random in range 2m both up and down from y axis </param>
    public void CreateItems(List<ItemTypeDrop> _itemType, int _soLuong
                                  , Vector3 _pos, int _itemLv = 1
                                  , RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        if (_itemType == null)
            return;
        if (_soLuong <= 0)
            return;
        // The sum of all weights bounds the roll; an empty list gives a total of 0, so the roll is
        // 0, no entry matches and nothing spawns.
        float _totalWeight = 0;
        for (int i = 0; i < _itemType.Count; i++)
        {
            _totalWeight += _itemType[i].weight;
        }
        // Each of the _soLuong items gets its own roll, so one call can mix entry types.
        for (int i = 0; i < _soLuong; i++)
        {
            itemPrefab = null;
            // Weighted pick: the roll is compared with running sums of weights. With weights 2, 3
            // and 5 (total 10), a roll of 4.2 fails 2, passes 2 + 3 = 5 and picks the second
            // entry. Each sum is rebuilt from index 0, and a roll equal to the total matches no
            // entry, leaving itemPrefab null.
            float _number = Random.Range(0, _totalWeight);
            for (int j = 0; j < _itemType.Count; j++)
            {
                float _weight = 0;
                for (int k = j; k >= 0; k--)
                {
                    _weight += _itemType[k].weight;
                }
                if (_number < _weight)
                {
                    itemPrefab = _itemType[j].item;
                    break;
                }
            }

            if (itemPrefab != null)
            {
                var _tmpItem = itemPrefab;
                // A prefab carrying ItemGoldHolderController is swapped for the prefab
                // GetPrefabGold returns for _itemLv.
                var _goldPrefab = itemPrefab.GetComponent<ItemGoldHolderController>();
                if (_goldPrefab != null)
                {
                    _tmpItem = _goldPrefab.GetPrefabGold(_itemLv);
                }

                // The item is spawned at _pos first, and its offset target is computed from where
                // it landed.
                var tmpObj = PoolManager.Pools["Items"].Spawn(_tmpItem, _pos, Quaternion.identity).gameObject;
                // The first point the item moves to is its spawn position plus a random offset,
                // within ±2 on each axis unless a range is given for that axis.
                var _posX = tmpObj.transform.position;
                if (_posRangeRandomX != null)
                    _posX.x += Random.Range(_posRangeRandomX.min, _posRangeRandomX.max);
                else
                    _posX.x += Random.Range(-2f, 2f);
                if (_posRangeRandomY != null)
                    _posX.y += Random.Range(_posRangeRandomY.min, _posRangeRandomY.max);
                else
                    _posX.y += Random.Range(-2f, 2f);
                tmpObj.transform.GetComponent<ItemController>().Install(_posX, colliderNeedToCheck);
            }
        }
    }

    /// <summary>
    /// Spawns one item per non-null entry of _listItem, in order and without weighting, using the
    /// same gold swap and offset rules as the weighted overload.
    /// </summary>
    public void CreateItems(List<GameObject> _listItem
                                 , Vector3 _pos, int _itemLv = 1
                                 , RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        if (_listItem == null)
            return;
        for (int i = 0; i < _listItem.Count; i++)
        {
            itemPrefab = null;
            if (_listItem[i] != null)
            {
                itemPrefab = _listItem[i];
                var goldPrfb = _listItem[i].GetComponent<ItemGoldHolderController>();
                if (goldPrfb != null)
                {
                    itemPrefab = goldPrfb.GetPrefabGold(_itemLv);
                }

                var _tmpObj = PoolManager.Pools["Items"].Spawn(itemPrefab.transform, _pos, Quaternion.identity).gameObject;
                var _moveToFirstPoint = _tmpObj.transform.position;
                if (_posRangeRandomX != null)
                    _moveToFirstPoint.x += Random.Range(_posRangeRandomX.min, _posRangeRandomX.max);
                else
                    _moveToFirstPoint.x += Random.Range(-2f, 2f);
                if (_posRangeRandomY != null)
                    _moveToFirstPoint.y += Random.Range(_posRangeRandomY.min, _posRangeRandomY.max);
                else
                    _moveToFirstPoint.y += Random.Range(-2f, 2f);

                _tmpObj.GetComponent<ItemController>().Install(_moveToFirstPoint, colliderNeedToCheck);
            }
        }
    }

    /// <summary>
    /// Spawns at most one weighted pick at _pos and sends it to the caller's _moveToFirstPoint with
    /// no random offset.
    /// </summary>
    public void CreateItem(List<ItemTypeDrop> _itemType, Vector3 _pos, Vector3 _moveToFirstPoint, int _itemLv = 1)
    {
        if (_itemType == null)
            return;
        float _totalWeight = 0;
        for (int i = 0; i < _itemType.Count; i++)
        {
            _totalWeight += _itemType[i].weight;
        }
        itemPrefab = null;
        float _number = Random.Range(0, _totalWeight);
        for (int j = 0; j < _itemType.Count; j++)
        {
            float _weight = 0;
            for (int k = j; k >= 0; k--)
            {
                _weight += _itemType[k].weight;
            }
            if (_number < _weight)
            {
                itemPrefab = _itemType[j].item;
                break;
            }
        }

        if (itemPrefab != null)
        {
            var _tmpItem = itemPrefab;
            var _getPrfb = itemPrefab.GetComponent<ItemGoldHolderController>();
            if (_getPrfb != null)
            {
                _tmpItem = _getPrfb.GetPrefabGold(_itemLv);
            }

            var _tmpObj = PoolManager.Pools["Items"].Spawn(_tmpItem.transform, _pos, Quaternion.identity).gameObject;
            _tmpObj.GetComponent<ItemController>().Install(_moveToFirstPoint, colliderNeedToCheck);
        }
    }

    public Coroutine CreateItemAfterTimeDelay(GameObject _item, Vector3 _pos, int _itemLv = 1
                                            , float _timeDelayToCreate = 0f
                                            , RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        return StartCoroutine(DoActionCreateItemAfterTimeDelay(_item, _pos, _itemLv
                                                               , _timeDelayToCreate
                                                               , _posRangeRandomX, _posRangeRandomY));
    }

    /// <summary>
    /// Unlike the list overloads, an offset is added only for axes whose range is given; with both
    /// null the item's first point is _pos itself.
    /// </summary>
    IEnumerator DoActionCreateItemAfterTimeDelay(GameObject _item, Vector3 _pos, int _itemLv = 1, float _timeDelayToCreate = 0f, RandomValue _posRangeRandomX = null, RandomValue _posRangeRandomY = null)
    {
        yield return Yielders.Get(_timeDelayToCreate);

        var _moveToFirstPoint = _pos;
        if (_posRangeRandomX != null)
        {
            _moveToFirstPoint.x += Random.Range(_posRangeRandomX.min, _posRangeRandomX.max);
        }
        if (_posRangeRandomY != null)
        {
            _moveToFirstPoint.y += Random.Range(_posRangeRandomY.min, _posRangeRandomY.max);
        }

        CreateItem(_item, _pos, _moveToFirstPoint, _itemLv);
    }

    /// <summary>
    /// Spawns exactly the given prefab, gold-swapped by level, and returns at once on a null
    /// prefab.
    /// </summary>
    public void CreateItem(GameObject _item, Vector3 _pos, Vector3 _moveToFirstPoint, int _itemLv = 1)
    {
        if (_item == null)
            return;

        itemPrefab = null;
        if (_item != null)
        {
            itemPrefab = _item;
            var _getPrfb = _item.GetComponent<ItemGoldHolderController>();
            if (_getPrfb != null)
            {
                itemPrefab = _getPrfb.GetPrefabGold(_itemLv);
            }

            var _tmpObj = PoolManager.Pools["Items"].Spawn(itemPrefab.transform, _pos, Quaternion.identity).gameObject;
            _tmpObj.GetComponent<ItemController>().Install(_moveToFirstPoint, colliderNeedToCheck);
        }
    }

    /// <summary>
    /// Create the items one after another.
    /// </summary>
    /// <param name="_listItem">Item prefabs.</param>
    /// <param name="_pos">Position.</param>
    /// <param name="_velocityX">Random offset range on x.</param>
    /// <param name="_velocityY">Random offset range on y.</param>
    public Coroutine CreateItems(List<GameObject> _listItem, Vector3 _pos, RandomValue _velocityX, RandomValue _velocityY)
    {
        // A null list returns null instead of a Coroutine, so callers must check before stopping
        // it.
        if (_listItem == null)
            return null;

        return StartCoroutine(DoActionCreateItems(_listItem, _pos, _velocityX, _velocityY));
    }

    /// <summary>
    /// Spawns entries 0.05 seconds apart, and null entries still take a slot in the timing. No gold
    /// swap happens here, and both ranges are read without a null check, so both must be given.
    /// </summary>
    IEnumerator DoActionCreateItems(List<GameObject> _listItem, Vector3 _pos, RandomValue _velocityX, RandomValue _velocityY)
    {
        for (int i = 0; i < _listItem.Count; i++)
        {
            itemPrefab = null;
            if (_listItem[i] != null)
            {
                itemPrefab = _listItem[i];
                var _tmpObj = PoolManager.Pools["Items"].Spawn(itemPrefab.transform, _pos, Quaternion.identity).gameObject;
                var _moveToFirstPoint = _tmpObj.transform.position;
                _moveToFirstPoint.x += Random.Range(_velocityX.min, _velocityX.max);
                _moveToFirstPoint.y += Random.Range(_velocityY.min, _velocityY.max);

                _tmpObj.GetComponent<ItemController>().Install(_moveToFirstPoint, colliderNeedToCheck);
            }
            yield return Yielders.Get(0.05f);
        }
        // One extra frame passes after the last wait before the coroutine ends.
        yield return null;
    }
}
