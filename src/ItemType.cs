/// <summary>
/// Item categories, with Other as the default zero value.
/// </summary>
public enum ItemType
{
    Other,
    MountSoulStone,
    Soulstone,
    Weapon,
    Clothes,
    Jewelry,
    Letter
}
