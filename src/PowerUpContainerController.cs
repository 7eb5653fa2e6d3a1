/*
 * Tracks live power-ups and a set of colliders they must test against, and keeps the two in sync.
 * A newly added power-up gets every collider already listed. A newly added or removed collider is
 * pushed to or pulled from every listed power-up's physics controller. Awake must run before any
 * add, since both lists are created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpContainerController : MonoBehaviour
{
    public List<PowerUpController> listPowerUp { get; set; }
    List<MyCollider2D> colliderNeedToCheck;

    void Awake()
    {
        colliderNeedToCheck = new List<MyCollider2D>();
        listPowerUp = new List<PowerUpController>();
    }

    public void AddItemPowerUp(PowerUpController _itemPowerUp)
    {
        listPowerUp.Add(_itemPowerUp);
        for (int i = 0; i < colliderNeedToCheck.Count; i++)
        {
            _itemPowerUp.myPhysic2DController.colliderNeedToCheck.Add(colliderNeedToCheck[i]);
        }
    }

    /// <summary>
    /// Removing a power-up leaves its own collider list as it was.
    /// </summary>
    public void RemovePowerUp(PowerUpController _itemPowerUp)
    {
        listPowerUp.Remove(_itemPowerUp);
    }

    public void AddToColliderNeedToCheck(MyCollider2D _collider)
    {
        colliderNeedToCheck.Add(_collider);
        for (int i = 0; i < listPowerUp.Count; i++)
        {
            listPowerUp[i].myPhysic2DController.colliderNeedToCheck.Add(_collider);
        }
    }

    public void RemoveColliderNeedToCheck(MyCollider2D _collider)
    {
        colliderNeedToCheck.Remove(_collider);
        for (int i = 0; i < listPowerUp.Count; i++)
        {
            listPowerUp[i].myPhysic2DController.colliderNeedToCheck.Remove(_collider);
        }
    }

    /// <summary>
    /// Returns the first overlapping power-up in order of addition, or null when none overlaps.
    /// </summary>
    public PowerUpController PowerUpIsOverLap(MyCollider2D _collider)
    {
        for (int i = 0; i < listPowerUp.Count; i++)
        {
            if (_collider.IsOverLap(listPowerUp[i].myPhysic2DController.myCollider))
            {
                return listPowerUp[i];
            }
        }
        return null;
    }
}
