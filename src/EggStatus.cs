public enum EggStatus
{
    Invalid = 0,
    NewEgg = 1,
    Hatching = 2,
    Hatched = 3,
    Empty = 4,
    Null = -1
}
