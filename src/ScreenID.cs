/// <summary>
/// Screen identifiers, numbered from zero in the order listed.
/// </summary>
public enum ScreenID
{
    Home,
    LeaderboardGlobal,
    LeaderboardFriend,
    QuadeviaDetail,
    QuadeviaDetailSkill,
    PetList,
    Shop,
    ShopPet,
    ShopEquipment,
    TreasureHunt
}
