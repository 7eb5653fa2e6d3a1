/// <summary>
/// Enum of global prizes whose only defined value is None.
/// </summary>
public enum GlobalPrize
{
    None
}
