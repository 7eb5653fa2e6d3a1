/*
 * Keeps the list of live gold items and a shared list of extra colliders, so each gold item checks
 * against every collider registered here. A new gold item receives all current colliders, and
 * adding or removing a collider updates every listed gold item.
 */
using System.Collections.Generic;
using UnityEngine;


public class ItemGoldContainerController : MonoBehaviour
{

    public List<ItemGoldController> listGold { get; set; }

  
    List<MyCollider2D> colliderNeedToCheck;

    private void Awake()
    {
        colliderNeedToCheck = new List<MyCollider2D>();
        listGold = new List<ItemGoldController>();
    }

    public void AddItemGold(ItemGoldController _itemGoldController)
    {
        listGold.Add(_itemGoldController);
        for (int i = 0; i < colliderNeedToCheck.Count; i++)
        {
            // These are appended after the colliders the item already received in its own Install.
            _itemGoldController.myPhysic2DController.colliderNeedToCheck.Add(colliderNeedToCheck[i]);
        }
    }

    public void RemoveGold(ItemGoldController _itemGoldController)
    {
        listGold.Remove(_itemGoldController);
    }

    public void AddToColliderNeedToCheck(MyCollider2D _collider)
    {
        colliderNeedToCheck.Add(_collider);

        for (int i = 0; i < listGold.Count; i++)
        {
            listGold[i].myPhysic2DController.colliderNeedToCheck.Add(_collider);
        }
    }

    public void RemoveColliderNeedToCheck(MyCollider2D _collider)
    {
        colliderNeedToCheck.Remove(_collider);

        for (int i = 0; i < listGold.Count; i++)
        {
            // List.Remove drops only the first match, so a collider added twice needs two
            // removals.
            listGold[i].myPhysic2DController.colliderNeedToCheck.Remove(_collider);
        }
    }

    /// <summary>
    /// Returns the first gold item in insertion order whose collider overlaps, or null.
    /// </summary>
    public ItemGoldController GoldIsOverLap(MyCollider2D _collider)
    {
        for (int i = 0; i < listGold.Count; i++)
        {
            if (_collider.IsOverLap(listGold[i].myPhysic2DController.myCollider))
            {
                return listGold[i];
            }
        }
        return null;
    }



}
