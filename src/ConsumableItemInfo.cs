/*
 * Settings for each consumable item: its type, price, stack limit and the game mode in which it
 * can be used.
 */
using UnityEngine;

[System.Serializable]
public class ConsumableItemInfo
{
    public enum Gamemode
    {
        All,
        Endless
    }

    public enum Type
    {
        SpecialSkillPotion,
        EnergyDrink,
        SwiftAttack,
        PettomonExpBoost
    }

    public Type myType;
    public string spritePath;
    public string description;
    public PriceInfo priceInfo;
    public int quantityMax;
    public Gamemode useInGameMode;

    public Sprite sprite
    {
        get
        {
            // An empty path returns null; otherwise the sprite is loaded from Resources on every
            // read, with no caching.
            if (spritePath.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Sprite>(spritePath);
        }
    }
}
