/// <summary>
/// Treasure land kinds fire, ice and wood, valued 0, 1, 2.
/// </summary>
public enum TreasureLandType
{
    fire,
    ice,
    wood
}
