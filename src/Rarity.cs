/// <summary>
/// Item rarity levels; Common is fixed at 0, which is also the enum's default value.
/// </summary>
public enum Rarity
{
    Common = 0
}
