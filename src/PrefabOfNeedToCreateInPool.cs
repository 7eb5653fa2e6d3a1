/*
 * Serializable entry that pairs a prefab with its category and a quantity, which is one by
 * default.
 */
using UnityEngine;

[System.Serializable]
public class PrefabOfNeedToCreateInPool
{
    public enum Type
    {
        Enemy,
        Bullet,
        Effect,
        Explosion
    }

    public Type myType;
    public GameObject prefab;
    public int quantity = 1;
}
