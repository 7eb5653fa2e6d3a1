/*
 * Holds a character's shared combat state: hit points, element, armor flag, camera-shake settings
 * and prefabs to pool. Subclasses read a protected base HP through GetBaseHp.
 */
using System.Collections.Generic;
using UnityEngine;

public class ICharacterController : MonoBehaviour
{
    public enum Element
    {
        fire,
        water,
        wood,
        unknown,
        other
    }

    public float hp;
    public Element element;
    public bool hasArmor;

    public ShakeCameraInfo shakeCameraInfo = new ShakeCameraInfo();

    public List<PrefabOfNeedToCreateInPool> listPrefabNeedToCreateInPool = new List<PrefabOfNeedToCreateInPool>();

    protected float baseHp;

    public bool isInstalled { get; set; }

    public float GetBaseHp
    {
        get
        {
            return baseHp;
        }
    }

    /// <summary>
    /// Subtracts the damage and floors hp at zero, so hp 5 taking 8 ends at 0.
    /// </summary>
    public virtual void TakeDamage(float _hpLost)
    {
        hp -= _hpLost;
        if (hp < 0)
        {
            hp = 0;
        }
    }
}
