/// <summary>
/// Egg states; Empty and Null are aliases of Invalid, all with value zero.
/// </summary>
public enum EggStatus
{
    Invalid = 0,
    NewEgg = 1,
    Hatching = 2,
    Hatched = 3,
    Empty = Invalid,
    Null = Invalid
}
